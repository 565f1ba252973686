/*
 * A lazily created persistent singleton that reports scene opens and product clicks to
 * LoginController.NetworkApi through coroutines. A successful scene report returns an id that is
 * kept in OpenSceneId and sent with later product clicks. It also raises that scene's count in
 * GlobalClass.SceneClicks and through DataHelper by one. Product-click replies are not read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SendMessageToServer : MonoBehaviour
{
    public static SendMessageToServer STS;

    public string OpenSceneId = string.Empty;

    /// <summary>
    /// Creates the object only once and keeps it through scene loads with DontDestroyOnLoad.
    /// </summary>
    public static void Init()
    {
        if (STS == null)
        {
            GameObject stsObject = new GameObject("STSObject");
            stsObject.AddComponent<SendMessageToServer>();
            DontDestroyOnLoad(stsObject);
            STS = stsObject.GetComponent<SendMessageToServer>();
        }
    }

    public static void SendSceneMessage(string Scene_id)
    {
        // Lets callers use the static senders without calling Init first.
        if (STS == null)
        {
            Init();
        }
        STS.SceneClick(Scene_id);
    }

    public void SceneClick(string Scene_id)
    {
        StartCoroutine(Scene_Click(Scene_id));
    }

    IEnumerator Scene_Click(string Scene_id)
    {
        //场点击次数
        WWWForm message_upload = new WWWForm();

        message_upload.AddField("a", "openscenenum");
        message_upload.AddField("username", UserDataHelper.User_Name);
        message_upload.AddField("sceneid", Scene_id);
        message_upload.AddField("brandid", UserDataHelper.Brand);
        WWW NetworkObject_upload = new WWW(LoginController.NetworkApi, message_upload);
        yield return NetworkObject_upload;

        if (string.IsNullOrEmpty(NetworkObject_upload.error))
        {
            string[] ReceiveMessage = NetworkObject_upload.text.Split('*');
            // The reply must split on '*' into exactly two parts with "1" first; e.g. "1*42" sets
            // OpenSceneId to "42", and anything else changes nothing.
            if (ReceiveMessage.Length == 2 && ReceiveMessage[0] == "1")
            {
                Debug.Log(NetworkObject_upload.text);
                OpenSceneId = ReceiveMessage[1];
                // The stored count is parsed, incremented and written back as text, e.g. "6"
                // becomes "7", in the same string form ApplicationController stores.
                GlobalClass.SceneClicks[Scene_id] = (int.Parse(GlobalClass.SceneClicks[Scene_id].ToString()) + 1).ToString();
                DataHelper.AddSceneClick(Scene_id);
            }
        }
    }

    public static void SendProductMessage(string Product_Id)
    {
        if (STS == null)
        {
            Init();
        }
        STS.ProductClick(Product_Id);
    }

    public void ProductClick(string Product_Id)
    {
        StartCoroutine(Product_Click(Product_Id));
    }

    IEnumerator Product_Click(string Product_Id)
    {
        //单品点击次数
        WWWForm message_upload = new WWWForm();
        message_upload.AddField("a", "productclick");
        message_upload.AddField("username", UserDataHelper.User_Name);
        // OpenSceneId stays empty until a scene report has succeeded.
        message_upload.AddField("sceneid",OpenSceneId);
        message_upload.AddField("productid", Product_Id);
        WWW NetworkObject_upload = new WWW(LoginController.NetworkApi, message_upload);
        yield return NetworkObject_upload;
    }


}
