/*
 * Asks the server once at startup whether a newer app version exists and, if so, shows a prompt
 * whose only button opens the download link and quits the app. The check coroutine posts the brand
 * and platform, then reads version and link from the reply's note/xml node into shared fields. It
 * compares versions with NeedUpdate. When a loading box or message box is already up, the prompt
 * is handed to a polling coroutine instead. Once the first check has finished, returning from a
 * pause that lasted more than an hour runs the check again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Xml;

public class AppUpdate : MonoBehaviour {

    /// <summary>
    /// Set by the first instance to wake. That instance is kept across scene loads, and later
    /// instances leave Init unchanged.
    /// </summary>
    public static AppUpdate Init;

    /// <summary>
    /// Url and serverVersion are written by each check and read later by the prompt's button
    /// delegate and by IWaitingMessage.
    /// </summary>
    string Url = String.Empty;
    string serverVersion = String.Empty;
    /// <summary>
    /// Set true when the first check ends, whether or not it succeeded. Until then
    /// OnApplicationPause ignores pause and resume events.
    /// </summary>
    bool IsStart;

    void Awake()
    {
        if(Init == null)
        {
            Init = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    // Use this for initialization
    void Start () {
        StartCoroutine(IGetServerVersion());
    }

    IEnumerator IGetServerVersion()
    {
        // Waits one frame before building the request.
        yield return null;
        WWWForm message = new WWWForm();
        message.AddField("a", "version_ncheck");
        message.AddField("brandid",UserDataHelper.Brand);
        message.AddField("type", GetAppPlatform());
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        bool IsMessage = false;
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            Debug.Log(NetworkObject.text);
            // Any exception while parsing is swallowed by the empty catch, so no prompt appears.
            // Examples are a missing node or attribute, or a non-numeric version part that makes
            // int.Parse in NeedUpdate throw.
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(NetworkObject.text);
                XmlNode versionNode = xmldoc.SelectSingleNode("note/xml");
                serverVersion = versionNode.Attributes["version"].Value;
                Url = versionNode.Attributes["link"].Value;                  
                if (NeedUpdate(serverVersion))
                {
                    // The prompt appears at once only when no waiting box or message box is
                    // visible and, if a LoginController exists, its GetDownState() returns false.
                    // Otherwise IsMessage stays false and IWaitingMessage takes over.
                    if (UguiWaitingBox.WaitingBox == null && !UguiMessageBox.IsShow)
                    {
                        if (LoginController.Init == null)
                        {
                            IsMessage = true;
                            UguiMessageBox.Show("提示", "检测到可用的版本更新，请更新\n最新版本" + serverVersion, UguiMessageButtonStyle.Ok, delegate (UguiMessageButton Ubtn)
                            {
                                Application.OpenURL(Url);
                                Application.Quit();
                            });
                        }
                        else
                        {
                            if (!LoginController.Init.GetDownState())
                            {
                                IsMessage = true;
                                UguiMessageBox.Show("提示", "检测到可用的版本更新，请更新\n最新版本" + serverVersion, UguiMessageButtonStyle.Ok, delegate (UguiMessageButton Ubtn)
                                {
                                    Application.OpenURL(Url);
                                    Application.Quit();
                                });
                            }
                        }
                    }
                    if (!IsMessage)
                    {
                        StartCoroutine(IWaitingMessage());
                    }
                }
            }
            catch { }
        }
        IsStart = true;
    }
    /// <summary>
    /// 等待显示完成
    /// </summary>
    /// <returns></returns>
    IEnumerator IWaitingMessage()
    {
        bool Message = false;
        // Polls every two seconds, starting two seconds after launch, and stops once the prompt
        // has been shown. Unlike the immediate path, it also requires LoginController.Init to be
        // null.
        yield return new WaitForSeconds(2);
        while (!Message)
        {
            if (UguiWaitingBox.WaitingBox == null && !UguiMessageBox.IsShow && LoginController.Init == null)
            {                
                Message = true;
                UguiMessageBox.Show("提示", "检测到可用的版本更新，请更新\n最新版本" + serverVersion, UguiMessageButtonStyle.Ok, delegate (UguiMessageButton Ubtn)
                {
                    Application.OpenURL(Url);
                    Application.Quit();
                });
            }
            Debug.Log("WaitingMessage");
            yield return new WaitForSeconds(2);
        }
    }

    string GetAppPlatform()
    {
        // Reports android whatever platform the app runs on.
        return "android";
    }

    bool NeedUpdate(string ServerVersion)
    {
        // Compares the dot-separated parts numerically from the left, and the first differing part
        // decides. Example: app 1.2 against server 1.2.1: parts 1 and 2 tie, the loop ends with i
        // = 2, which is less than 3, and the last server part is non-empty, so the result is true.
        // App 1.2.3 against server 1.2 returns false at i = 2, and app 1.3 against server 1.2.9
        // returns false at i = 1.
        string[] serverParts = ServerVersion.Split('.');
        string[] appParts = GlobalClass.AppVersion.Split('.');
        int i = 0;

        for (; i < appParts.Length; i++)
        {
            if (i > serverParts.Length - 1)
            {
                return false;
            }
            else
            {
                if (int.Parse(appParts[i]) < int.Parse(serverParts[i]))
                {
                    return true;
                }
                else if (int.Parse(appParts[i]) > int.Parse(serverParts[i]))
                {
                    return false;
                }
            }
        }
        if (i < serverParts.Length)
        {
            // A trailing empty server part, as in "1.2.", does not count as a newer version.
            if(!string.IsNullOrEmpty(serverParts[serverParts.Length - 1]))
            return true;
        }
        return false;
    }
    /// <summary>
    /// Time of the most recent pause, compared with the clock on resume.
    /// </summary>
    DateTime PauseTime;
    void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnapplicationPause:" + pauseStatus + ":" + IsStart);
        if (IsStart)
        {
            Debug.Log("OnapplicationPause:" + pauseStatus);
            if (!pauseStatus)
            {
                // Re-checks only when more than an hour has passed since the pause. A 65-minute
                // pause triggers a check; a 30-minute pause does not.
                if (DateTime.Now.AddHours(-1) > PauseTime)
                {
                    StartCoroutine(IGetServerVersion());
                }
            }
            else
            {
                PauseTime = DateTime.Now;
            }
        }
    }
}
