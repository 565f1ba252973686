/*
 * Opens a local HTML file under the brand folder in a full-screen web view. `Show` sets the
 * relative path and the full path before `Start` loads it. The page can send a "LoadScene" message
 * that closes the view, or opens a product panel whose close callback reopens this same page
 * through `Show(Herf)`.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneQJ : MonoBehaviour
{
    [System.NonSerialized]
    GameObject WebViewObject;
    public static SceneQJ Init;
    string URL;
    string Herf;
    public static void Show(string herf)
    {
        GameObject canvas = Instantiate(Resources.Load("QJCanvas")) as GameObject;
        canvas.transform.localScale = new Vector3(1, 1, 1);
        canvas.GetComponent<SceneQJ>().Herf = herf;
        canvas.GetComponent<SceneQJ>().URL = GlobalClass.GetBrand_FilePath() + "/" + herf;
    }
    // Use this for initialization
    void Start()
    {
        ShowHtml(URL);
    }

    public void ShowHtml(string FilePath)
    {


        Debug.Log(FilePath);
        // The query string is removed before the existence check: "a/b.html?x=1" checks
        // "a/b.html", while the full string is still loaded.
        if (File.Exists(FilePath.Split('?')[0]))
        {
            WebViewObject = WebViewController.LoadNetUrl(FilePath, new Rect(0, 0, Screen.width, Screen.height), "加载中...",
                OnReceivedMessage, null, OnWebViewShouldClose);
            FloatingController.Hide();
        }
        else
        {
            UguiMessageBox.Show("提示", "缺少文件");
            // A missing file shows a notice and destroys this canvas; `WebViewObject` is still
            // null here, so no web view is closed.
            CloseWebview();
        }
    }

    //  关闭WebView
    public void CloseWebview()
    {
        if (WebViewObject != null)
        {
            WebViewController.Close(WebViewObject);
        }
        Destroy(gameObject);
    }
    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        if (string.Equals(message.Path, "LoadScene"))
        {
            // "Close" only closes; any other SceneName is treated as a product id.
            switch (message.Args["SceneName"])
            {
                case "Close":
                    CloseWebview();
                    break;
                default:
                    CloseWebview();
                    ProductContent.Show(message.Args["SceneName"], () =>
                    {
                        Show(Herf);
                    });
                    break;
            }
        }
    }
    // 如果用户单击web视图中的后退键 - 这将被调用。
    bool OnWebViewShouldClose(UniWebView webView)
    {

        // Returning false keeps the view open on back; closing happens only through
        // `CloseWebview`.
        return false;
    }
}
