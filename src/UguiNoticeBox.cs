/*
 * Short-lived notice: Show destroys the current one and instantiates NoticeBoxCanvas. ShowBox
 * slides it in over 0.5 seconds, waits 5 seconds, then fades its CanvasGroup and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// 影响框
public class UguiNoticeBox : MonoBehaviour {
    // 消息文本
    public Text Message;
    public RectTransform ContentBox;
    public static UguiNoticeBox Init;

    void Awake()
    {
        // Runs during Instantiate, before Show calls ShowBox.
        Init = this;
    }

    public static void Show(string message)
    {
        if (Init != null)
            Destroy(Init.gameObject);
        GameObject Display = Instantiate(Resources.Load("NoticeBoxCanvas")) as GameObject;
        Display.name = "NoticeBoxCanvas";
        Display.GetComponent<UguiNoticeBox>().ShowBox(message);
    }

    public void ShowBox(string message){
        Message.text = message;
        ContentBox.DOAnchorPosY(0, 0.5f, true).OnComplete(() =>
        {
            Invoke("Hide",5);
        });
    }
    public void Hide() {
        ContentBox.GetComponent<CanvasGroup>().DOFade(0,0.5f).OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }
}
