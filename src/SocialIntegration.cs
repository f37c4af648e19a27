/*
 * Activates Google Play Games as the Social platform in Awake, before Start signs the user in. On
 * success it loads the achievements and only logs how many came back.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;

public class SocialIntegration : MonoBehaviour {

	// Use this for initialization
	void Awake () 
	{
		PlayGamesPlatform.Activate();	
	}

    void Start()
    {
		Authenticate();
    }
	
	public static void Authenticate()
	{
		// The result arrives later through the callback, not as a return value.
		Social.localUser.Authenticate( ProcessAuthentication );
	}

	private static void ProcessAuthentication( bool success )
	{
		if(success)
		{
			Debug.Log("Authenticated, checking achievements");
			Social.LoadAchievements(ProcessLoadedAchievements);
		}
		else
		{
			Debug.Log("Failed to authenticate");
		}
	}

	private static void ProcessLoadedAchievements(IAchievement[] achievements)
	{
		if(achievements.Length == 0)
		{
			Debug.Log("Error: no achievements found");
		}
		else
		{
			Debug.Log("Got " + achievements.Length + " achievements");
		}
	}
	
	
}
