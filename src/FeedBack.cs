/*
 * Sends user feedback to the network API under the action "feedback" together with the current
 * user name. Both the title and the content must be non-empty before anything is sent, and the
 * title is checked first. A reply of "1" reports success and clears the fields once the message
 * box button is pressed. A reply of "-1" asks the user to retry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FeedBack : MonoBehaviour
{
    ///反馈问题标题
    public InputField TitleInputField;
    ///反馈内容
    public InputField ContentInputField;

    /// <summary>
    /// 确定按钮的触发事件
    /// </summary>
    public void Sumbit_Click()
    {
        // An empty title is reported before the content is checked, so only one prompt appears at
        // a time.
        if (TitleInputField.text != string.Empty)
        {
            if (ContentInputField.text != string.Empty)
            {
                StartCoroutine(SumbitFeedBack(UserDataHelper.User_Name, TitleInputField.text, ContentInputField.text));
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入内容", UguiMessageButtonStyle.Ok);
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入主题", UguiMessageButtonStyle.Ok);
        }       
    }

    /// <summary>
    /// 提交信息
    /// </summary>
    /// <param name="UserName"></param>
    /// <param name="Title"></param>
    /// <param name="Content"></param>
    /// <returns></returns>
    IEnumerator SumbitFeedBack(string UserName, string Title, string Content)
    {
        UguiWaitingBox.Show("信息提交中...");
        WWWForm message = new WWWForm();
        message.AddField("a", "feedback");
        message.AddField("title", Title);
        message.AddField("content", Content);
        message.AddField("name", UserName);
        Debug.Log(Title + ":" + Content + ":" + UserName);
        WWW NetWorkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetWorkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetWorkObject.error))
        {
            Debug.Log(NetWorkObject.text);
            // Only "1" and "-1" are handled. Any other reply shows nothing and keeps the typed
            // text.
            switch (NetWorkObject.text)
            {
                case "1":
                    {
                        UguiMessageBox.Show("提示", "信息提交成功", UguiMessageButtonStyle.Ok, delegate (UguiMessageButton Ubtn) {
                            // The fields are cleared in the message box callback, so the text
                            // stays until the user dismisses the box.
                            TitleInputField.text = ContentInputField.text = string.Empty;
                        });
                        break;
                    }
                case "-1":
                    {
                        UguiMessageBox.Show("提示", "信息提交失败，请重试");
                        break;
                    }
            }
        }
        else
        {
            // On a network error the inputs are kept so the user can resubmit.
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }

    /// <summary>
    /// 重置按钮的触发事件
    /// </summary>
    public void Reset_Click()
    {
        // Clears both inputs with one chained assignment, without sending anything.
        TitleInputField.text = ContentInputField.text = string.Empty;
    }
}
