using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// 等待提示框
public class UguiWaitingBox : MonoBehaviour
{
    // 消息文本
    public Text Message;
    // 当前打开的等待框，没有时为 null
    public static UguiWaitingBox WaitingBox { get; private set; }
    // 正在等待的网络请求数
    private int WaitingCount = 0;

    /// <summary>
    /// 显示等待框。Only one box exists at a time: an open box keeps showing and only its message
    /// changes.
    /// </summary>
    public static void Show(string message)
    {
        if (WaitingBox == null)
        {
            GameObject Display = Instantiate(Resources.Load("WaitingBoxCanvas")) as GameObject;
            Display.name = "WaitingBoxCanvas";
            WaitingBox = Display.GetComponent<UguiWaitingBox>();
        }
        WaitingBox.Message.text = message;
    }

    /// <summary>
    /// 显示等待框直到请求完成：the box closes when the request is done (unless another request
    /// shown in it is still running), then the callback gets the finished request.
    /// </summary>
    public static void Show(string message, WWW www, Action<WWW> callback)
    {
        Show(message);
        WaitingBox.StartCoroutine(WaitingBox.WaitRequest(www, callback));
    }

    IEnumerator WaitRequest(WWW www, Action<WWW> callback)
    {
        WaitingCount++;
        yield return www;
        WaitingCount--;
        if (WaitingCount == 0 && WaitingBox == this)
        {
            Close();
        }
        if (callback != null)
        {
            callback(www);
        }
    }

    /// <summary>
    /// 关闭等待框，没有打开时什么也不做。
    /// </summary>
    public static void Close()
    {
        if (WaitingBox != null)
        {
            Destroy(WaitingBox.gameObject);
        }
        WaitingBox = null;
    }
}
