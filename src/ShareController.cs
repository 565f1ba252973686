using UnityEngine;

/// <summary>
/// 分享：Android 上打开系统分享（文字是链接，附带图片）；其它平台在浏览器中打开链接，从那里分享。
/// </summary>
public static class ShareController
{
    public static void CreatShare(string url, string imagePath)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
            intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
            intent.Call<AndroidJavaObject>("setType", "image/*");
            intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", url);
            AndroidJavaObject uri = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
            intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.STREAM", uri);
            AndroidJavaObject chooser = new AndroidJavaClass("android.content.Intent").CallStatic<AndroidJavaObject>("createChooser", intent, "分享");
            AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            activity.Call("startActivity", chooser);
        }
        else
        {
            // The image is not used on this path.
            Application.OpenURL(url);
        }
    }
}
