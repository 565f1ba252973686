/*
 * Creates the floating ball canvas once, keeps it across scene loads, and lets any code hide or
 * show it through static methods. A click on the ball, reported by DragButton.ButtonClick, records
 * the active scene's name in MainController.SelectToggle and then loads the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class FloatingController : MonoBehaviour
{
    public static FloatingController Init;
    public DragButton FloatingBall;

    public static void CreatFloatingBall()
    {
        if (Init == null)
        {
            // The prefab is expected to carry a FloatingController whose FloatingBall is set,
            // because Awake subscribes to it during Instantiate.
            GameObject NewUi = Instantiate(Resources.Load("FloatingBallCanvas")) as GameObject;
            NewUi.name = "FloatingBallCanvas";
            Init = NewUi.GetComponent<FloatingController>();
            string LogoPath = GlobalClass.GetBrand_FilePath() + "/Logo.png";
            if (File.Exists(LogoPath))
            {
                // The brand logo replaces the prefab's sprite only when the file exists; otherwise
                // the prefab's own image stays.
                Init.FloatingBall.GetComponent<Image>().sprite = GlobalClass.CreatSprite(GlobalClass.LoadTextureByPath(LogoPath), 75, 75);
            }
            // The canvas is kept across scene loads, so later calls only make it visible again.
            DontDestroyOnLoad(Init.gameObject);
        }
        else {
            // A canvas that already exists is reused and only shown, so repeated calls never
            // create a second ball.
            Show();
        }
    }
    void Awake()
    {
        // Runs during Instantiate in CreatFloatingBall, before Init is assigned, so the click
        // handler is attached before the ball can be used.
        FloatingBall.ButtonClick += Boll_Click;
    }
    /// <summary>
    /// 隐藏
    /// </summary>
    public static void Hide()
    {
        if(Init!=null)
        Init.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示
    /// </summary>
    public static void Show()
    {
        if (Init != null)
            Init.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击浮动球返回主场景
    /// </summary>
    public void Boll_Click()
    {
        Debug.Log("load");
        // The name is read before LoadScene, while the scene that held the ball is still active.
        MainController.SelectToggle = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene("Main");
    }
}
