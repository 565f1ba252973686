/*
 * Main menu scene controller. On Awake it hides the floating UI, makes sure ApplicationController
 * exists and, if product data is missing, fills the product, scene, effect and video data behind a
 * waiting box. Menu buttons either load a scene asynchronously or fade the main UI out and open a
 * local brand HTML page in a web view. Messages from that page with path "LoadScene" either close
 * the web view and restore the UI, or record the name in SelectToggle and load that scene.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using ZXing;
using Random = System.Random;
using System.Collections.Generic;

public class MainController : MonoBehaviour
{
    public Camera MainCamera;
    public RectTransform ToggleList;
    public GameObject MainUI;
    public static string SelectToggle = string.Empty; //菜单选定项
    [System.NonSerialized]
    GameObject WebViewObject;

    #region ContTask
    static Dictionary<string, int> qq;
    #endregion
    void Awake()
    {
        FloatingController.Hide();
        ApplicationController.CreatApplicationController();
        // Data loads only when either table is still null, so coming back to this scene doesn't
        // reload it.
        if (GlobalClass.ProductMenuNodes == null || GlobalClass.Products == null)
        {
            StartCoroutine(LoadProductData());
        }
    }

    //载入数据
    IEnumerator LoadProductData()
    {
        UguiWaitingBox.Show("数据载入中...");
        // The waiting box is closed only after this yield returns, once all four setters have run.
        yield return new WaitForThreadedTask((() =>
        {
            GlobalClass.SetProductMenuAndContent();
            GlobalClass.SetSceneATContent();
            GlobalClass.SetEffectContent();
            GlobalClass.SetVideoContent();
        }), System.Threading.ThreadPriority.Normal);
        UguiWaitingBox.Close();
    }
    #region ChangedScene
    //主菜单按钮触发
    public void Menu_Click(Button Btn)
    {

        // Scene buttons load the scene of the same name; the three brand buttons build a path to
        // index.html with a name query; other names do nothing.
        switch (Btn.name)
        {
            case "PeiZhuan":
                StartCoroutine("ILoadScene", "PeiZhuan");
                break;
            case "Product":
                StartCoroutine("ILoadScene", "Product");
                break;
            case "Scene":
                StartCoroutine("ILoadScene", "Scene");
                break;
            case "Paving":
                StartCoroutine("ILoadScene", "Paving");
                break;
            case "Manage":
                StartCoroutine("ILoadScene", "Manage");
                break;
            case "About": //您的品牌
                ShowHtml(GlobalClass.GetBrand_FilePath() + "/index.html?name=ap_about");
                break;
            case "Honor":
                ShowHtml(GlobalClass.GetBrand_FilePath() + "/index.html?name=ap_honor");
                break;
            case "Case":
                ShowHtml(GlobalClass.GetBrand_FilePath() + "/index.html?name=ap_case1");
                break;
        }
    }

    IEnumerator ILoadScene(string SceneName)
    {
        // Waiting one frame defers the async load to the next frame.
        yield return null;
        yield return SceneManager.LoadSceneAsync(SceneName);
    }

    #endregion

    #region Web形态窗口
    //打开WEIVIEW加载网页
    public void ShowHtml(string FilePath)
    {
       
        // Existence is checked on the part before '?', e.g. ".../index.html?name=ap_about" checks
        // ".../index.html", while the full string with its query goes to the web view.
        if (File.Exists(FilePath.Split('?')[0]))
        {
                                                
                // The web view is created only after the 0.3-second fade completes and MainUI is
                // deactivated.
                MainUI.GetComponent<CanvasGroup>().DOFade(0, 0.3f).OnComplete(() =>{

                MainUI.SetActive(false);
                WebViewObject = WebViewController.LoadNetUrl(FilePath, new Rect(0, 0, Screen.width, Screen.height), "加载中...", OnReceivedMessage, null, OnWebViewShouldClose);
                
            });
        }
        else
        {
            UguiMessageBox.Show("提示", "缺少文件");
        }
    }

    //关闭网页显示
    public void CloseWebview()
    {
        if (WebViewObject != null)
        {
            WebViewController.Close(WebViewObject);
        }
        // ShowHtml left the CanvasGroup alpha at 0, so MainUI is reactivated and faded back to 1.
        MainUI.SetActive(true);
        MainUI.GetComponent<CanvasGroup>().DOFade(1, 0.3f);
    }

    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        if (string.Equals(message.Path, "LoadScene"))
        {
            // Unknown SceneName values are ignored; SelectToggle is static, so the recorded name
            // outlives the scene change.
            switch (message.Args["SceneName"])
            {
                case "Close":
                    CloseWebview();
                    break;
                case "PeiZhuan":
                    SelectToggle = "PeiZhuan";
                    SceneManager.LoadScene("PeiZhuan");
                    break;
                case "Product":
                    SelectToggle = "Product";
                    SceneManager.LoadScene("Product");
                    break;
                case "Paving":
                    SelectToggle = "Paving";
                    SceneManager.LoadScene("Paving");
                    break;
                case "Scene":
                    SelectToggle = "Scene";
                    SceneManager.LoadScene("Scene");
                    break;
                case "Manage":
                    SelectToggle = "Manage";
                    SceneManager.LoadScene("Manage");
                    break;
            }
        }
    }

    bool OnWebViewShouldClose(UniWebView webView)
    {
        // Returning false keeps the web view from closing on its own, so it is closed only through
        // CloseWebview.
        return false;
    }
    #endregion
}
