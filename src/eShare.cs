using UnityEngine;
using System.IO;

public static class eShare {
    private static Texture2D screenshot;
    
    public static void TakeScreenshot() {
        if (screenshot) Object.Destroy(screenshot);
        screenshot = new Texture2D( Screen.width, Screen.height );
        screenshot.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0 );
        screenshot.Apply();
}

public static void ShareScreenshot(string shareTitle, string shareText) {
	
    if (screenshot==null) return;
    byte[] bytes = screenshot.EncodeToPNG();
     
    string filePath =  Path.Combine( Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss")+".png");
    File.WriteAllBytes( filePath , bytes );

#if UNITY_ANDROID
    if (!Application.isEditor) {
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
         
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + filePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), shareText);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), shareTitle);
        intentObject.Call<AndroidJavaObject>("setType", "image/png");
 
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentObject);
    }
#endif
    }
}
