/*
 * Modal message box loaded as the MessageBoxCanvas prefab from Resources. Each static Show creates
 * one only while the shared IsShow flag is false, so a call made while a box is open is dropped.
 * ShowBox closes any waiting box, fills the texts, picks the one- or two-button group and slides
 * ContentBox in. A button click slides it out, then destroys it, clears IsShow and reports the
 * button through MessageBoxButtonClick.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

// 提示框
public class UguiMessageBox : MonoBehaviour
{
    public delegate void MessageBoxButtonEventArgs(UguiMessageButton MessageButton);
    // 事件
    public event MessageBoxButtonEventArgs MessageBoxButtonClick;
    // 标题
    public Text TitleText;
    // 消息文本
    public Text Message;
    public RectTransform ContentBox;
    // 按钮组
    public GameObject ButtonListDouble;
    public GameObject ButtonListOne;
    // 显示
    public static bool IsShow = false;
    // 已点击按钮，正在关闭
    private bool Closing = false;

    public void ShowBox(string title, string message, UguiMessageButtonStyle messagebuttonStyle)
    {
        // 关闭等待提示框
        UguiWaitingBox.Close();

        IsShow = true;
        TitleText.text = title;
        Message.text = message;
        // Styles other than Ok and OkAndCanel leave both groups as the prefab has them.
        switch (messagebuttonStyle)
        {
            case UguiMessageButtonStyle.Ok:
                ButtonListDouble.SetActive(false);
                ButtonListOne.SetActive(true);
                break;
            case UguiMessageButtonStyle.OkAndCanel:
                ButtonListDouble.SetActive(true);
                ButtonListOne.SetActive(false);
                break;
        }
        // Slides ContentBox to local y 0 over 0.2 seconds; the buttons slide it back to y 500.
        ContentBox.DOLocalMoveY(0, 0.2f, true);
    }
    public void CanelButton_Click()
    {
        // The box slides out before it is destroyed; IsShow is cleared and the callback fires only
        // after the animation completes. Only the first click counts.
        if (Closing) return;
        Closing = true;
        ContentBox.DOLocalMoveY(500, 0.2f, true).OnComplete(() =>
        {
            Destroy(this.transform.gameObject);
            IsShow = false;
            if (MessageBoxButtonClick != null)
            {
                MessageBoxButtonClick(UguiMessageButton.Canel);
            }
        });
    }
    public void OkButton_Click()
    {
        if (Closing) return;
        Closing = true;
        ContentBox.DOLocalMoveY(500, 0.2f, true).OnComplete(() =>
        {
            Destroy(this.transform.gameObject);
            IsShow = false;
            if (MessageBoxButtonClick != null)
            {
                MessageBoxButtonClick(UguiMessageButton.Ok);
            }
        });
    }
    // 未点击按钮就被销毁（如切换场景）时，允许再次显示
    private void OnDestroy()
    {
        // After a click, the callback has already cleared IsShow and may have opened a new box.
        // Destroy takes effect later, so clearing it here would mark that new box as not shown.
        if (!Closing)
            IsShow = false;
    }
    /// <summary>
    /// 提示框
    /// </summary>
    public static void Show(string title, string message)
    {
        if (!IsShow)
        {
            // The prefab's root must carry UguiMessageBox.
            GameObject Display = Instantiate(Resources.Load("MessageBoxCanvas")) as GameObject;
            Display.name = "MessageBoxCanvas";
            Display.GetComponent<UguiMessageBox>().ShowBox(title, message, UguiMessageButtonStyle.Ok);
        }
    }
    /// <summary>
    /// 提示框，带确定和取消按钮
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="messagebuttonStyle"></param>
    public static void Show(string title, string message, UguiMessageButtonStyle messagebuttonStyle)
    {
        if (!IsShow)
        {
            GameObject Display = Instantiate(Resources.Load("MessageBoxCanvas")) as GameObject;
            Display.name = "MessageBoxCanvas";
            Display.GetComponent<UguiMessageBox>().ShowBox(title, message, messagebuttonStyle);
        }
    }

    public static void Show(string title, string message, UguiMessageButtonStyle messagebuttonStyle, MessageBoxButtonEventArgs MessageBoxButton_Click)
    {
        if (!IsShow)
        {
            GameObject Display = Instantiate(Resources.Load("MessageBoxCanvas")) as GameObject;
            Display.name = "MessageBoxCanvas";
            Display.GetComponent<UguiMessageBox>().ShowBox(title, message, messagebuttonStyle);
            // Subscribing after ShowBox is enough, since the event fires only after a button's
            // slide-out.
            Display.GetComponent<UguiMessageBox>().MessageBoxButtonClick += MessageBoxButton_Click;
        }
    }
}
