/*
 * Shows a QR code that encodes a device id and polls the server until the device's binding is
 * resolved. The id is the MD5 of the MAC address, or the platform device id when no MAC is found.
 * Each poll waits 5 seconds, then posts brand and uuid. A reply whose first '*'-separated field is
 * "-2" triggers another poll. Any other reply is passed whole to the callback and the panel is
 * destroyed. A network error offers a retry dialog instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UnityEngine.Networking;
using UnityEngine.Events;

public class QRBindingHardwareView : MonoBehaviour
{
    UnityAction<string> CallBack;
    public RawImage QRImage;
    public GameObject CloseBtn;
    public static string QRText;
    /// <summary>
    /// Starts as "-2", the same value the server uses for "still waiting", so `Close` before any
    /// reply reports "-2".
    /// </summary>
    string Result = "-2";
    /// <summary>
    /// 显示添加二维码视频框
    /// </summary>    
    public static void Show(bool closeEnable, UnityAction<string> _callback)
    {
        GameObject Prefab = Instantiate(Resources.Load("QRBindingHardwareCanvas")) as GameObject;
        Prefab.name = "QRBindingHardwareCanvas";
        Prefab.GetComponent<QRBindingHardwareView>().CallBack = _callback;
        Prefab.GetComponent<QRBindingHardwareView>().CloseBtn.SetActive(closeEnable);
    }

    /// <summary>
    /// 开始显示，显示二维码
    /// </summary>
    void Awake()
    {
        // Built in `Awake`, during `Instantiate`, so the QR text exists before `Show` sets the
        // callback.
        QRText = LoginController.NetWorkUrl + "/app/index.php/yaocode/?uuid=" + DevId;
        Debug.Log(DevId);
        ValidationBindingHardware();
    }
    /// <summary>
    /// Recomputed on every read. When the MAC address is empty, the MD5 result is replaced by
    /// `GlobalClass.GetDeviceId()`.
    /// </summary>
    string DevId
    {
        get
        {
            Debug.Log("mac:" + BindingHardware.GetMacAddress());
            string MD5String = BindingHardware.GetMacAddress();
            string Md5Str = GlobalClass.MD5Encrypt(MD5String);
            if (MD5String == string.Empty)
            {
                Debug.Log("null");
                Md5Str = GlobalClass.GetDeviceId();
            }
            return Md5Str;
        }
    }
    /// <summary>
    /// 验证绑定硬件信息
    /// </summary>
    /// <returns></returns>
    public void ValidationBindingHardware()
    {
        QRImage.texture = QRTool.CreatQRTextureForString(QRText, 0);
        StartCoroutine(ValidationHardware());
    }

    /// <summary>
    /// Every shown call uses the default, so each poll waits 5 seconds first.
    /// </summary>
    IEnumerator ValidationHardware(bool Waiting = true)
    {
        if (Waiting)
        {
            yield return new WaitForSeconds(5.0f);
        }
        WWWForm message = new WWWForm();
        message.AddField("a", "uPcYaoCodeT");
        message.AddField("brandid", UserDataHelper.AppBrand);
        message.AddField("uuid", DevId);
        Debug.Log(LoginController.NetworkApi);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            Result = NetworkObject.text;
            string[] Results = NetworkObject.text.Split('*');
            if (Results[0] == "-2")
            {
                // Example: the reply "-2*x" starts a nested poll and waits for it, so the chain
                // continues until another reply arrives.
                yield return StartCoroutine(ValidationHardware());
            }
            else if (Waiting)
            {
                if (CallBack != null)
                {
                    CallBack(Result);
                }
                Destroy(gameObject);
            }
        }
        else
        {
            // Only Ok restarts polling; cancel leaves the panel idle until `Close`.
            UguiMessageBox.Show("提示", "服务器失联了，是否重试？", UguiMessageButtonStyle.OkAndCanel,
           (UguiMessageButton Ubtn) =>
           {
               if (Ubtn == UguiMessageButton.Ok)
               {
                   StartCoroutine(ValidationHardware());
               }
           }
         );
        }
    }

    public void Close()
    {
        // Passes the last reply, or the initial "-2", unless the server answered with empty text.
        if(Result!= string.Empty)
        {
            if (CallBack != null)
            {
                CallBack(Result);
            }
        }
        Destroy(gameObject);
    }
}
