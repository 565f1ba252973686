using System.IO;
using UnityEngine;

/// <summary>
/// 帮助页面：在全屏网页窗口中打开帮助文档。
/// HelpShow and HelpShowLocal open "key.html" among the help files synced from the server
/// (GlobalClass.GetHelp_Path()). The page closes itself with a "uniwebview://close" link (or the
/// main menu's "uniwebview://LoadScene?SceneName=Close"), or the view's own close.
/// </summary>
public static class HelpController
{
    // 当前打开的帮助窗口
    private static GameObject HelpObject;

    /// <summary>
    /// 打开下载的帮助文档
    /// </summary>
    public static void HelpShow(string key)
    {
        ShowPage(GlobalClass.GetHelp_Path() + "/" + key + ".html");
    }

    /// <summary>
    /// 打开本地的帮助文档
    /// </summary>
    public static void HelpShowLocal(string name)
    {
        HelpShow(name);
    }

    static void ShowPage(string FilePath)
    {
        if (!File.Exists(FilePath))
        {
            UguiMessageBox.Show("提示", "缺少帮助文件");
            return;
        }
        // Only one help page at a time.
        Close();
        HelpObject = WebViewController.LoadNetUrl(FilePath, new Rect(0, 0, Screen.width, Screen.height), "加载中...", OnReceivedMessage, null, OnWebViewShouldClose);
    }

    static void Close()
    {
        WebViewController.Close(HelpObject);
        HelpObject = null;
    }

    static void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        if (string.Equals(message.Path, "close", System.StringComparison.OrdinalIgnoreCase) ||
            (string.Equals(message.Path, "LoadScene") && message.Args != null && message.Args.ContainsKey("SceneName") && message.Args["SceneName"] == "Close"))
        {
            Close();
        }
    }

    /// <summary>
    /// The view is closed here, so it is not left to close itself.
    /// </summary>
    static bool OnWebViewShouldClose(UniWebView webView)
    {
        Close();
        return false;
    }
}
