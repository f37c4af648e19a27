/*
 * Exposes project-wide settings from a scene component through a lazily found static instance, and
 * builds store links from packageName and iosAppID.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;

// Holds project-wide settings (app IDs, ad unit IDs, store links and so forth)
public class ProjectInitialiser : MonoBehaviour {
  public string packageName;
  public string iosAppID;

  public string banner_ADUnit_Android;
  public string banner_ADUnit_IOS;

  public string interstitial_ADUnit_Android;
  public string interstitial_ADUnit_IOS;

  public string facebookLink;
  public string otherGameStoreLink;

  public string removeAdsInApp_ID = "dash_remove_ads";

  public int secondsToShowInterstitial = 40;
  public int secondsToShowVideo = 120;

  public string androidStoreLink {
    get {
      return "market://details?id=" + packageName;
    }
  }

  public string androidBrowserLink {
    get {
      return "play.google.com/store/apps/details?id=" + packageName;
    }
  }

  public string iosStoreLink {
    get {
      return "itms-apps://itunes.apple.com/app/id" + iosAppID;
    }
  }

  public string iosBrowserLink {
    get {
      return "itunes.apple.com/app/idYOUR_IOS_APP_ID";
    }
  }

  private static ProjectInitialiser _instance = null;

  public static ProjectInitialiser Instance
  {
    get {
      // The first access searches the scene and caches the result. If no instance exists, it logs
      // an error and returns null, and the next access searches again.
      if (_instance == null) {
        _instance = FindObjectOfType<ProjectInitialiser>();

        if (_instance == null) {
          Debug.LogError("There is no instance of this class: " + typeof(ProjectInitialiser));
        }
      }

      return _instance;
    }
  }

}
