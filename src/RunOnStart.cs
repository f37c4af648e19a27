using UnityEngine;
using UnityEngine.Advertisements;

public class RunOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		#if UNITY_ANDROID

		Advertisements.Instance.Initialize();

        AppLovin applovinPlugin = AppLovin.getDefaultPlugin();
        applovinPlugin.setSdkKey("YOUR_APPLOVIN_SDK_KEY");
		AppLovin.InitializeSdk();
		#endif
	}

	
}
