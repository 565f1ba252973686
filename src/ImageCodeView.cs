/*
 * Drives a picture-code dialog loaded from Resources. Creat builds it, stores the callback and at
 * once asks for a picture, and Show then fills either the phone fields or the user name; the other
 * fields stay empty but are still posted. Confirm_Click sends the typed code with those fields. A
 * reply of the form "1*value" passes value to the callback and closes the dialog, and any other
 * reply shows its message and fetches a new picture.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图形验证码: shows the server's image code; with the code typed in, asks the server for an SMS
/// code and hands the verification id it returns to the callback.
/// </summary>
public class ImageCodeView : MonoBehaviour
{
    //验证码图片
    public RawImage CodeImage;
    //验证码输入框
    public InputField CodeInputField;

    /// <summary>
    /// Empty unless Show sets them; all three are sent with every request.
    /// </summary>
    string CoutryCode = string.Empty;
    string PhoneNumber = string.Empty;
    string UserName = string.Empty;
    Action<string> CallBack;

    /// <summary>
    /// 通过手机号码获取验证码
    /// </summary>
    public static void Show(string coutryCode, string phoneNumber, Action<string> callback)
    {
        // Creat has already asked for the picture before these are set, and that request does not
        // use them.
        ImageCodeView View = Creat(callback);
        View.CoutryCode = coutryCode;
        View.PhoneNumber = phoneNumber;
    }

    /// <summary>
    /// 通过用户名获取验证码
    /// </summary>
    public static void Show(string userName, Action<string> callback)
    {
        Creat(callback).UserName = userName;
    }

    static ImageCodeView Creat(Action<string> callback)
    {
        // The prefab named ImageCodeCanvas must carry this component for GetComponent to find it.
        GameObject Display = Instantiate(Resources.Load("ImageCodeCanvas")) as GameObject;
        Display.name = "ImageCodeCanvas";
        ImageCodeView View = Display.GetComponent<ImageCodeView>();
        View.CallBack = callback;
        View.Refresh_Click();
        return View;
    }

    /// <summary>
    /// 刷新验证码图片
    /// </summary>
    public void Refresh_Click()
    {
        // Each click starts a new request, so several can run at once, and the last to finish sets
        // the picture.
        StartCoroutine(GetImageCode());
    }

    IEnumerator GetImageCode()
    {
        WWWForm message = new WWWForm();
        message.AddField("a", "imgcode");
        message.AddField("brandid", UserDataHelper.Brand);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The picture is made from the reply's bytes.
            CodeImage.texture = NetworkObject.texture;
        }
        else
        {
            UguiMessageBox.Show("提示", "获取图形验证码失败");
        }
    }

    /// <summary>
    /// 确认验证码，获取短信验证码
    /// </summary>
    public void Confirm_Click()
    {
        // Only an empty box is refused; spaces are sent as typed.
        if (CodeInputField.text == string.Empty)
        {
            UguiMessageBox.Show("提示", "请输入图形验证码");
            return;
        }
        StartCoroutine(GetSmsCode(CodeInputField.text));
    }

    IEnumerator GetSmsCode(string imageCode)
    {
        UguiWaitingBox.Show("获取验证码...");
        WWWForm message = new WWWForm();
        message.AddField("a", "smscode");
        message.AddField("brandid", UserDataHelper.Brand);
        message.AddField("coutrycode", CoutryCode);
        message.AddField("phone", PhoneNumber);
        message.AddField("username", UserName);
        message.AddField("imgcode", imageCode);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        // The waiting box closes before the reply is checked, whatever the result.
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The reply is split on '*': for "1*value", Results[0] is "1" and the callback gets
            // "value".
            string[] Results = NetworkObject.text.Split('*');
            if (Results[0] == "1")
            {
                CallBack(Results[1]);
                Destroy(gameObject);
            }
            else
            {
                UguiMessageBox.Show("提示", Results.Length > 1 ? Results[1] : "获取验证码失败");
                // A refused code also fetches a new picture.
                Refresh_Click();
            }
        }
        else
        {
            // On a network error the dialog stays open with the same picture.
            UguiMessageBox.Show("提示", "获取验证码失败");
        }
    }

    public void Close_Click()
    {
        Destroy(gameObject);
    }
}
