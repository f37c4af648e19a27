/*
 * Shares a screenshot on Android. shareScreenshot builds the message into shareText, and the
 * coroutine captures the screen to a PNG in persistentDataPath. share then sends the image with
 * that text and the subject through an ACTION_SEND chooser, using Java interop.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ShareManager : MonoBehaviour
{
    private string shareText;
    private string subject = "Mirror Dash";
    private string imageName = "Screenshot";

	
	public void shareScreenshot (string levelName)
	{
        // Remove drops the last five characters, so "JapanLevel" becomes "Japan". A name shorter
        // than five characters throws ArgumentOutOfRangeException.
        shareText = "I've completed the " + levelName.Remove(levelName.Length - 5) + " Level in #mirrordash ! Can you beat that ?\n";
        shareText += ProjectInitialiser.Instance.androidBrowserLink;
        StartCoroutine(takeScreenshot());
	}

    private IEnumerator takeScreenshot ()
    {
        // ReadPixels needs the finished frame, so the capture waits for the end of the frame.
        yield return new WaitForEndOfFrame();

        Texture2D screenTexture = new Texture2D (Screen.width, Screen.height, TextureFormat.RGB24, true);

        screenTexture.ReadPixels(new Rect (0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();

        byte[] dataToSave = screenTexture.EncodeToPNG();
        // Only the PNG bytes are needed after encoding, so the texture is destroyed right away.
        Destroy (screenTexture);
        // The fixed file name means each share overwrites the previous screenshot.
        string path = Application.persistentDataPath + '/' + imageName + ".png";
        File.WriteAllBytes(path, dataToSave);

        share (path);
    }

    private void share (string imagePath)
    {
        AndroidJavaClass intentClass = new AndroidJavaClass ("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        AndroidJavaClass uriClass = new AndroidJavaClass ("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);

        intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
        intentObject.Call<AndroidJavaObject> ("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject> ("setType", "image/png");

        AndroidJavaClass unity = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

        // createChooser wraps the intent so the user picks the target app under the "Share Via"
        // title.
        AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject> ("createChooser", intentObject, "Share Via");
        currentActivity.Call ("startActivity", chooser);
    }

}
