/*
 * Keeps one controller alive across scene loads that polls every 60 seconds for two things:
 * whether the user's expiration time has passed, and the server's per-scene use counts. When the
 * time has passed it loads the Login scene and destroys itself. Each count poll posts
 * "a=sceneuse", reads the XML reply under its "note" root and replaces GlobalClass.SceneClicks
 * with the fresh table. It hands only the changed entries to a background thread that writes them
 * through DataHelper. The volatile StopUpdate flag, set on destroy, lets that thread stop between
 * writes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Threading;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ApplicationController : MonoBehaviour {

    public static ApplicationController Init = null;

    private Thread UpdateClick;
    //停止写入线程（Thread.Abort 在 .NET 上不可用）
    private volatile bool StopUpdate = false;

    /// <summary>
    /// Builds the object only while Init is null, so later calls reuse the same instance;
    /// DontDestroyOnLoad keeps it through scene changes.
    /// </summary>
    public static void CreatApplicationController()
    {
        if (Init == null)
        {
            GameObject ApplicationObj = new GameObject();
            ApplicationObj.AddComponent<ApplicationController>();
            ApplicationObj.name = "ApplicationController";
            Init = ApplicationObj.GetComponent<ApplicationController>();
            DontDestroyOnLoad(ApplicationObj);
        }
    }

    void Start()
    {
        StartCoroutine("GetUserExpirationTime");
        StartCoroutine("GetSceneClickCount");
    }

    IEnumerator GetUserExpirationTime()
    {
        yield return new WaitForSeconds(60);
        // Checked only after each 60-second wait, so an expiry is noticed up to a minute late.
        if (UserDataHelper.ExpirationTime < System.DateTime.Now)
        {
            SceneManager.LoadScene("Login");
            // Destroying the object also ends the count-polling coroutine, since both run on this
            // component.
            Destroy(this.gameObject);
        }
        else yield return StartCoroutine("GetUserExpirationTime");
    }

    IEnumerator GetSceneClickCount()
    {
        yield return new WaitForSeconds(60);
        WWWForm message = new WWWForm();
        message.AddField("a", "sceneuse");
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        // On a network error the parse is skipped and SceneClicks stays as it was; the poll is
        // still rescheduled below.
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument XmlObj = new XmlDocument();
            XmlObj.LoadXml(NetworkObject.text);
            XmlNodeList SceneEles = XmlObj.SelectSingleNode("note").ChildNodes;
            Hashtable NewClick = new Hashtable();
            Hashtable NetClick = new Hashtable();
            foreach (XmlNode SceneNode in SceneEles)
            {
                // Hashtable.Add throws on a repeated id. An id not yet in SceneClicks counts as changed.
                NewClick.Add(SceneNode.Attributes["id"].Value, SceneNode.Attributes["usenum"].Value);
                // Values are compared as text, so a stored 5 and a received "6" count as changed
                // and are queued for writing.
                if (!GlobalClass.SceneClicks.Contains(SceneNode.Attributes["id"].Value) || SceneNode.Attributes["usenum"].Value != GlobalClass.SceneClicks[SceneNode.Attributes["id"].Value].ToString())
                {
                    NetClick.Add(SceneNode.Attributes["id"].Value, SceneNode.Attributes["usenum"].Value);
                }
            }
            // The database writes run off the main thread so they don't stall frames; the thread
            // works only on its own NetClick table.
            UpdateClick = new Thread(UpdateSceneClick);
            UpdateClick.Start(NetClick);
            // SceneClicks is replaced wholesale, so ids missing from the reply drop out of it.
            GlobalClass.SceneClicks = NewClick;
        }

        yield return StartCoroutine("GetSceneClickCount");
    }

    void UpdateSceneClick(object List)
    {
        DataHelper db = new DataHelper();
        Hashtable NetClick = (Hashtable)List;
        foreach (DictionaryEntry Item in NetClick)
        {
            if (StopUpdate)
                break;
            db.UpdateSceneClick(Item.Key.ToString(), Item.Value.ToString());
        }
        // The connection is closed even when StopUpdate cut the loop short.
        db.SqlConn.Close();
    }

    private void OnDestroy()
    {
        StopUpdate = true;
    }
}
