/*
 * Keeps a lasting queue of scene packages to download, mirrored in DownList.xml so it outlives a
 * restart, and downloads them one at a time. HTList holds DownScene entries whose State is 0 for
 * waiting, 1 for downloading and -1 for failed. The StartDown coroutine takes HTList[0], saves its
 * file, drops the entry from both the list and the XML, then starts itself again until the queue
 * empties, its head entry has failed, or StopDownLoad ends it. Two optional UIs mirror the queue:
 * the list canvas built by ShowDownSceneList, and the scene rows under SceneList, which other code
 * assigns. Update copies the live request's progress into whichever rows belong to the current
 * entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System.Xml;
using System.IO;
using System.Data;

public class DownSceneController : MonoBehaviour
{
    //单例
    public static DownSceneController Init;
    //场景包链表
    public ArrayList HTList = new ArrayList();
    //获取请求
    UnityWebRequest NetWorkObject;
    //下载列表
    RectTransform List;
    //下载条UI
    GameObject DownUI;
    //大场景列表
    public RectTransform SceneList;
    //下载大场景UI
    public RectTransform DownSceneUI;
    //是否开始下载
    bool IsStartDown;
    //下载列表设备
    GameObject DownCanvasUI;
    /// <summary>
    /// The first instance becomes the singleton and survives scene loads; a later instance leaves
    /// Init and the queue untouched.
    /// </summary>
    void Awake()
    {
        if (Init == null)
        {
            Init = this;
            DontDestroyOnLoad(this.gameObject);
            GetListXML();
        }
    }
    /// <summary>
    /// 开始下载
    /// </summary>
    public void StartDownLoad(Button Btn)
    {
        // With an empty queue this does nothing, and it also does nothing when the device reports
        // no network at all.
        if (HTList.Count > 0)
        {
            // ReachableViaLocalAreaNetwork is Unity's Wi-Fi or cable case, so downloading starts
            // at once; a mobile-data connection asks first.
            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                for (int i = 0; i < HTList.Count; i++)
                {
                    DownScene Item = (DownScene)HTList[i];
                    // Every entry, failed ones included, is set back to waiting, so a failed scene
                    // is retried; storing Item back keeps the change whether DownScene is a struct
                    // or a class.
                    Item.State = 0;
                    HTList[i] = Item;
                    if (List != null && List.Find(Item.Id) != null)
                    {
                        List.Find(Item.Id).Find("State").gameObject.SetActive(true);
                        List.Find(Item.Id).Find("State").GetComponent<Text>().text = "等待中...";
                        List.Find(Item.Id).Find("Slider").gameObject.SetActive(false);
                        List.Find(Item.Id).Find("Edit/DeleteBtn").gameObject.SetActive(true);
                    }
                }
                
                // DownCanvasUI is the canvas whose Start button called this, so Stop takes its
                // place.
                DownCanvasUI.transform.Find("UI/Window/Bottom/StopBtn").gameObject.SetActive(true);
                // Started by name so that StopDownLoad can end it with StopCoroutine("StartDown").
                StartCoroutine("StartDown");
                Btn.gameObject.SetActive(false);
            }           
            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
            {
                // The download only starts if the user confirms with OK; the reset and start below
                // repeat the Wi-Fi branch inside the callback.
                UguiMessageBox.Show("提示", "您当前使用的是移动数据连接，需要耗费流量，是否要开启下载？", UguiMessageButtonStyle.OkAndCanel, delegate (UguiMessageButton Ubtn)
                {
                    if (Ubtn == UguiMessageButton.Ok)
                    {                    
                        for (int i = 0; i < HTList.Count; i++)
                        {
                            DownScene Item = (DownScene)HTList[i];
                            Item.State = 0;
                            HTList[i] = Item;
                            if (List != null && List.Find(Item.Id) != null)
                            {
                                List.Find(Item.Id).Find("State").gameObject.SetActive(true);
                                List.Find(Item.Id).Find("State").GetComponent<Text>().text = "等待中...";
                                List.Find(Item.Id).Find("Slider").gameObject.SetActive(false);
                                List.Find(Item.Id).Find("Edit/DeleteBtn").gameObject.SetActive(true);
                            }
                        }
                    
                        DownCanvasUI.transform.Find("UI/Window/Bottom/StopBtn").gameObject.SetActive(true);
                        StartCoroutine("StartDown");
                        Btn.gameObject.SetActive(false);
                    }
                });
            }          
        }
    }
    /// <summary>
    /// 停止下载
    /// </summary>
    public void StopDownLoad(Button Btn)
    {
        // DownUI is the row of the item being downloaded, HTList[0], if the list has one.
        if (DownUI != null)
        {
            DownUI.transform.Find("State").gameObject.SetActive(true);
            DownUI.transform.Find("Edit/DeleteBtn").gameObject.SetActive(true);
            DownUI.transform.Find("State").GetComponent<Text>().text = "等待中...";
            DownUI.transform.Find("Slider").gameObject.SetActive(false);
        }
        if (DownSceneUI != null)
        {
            DownSceneUI.Find("DownLoadPanel").gameObject.SetActive(false);
            DownSceneUI.Find("DownLoad").gameObject.SetActive(false);
            DownSceneUI.Find("Waiting").gameObject.SetActive(true);
            DownSceneUI.Find("Delete").gameObject.SetActive(false);
        }
       
        // The head entry is the one being downloaded, so it returns to waiting; the queue keeps
        // its order and a later start begins with it again.
        DownScene Item = (DownScene)HTList[0];
        Item.State = 0;
        HTList[0] = Item;
        DownCanvasUI.transform.Find("UI/Window/Bottom/StartBtn").gameObject.SetActive(true);
        Btn.gameObject.SetActive(false);
        // Abort ends the pending request; because IsStartDown is then false, StartDown would skip
        // the failure re-queue and would not start itself again.
        NetWorkObject.Abort();
        IsStartDown = false;
        // Stopping by name also ends coroutines nested through the yield return
        // StartCoroutine("StartDown") chain.
        StopCoroutine("StartDown");
    }
    /// <summary>
    /// 删除下载
    /// </summary>
    public void DeleteDownBase(Button Btn)
    {
        // The row is the button's grandparent (row/Edit/DeleteBtn), and ShowDownSceneList names
        // each row after its entry's Id.
        string Id = Btn.transform.parent.parent.name;
        for (int i = 0; i < HTList.Count; i++)
        {
            DownScene Item = (DownScene)HTList[i];
            if (Item.Id == Id)
            {   
                HTList.RemoveAt(i);
                // Destroy takes effect only at the end of the frame, so the row is detached first
                // to leave the list layout at once.
                Btn.transform.parent.parent.parent = null;
                DeleteElement(Id);
                Destroy(Btn.transform.parent.parent.gameObject);
                if (SceneList != null && SceneList.Find(Id) != null)
                {
                    // The matching scene row offers its download button again, since the scene is
                    // no longer queued.
                    SceneList.Find(Id + "/DownLoad").gameObject.SetActive(true);
                    SceneList.Find(Id + "/Waiting").gameObject.SetActive(false);
                }
                break;
            }
        }
    }
    /// <summary>
    /// 关闭下载列表
    /// </summary>
    public void CloseList(Button Btn)
    {
        // Destroyed Unity objects compare equal to null, so the List and DownCanvasUI checks
        // elsewhere treat a closed list like an unopened one.
        Destroy(DownCanvasUI);
    }
    /// <summary>
    /// 展示下载列表
    /// </summary>
    public void ShowDownSceneList()
    {
        // Each call builds a new canvas and replaces List and DownCanvasUI with it.
        GameObject NewDownUI = Instantiate(Resources.Load("DownListCanvas")) as GameObject;
        List = NewDownUI.transform.Find("UI/Window/ScrollView/Viewport/Content").GetComponent<RectTransform>();

        NewDownUI.transform.Find("UI/Window/Title/Close").GetComponent<ButtonClick>().ButtonOnClick += this.CloseList;
        NewDownUI.transform.Find("UI/Window/Bottom/StartBtn").GetComponent<ButtonClick>().ButtonOnClick += this.StartDownLoad;
        NewDownUI.transform.Find("UI/Window/Bottom/StopBtn").GetComponent<ButtonClick>().ButtonOnClick += this.StopDownLoad;

        // With a download running only Stop shows; with a queue but no download only Start shows;
        // with an empty queue neither shows.
        if (HTList.Count > 0)
        {
            if (IsStartDown)
            {
                NewDownUI.transform.Find("UI/Window/Bottom/StartBtn").gameObject.SetActive(false);
                NewDownUI.transform.Find("UI/Window/Bottom/StopBtn").gameObject.SetActive(true);
            }
            else
            {
                NewDownUI.transform.Find("UI/Window/Bottom/StartBtn").gameObject.SetActive(true);
                NewDownUI.transform.Find("UI/Window/Bottom/StopBtn").gameObject.SetActive(false);
            }
        }
        else {
            NewDownUI.transform.Find("UI/Window/Bottom/StartBtn").gameObject.SetActive(false);
            NewDownUI.transform.Find("UI/Window/Bottom/StopBtn").gameObject.SetActive(false);
        }
        DownCanvasUI = NewDownUI;
        // Rows are added in queue order, so child index i matches HTList[i].
        for (int i = 0; i < HTList.Count; i++)
        {
            DownScene Item = (DownScene)HTList[i];
            // State 1 is the downloading entry: its row shows the progress slider, hides its
            // delete button, and becomes DownUI so Update can drive it.
            if (Item.State == 1)
            {
                GameObject Scene = Instantiate(Resources.Load("DownBase")) as GameObject;
                Scene.name = Item.Id;
                Scene.transform.Find("SceneNumber").GetComponent<Text>().text = Item.SceneNumber;
                Scene.transform.Find("State").gameObject.SetActive(false);
                Scene.transform.Find("Slider").gameObject.SetActive(true);
                Scene.transform.Find("Edit/DeleteBtn").gameObject.SetActive(false);
                Scene.transform.Find("Edit/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += this.DeleteDownBase;
                DownUI = Scene;
                Scene.transform.SetParent(List, false);
            }
            else if (Item.State == 0)
            {
                GameObject Scene = Instantiate(Resources.Load("DownBase")) as GameObject;
                Scene.name = Item.Id;
                Scene.transform.Find("SceneNumber").GetComponent<Text>().text = Item.SceneNumber;
                Scene.transform.Find("State").gameObject.SetActive(true);
                Scene.transform.Find("State").GetComponent<Text>().text = "等待中...";
                Scene.transform.Find("Slider").gameObject.SetActive(false);
                Scene.transform.Find("Edit/DeleteBtn").gameObject.SetActive(true);
                Scene.transform.Find("Edit/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += this.DeleteDownBase;
                Scene.transform.SetParent(List, false);
            }
            else if (Item.State == -1)
            {
                // Failed entries keep their delete button and show the failure text instead of the
                // waiting text.
                GameObject Scene = Instantiate(Resources.Load("DownBase")) as GameObject;
                Scene.name = Item.Id;
                Scene.transform.Find("SceneNumber").GetComponent<Text>().text = Item.SceneNumber;
                Scene.transform.Find("State").gameObject.SetActive(true);
                Scene.transform.Find("State").GetComponent<Text>().text = "下载失败！";
                Scene.transform.Find("Slider").gameObject.SetActive(false);
                Scene.transform.Find("Edit/DeleteBtn").gameObject.SetActive(true);
                Scene.transform.Find("Edit/DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick += this.DeleteDownBase;
                Scene.transform.SetParent(List, false);
            }
        }
    }
    /// <summary>
    /// 判读是否已经存在
    /// </summary>
    public int ExiteId(string Id)
    {
        // Returns the State of the first entry with this Id, so callers get 0, 1 or -1 for a
        // queued scene.
        for (int i = 0; i < HTList.Count; i++)
        {
            DownScene Item = (DownScene)HTList[i];
            if (Item.Id == Id)
            {
                return Item.State;
            }
        }
        // -2 is the not-queued answer, which AddDown checks before adding.
        return -2;
    }
    /// <summary>
    /// 实时更新下载进度
    /// </summary>
    void Update()
    {
        if (DownUI != null && NetWorkObject != null)
        {
            // downloadProgress runs from 0 to 1, which suits a slider with its default range.
            DownUI.transform.Find("Slider").GetComponent<Slider>().value = NetWorkObject.downloadProgress;
        }
        if (DownSceneUI != null && NetWorkObject != null)
        { 
            // The fill runs the other way: at progress 0.25 the fill amount is 0.75, so the panel
            // empties as the download completes.
            DownSceneUI.Find("DownLoadPanel/FillArea").GetComponent<Image>().fillAmount = 1 - NetWorkObject.downloadProgress;
        }
    }
    /// <summary>
    /// 获取下载链表
    /// </summary>
    public void GetListXML()
    {
        string XmlPath = GlobalClass.GetApp_FilePath() + "/DownList.xml";
        if (!File.Exists(XmlPath))
        {
            // A missing file is created with an empty note root, so the load and SelectSingleNode
            // below find it.
            string InitXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><note></note>";
            File.WriteAllText(XmlPath, InitXml);
        }
       
        XmlDocument xml = new XmlDocument();
        xml.Load(XmlPath);
        XmlNodeList xmlList = xml.SelectSingleNode("note").ChildNodes;
       
        for (int i = 0; i < xmlList.Count; i++)
        {
            // Every saved element comes back as waiting, whatever its state was when the app
            // closed.
            HTList.Add(new DownScene(xmlList[i].Attributes["id"].Value, xmlList[i].Attributes["scenenumber"].Value, 0));
        }
      
        // On launch, downloads start by themselves only over Wi-Fi or cable; on mobile data they
        // wait for StartDownLoad.
        if (HTList.Count > 0 && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            StartCoroutine("StartDown");
        }
    }
    /// <summary>
    /// 开始下载任务
    /// </summary>
    IEnumerator StartDown()
    {
        // An empty queue ends the coroutine without changing IsStartDown or the buttons.
        if (HTList.Count > 0)
        {
            DownScene Item = (DownScene)HTList[0];
           
            // Failed entries are kept at the tail, so a failed head means every remaining entry
            // has failed and the chain stops here.
            if (Item.State != -1)
            {
                // The open list's row for HTList[0], if it has one: a scene queued after the list
                // was opened has none.
                DownUI = null;
                if (List != null && List.Find(Item.Id) != null)
                {
                    DownUI = List.Find(Item.Id).gameObject;
                    DownUI.transform.Find("State").gameObject.SetActive(false);
                    DownUI.transform.Find("Slider").gameObject.SetActive(true);
                    DownUI.transform.Find("Edit/DeleteBtn").gameObject.SetActive(false);
                }
                DownSceneUI = null;
                if (SceneList != null && SceneList.Find(Item.Id) != null)
                {
                    DownSceneUI = SceneList.transform.Find(Item.Id).GetComponent<RectTransform>();
                    DownSceneUI.transform.Find("DownLoadPanel").gameObject.SetActive(true);
                    DownSceneUI.transform.Find("DownLoad").gameObject.SetActive(false);
                    DownSceneUI.transform.Find("Waiting").gameObject.SetActive(false);
                    DownSceneUI.transform.Find("Delete").gameObject.SetActive(false);
                }
                // Marked as downloading before the request starts, so ExiteId and
                // ShowDownSceneList see it as current.
                Item.State = 1;
                HTList[0] = Item;
                IsStartDown = true;
                // The first row of the scene's database record gives the URL, version and relative
                // save path.
                DataTable Table = DataHelper.SelectSceneBySceneId(Item.Id);
                string SceneNumber = Table.Rows[0]["scene_number"].ToString();
                string SceneUrl = Table.Rows[0]["scene_url"].ToString();
                string SceneVersion = Table.Rows[0]["scene_version"].ToString();
                string ScenePath = GlobalClass.GetApp_FilePath() + "/" + Table.Rows[0]["scene_path"].ToString();
                if (NetWorkObject != null)
                    NetWorkObject.Dispose();
                NetWorkObject = UnityWebRequest.Get(SceneUrl);
     
                // Send yields until the request finishes, fails or is aborted.
                yield return NetWorkObject.Send();      
                // Only a response with no error and status 200 counts as success; anything else
                // goes to the failure branch.
                if (string.IsNullOrEmpty(NetWorkObject.error) && NetWorkObject.responseCode == 200)
                {  
                    // The file is written together with its version string, so later checks can
                    // compare versions. 场景目录（如 Files/scene）第一次下载时还不存在
                    Directory.CreateDirectory(Path.GetDirectoryName(ScenePath));
                    File.WriteAllBytes(ScenePath, PressData.StructToByte(new MySceneFile(NetWorkObject.downloadHandler.data, Table.Rows[0]["scene_version"].ToString())));
                    // The entry leaves both the queue and DownList.xml, so it is not downloaded
                    // again on the next launch.
                    HTList.RemoveAt(0);
                    DeleteElement(Item.Id);
                    if (DownUI != null)
                    {
                        DownUI.transform.parent = null;
                        Destroy(DownUI);
                    }
                    if (DownSceneUI != null)
                    {
                        DownSceneUI.transform.Find("DownLoadPanel").gameObject.SetActive(false);
                        DownSceneUI.transform.Find("DownLoad").gameObject.SetActive(false);
                        DownSceneUI.transform.Find("Waiting").gameObject.SetActive(false);
                        // A finished scene row offers delete instead of download.
                        DownSceneUI.transform.Find("Delete").gameObject.SetActive(true);
                    }
                    if (HTList.Count == 0)
                    {
                        IsStartDown = false;
                        if (DownCanvasUI != null)
                        {
                            DownCanvasUI.transform.Find("UI/Window/Bottom/StartBtn").gameObject.SetActive(false);
                            DownCanvasUI.transform.Find("UI/Window/Bottom/StopBtn").gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // After StopDownLoad has cleared IsStartDown, the aborted request is not
                    // counted as a failure and the entry stays at the head as waiting.
                    if (IsStartDown)
                    {
                        print("NetworkObjectError:" + NetWorkObject.error);
                        // The entry is re-added at the tail as failed before the head is removed.
                        // With [A, B] and A failing, the queue becomes [B, A(-1)], so B downloads
                        // next and A later stops the chain.
                        HTList.Add(new DownScene(Item.Id, Item.SceneNumber, -1));
                        HTList.RemoveAt(0);
                        if (DownUI != null)
                        {
                            // The row moves to the end of the list to keep the child order
                            // matching HTList.
                            DownUI.GetComponent<RectTransform>().SetAsLastSibling();
                            DownUI.transform.Find("State").gameObject.SetActive(true);
                            DownUI.transform.Find("State").GetComponent<Text>().text = "下载失败！";
                            DownUI.transform.Find("Slider").gameObject.SetActive(false);
                            DownUI.transform.Find("Edit/DeleteBtn").gameObject.SetActive(true);
                        }
                        if (DownSceneUI != null)
                        {
                            DownSceneUI.transform.Find("DownLoadPanel").gameObject.SetActive(false);
                            DownSceneUI.transform.Find("DownLoad").gameObject.SetActive(false);
                            DownSceneUI.transform.Find("Waiting").gameObject.SetActive(true);
                            DownSceneUI.transform.Find("Delete").gameObject.SetActive(false);
                        }
                    }
                }
                // A successful or failed item both lead to the next head entry; the nested
                // coroutine is named so StopCoroutine can reach it.
                if (IsStartDown)
                {
                    yield return StartCoroutine("StartDown");
                }
            }
            else
            {
                // Only failed entries remain, so the list offers Start, which StartDownLoad uses
                // to reset and retry them.
                IsStartDown = false;
                if (DownCanvasUI != null)
                {
                    DownCanvasUI.transform.Find("UI/Window/Bottom/StartBtn").gameObject.SetActive(true);
                    DownCanvasUI.transform.Find("UI/Window/Bottom/StopBtn").gameObject.SetActive(false);
                }
            }
        }
    }
    /// <summary>
    /// 添加下载列表
    /// </summary>
    public void AddElement(string Id,string SceneNumber)
    {
        string XmlPath = GlobalClass.GetApp_FilePath()+"/DownList.xml";
        XmlDocument Xml = new XmlDocument();

        Xml.Load(XmlPath);
        XmlNode xmlnote = Xml.SelectSingleNode("note");
        // The element name does not matter when reading, since GetListXML takes every child of
        // note; only the id and scenenumber attributes are used.
        XmlElement xmlScene = Xml.CreateElement("xml");
        xmlScene.SetAttribute("id", Id);
        xmlScene.SetAttribute("scenenumber", SceneNumber);
        xmlnote.AppendChild(xmlScene);
        Xml.Save(XmlPath);
    }
    /// <summary>
    /// 删除下载列表
    /// </summary>
    public void DeleteElement(string Id)
    {
        string XmlPath = GlobalClass.GetApp_FilePath() + "/DownList.xml";
        XmlDocument xml = new XmlDocument();
        xml.Load(XmlPath);
        XmlNode xmlnote = xml.SelectSingleNode("note");
        XmlNodeList xmlList = xmlnote.ChildNodes;
        foreach (XmlNode node in xmlList)
        {
            // Only the first element with this Id is removed.
            if (node.Attributes["id"].Value == Id)
            {     
                xmlnote.RemoveChild(node);
                // Leaving the loop right after RemoveChild avoids going on through the node list
                // it came from.
                break;
            }
        }
        xml.Save(XmlPath);

    }
    /// <summary>
    /// 添加下载链表
    /// </summary>
    public void AddDown(string Id,string SceneNumber)
    {
        // A scene already in the queue, in any state, is not added twice.
        if (ExiteId(Id) == -2)
        {
            AddElement(Id, SceneNumber);
            // The new scene waits ahead of the failed ones at the end, which stop StartDown.
            int At = HTList.Count;
            while (At > 0 && ((DownScene)HTList[At - 1]).State == -1) At--;
            HTList.Insert(At, new DownScene(Id, SceneNumber, 0));
            // A download already running will reach the new entry by itself; otherwise it starts
            // now, but only over Wi-Fi or cable.
            if (IsStartDown == false && Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                StartCoroutine("StartDown");
            }
        }
    }
}
