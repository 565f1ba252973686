/*
 * Drives a scene catalogue screen in which filter toggles query a local database and the results
 * appear page by page in a grid of reusable slots. The toggles are built from the cached
 * scene-type XML. ProductSceneController holds the five filter values; each toggle handler updates
 * one and calls LoadSceneList. LoadSceneList queries DataHelper, keeps all rows or only those
 * whose file is or isn't on disk, and passes SceneInformation objects to ProductScenePage. The
 * page fills one slot per frame, choosing download, waiting, progress or delete controls from file
 * presence and DownSceneController's queue. Clicking a slot opens a downloaded scene or queues its
 * download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Data;
using System.Xml;
using DG.Tweening;
using System.IO;
using DG.Tweening.Core;
using UnityEngine.EventSystems;

public class ProductSceneController : MonoBehaviour {

    /// <summary>
    /// 场景面板
    /// </summary>
    public GameObject ScenePanel;

    /// <summary>
    /// Page list that receives the filtered SceneInformation array and the current load class.
    /// </summary>
    public ProductScenePage SPage;

    /// <summary>
    /// Passed to the database query as the 720 filter and updated by Change720.
    /// </summary>
    bool Is720;

    /// <summary>
    /// 功能空间集合
    /// </summary>
    public RectTransform FunctionList;

    /// <summary>
    /// 空间风格集合
    /// </summary>
    public RectTransform SpaceStyleList;

    /// <summary>
    /// 产品品类集合
    /// </summary>
    public RectTransform ProductCateList;

    /// <summary>
    /// The filter values start as "all" and are replaced by the name of the selected toggle, which
    /// is a scene-type id (see LoadSceneType).
    /// </summary>
    string FunctionSpace = "all";

    string SpaceStyle = "all";

    string ProductCate = "all";

    /// <summary>
    /// Set from the selected sort toggle's name and passed unchanged to the query.
    /// </summary>
    string Sort = "New";

    /// <summary>
    /// Must match one of the cases in LoadSceneList ("AllScene", "DownLoad", "NotDownload"); any
    /// other value yields an empty list.
    /// </summary>
    string LoadClass = "AllScene";
    // Use this for initialization
    void Start () {
        LoadSceneType();        
    }
    /// <summary>
    /// 获取场景分类，并将控件实例化
    /// </summary>
    public void LoadSceneType()
    {
        // Loads the scene types on first use only. Later calls reuse GlobalClass.SceneTypeNodes.
        if (GlobalClass.SceneTypeNodes == null)
        {
            GlobalClass.GetSceneType();
        }
        foreach(XmlNode node in GlobalClass.SceneTypeNodes)
        {
            // Only nodes whose parentid is 0, 1 or 2 become toggles, one per filter group. Other
            // nodes are skipped.
            if (node.Attributes["parentid"].Value == "0" || node.Attributes["parentid"].Value == "1" || node.Attributes["parentid"].Value == "2")
            {
                GameObject obj = Instantiate(Resources.Load("Peizhuan/ProductTypeBase")) as GameObject;
                // The node id becomes the object name, and the change handlers read that name as
                // the filter value.
                obj.name = node.Attributes["id"].Value;
                obj.transform.Find("Label").GetComponent<Text>().text = node.Attributes["name"].Value;
                // Starts switched off, so the filters keep their "all" defaults until the user
                // picks one.
                obj.GetComponent<Toggle>().isOn = false;
                switch (node.Attributes["parentid"].Value)
                {
                    case "0":
                        obj.GetComponent<Toggle>().group = FunctionList.GetComponent<ToggleGroup>();
                        // Each toggle joins its group's ToggleGroup and reports changes to the
                        // matching handler, which receives the Toggle itself.
                        obj.GetComponent<ToggleValueChange>().ValueChange += FunctionSpaceChange;
                        obj.transform.SetParent(FunctionList, false);
                        break;
                    case "1":
                        obj.GetComponent<Toggle>().group = SpaceStyleList.GetComponent<ToggleGroup>();
                        obj.GetComponent<ToggleValueChange>().ValueChange += SpaceStyleChange;
                        obj.transform.SetParent(SpaceStyleList, false);
                        break;
                    case "2":
                        obj.GetComponent<Toggle>().group = ProductCateList.GetComponent<ToggleGroup>();
                        obj.GetComponent<ToggleValueChange>().ValueChange += ProductCateChange;
                        obj.transform.SetParent(ProductCateList, false);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 720开关改变
    /// </summary>
    /// <param name="Tog"></param>
    public void Change720(Toggle Tog)
	{
		if (Tog.isOn) 
		{
            // Sets the colour the toggle's ColorAnim rests at: white when on, a fixed dark colour
            // when off.
            Tog.GetComponent<ColorAnim>().NormalColor = Color.white;
		} 
		else 
		{
            Tog.GetComponent<ColorAnim>().NormalColor = new Color(24.0f / 255.0f, 16.0f / 255.0f, 13.0f / 255.0f, 1.0f);
        }
        // Records the new state and reloads, so every switch of the 720 toggle triggers a query.
        Is720 = Tog.isOn;
        LoadSceneList();
    }

    /// <summary>
    /// 排序方式
    /// </summary>
    /// <param name="Tog"></param>
    public void SortChange(Toggle Tog)
    {
        // The selected toggle is made non-interactable so clicking it again cannot switch it off.
        // When another toggle in its group is picked, the off event re-enables it. Only the on
        // event reloads, giving one query per change. The handlers below follow the same pattern.
        if (Tog.isOn)
        {
            Tog.interactable = false;
            Sort = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 功能空间改变
    /// </summary>
    /// <param name="Tog"></param>
    public void FunctionSpaceChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            
            FunctionSpace = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 空间风格改变
    /// </summary>
    /// <param name="Tog"></param>
    public void SpaceStyleChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            SpaceStyle = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 产品品类改变
    /// </summary>
    /// <param name="Tog"></param>
    public void ProductCateChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            ProductCate = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 场景加载分类改变
    /// </summary>
    /// <param name="Tog"></param>
    public void LoadClassChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            LoadClass = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// 读取场景列表
    /// </summary>
    public void LoadSceneList()
    {
        // Runs one query with all five filters, then filters the rows further by whether the scene
        // file exists locally, according to LoadClass.
        ArrayList SceneArray = new ArrayList();
        DataTable table = DataHelper.SelectSceneByTypeAndStyle(FunctionSpace,SpaceStyle,ProductCate,Is720,Sort);
        switch (LoadClass)
        {
            case "AllScene":
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    string SceneID = table.Rows[i]["id"].ToString();
                    string SceneNumber = table.Rows[i]["scene_number"].ToString();
                    string SceneImage = table.Rows[i]["scene_image"].ToString();
                    string ScenePath = table.Rows[i]["scene_path"].ToString();
                    string istour = table.Rows[i]["scene_istour"].ToString();
                    string Area = table.Rows[i]["scene_area"].ToString();
                    SceneArray.Add(new SceneInformation(SceneID, SceneNumber, SceneImage, ScenePath, istour, Area));
                }
                break;
            case "DownLoad":
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // A scene counts as downloaded when its scene_path file exists under the app
                    // file path.
                    if (File.Exists(GlobalClass.GetApp_FilePath() + "/" + table.Rows[i]["scene_path"].ToString()))
                    {
                        string SceneID = table.Rows[i]["id"].ToString();
                        string SceneNumber = table.Rows[i]["scene_number"].ToString();
                        string SceneImage = table.Rows[i]["scene_image"].ToString();
                        string ScenePath = table.Rows[i]["scene_path"].ToString();
                        string istour = table.Rows[i]["scene_istour"].ToString();
                        string Area = table.Rows[i]["scene_area"].ToString();
                        SceneArray.Add(new SceneInformation(SceneID, SceneNumber, SceneImage, ScenePath, istour, Area));
                    }
                }
                break;
            case "NotDownload":
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (!File.Exists(GlobalClass.GetApp_FilePath() + "/" + table.Rows[i]["scene_path"].ToString()))
                    {
                        string SceneID = table.Rows[i]["id"].ToString();
                        string SceneNumber = table.Rows[i]["scene_number"].ToString();
                        string SceneImage = table.Rows[i]["scene_image"].ToString();
                        string ScenePath = table.Rows[i]["scene_path"].ToString();
                        string istour = table.Rows[i]["scene_istour"].ToString();
                        string Area = table.Rows[i]["scene_area"].ToString();
                        SceneArray.Add(new SceneInformation(SceneID, SceneNumber, SceneImage, ScenePath, istour, Area));
                    }
                }
                break;
            // An unknown LoadClass leaves SceneArray empty, so the page is cleared.
            default:
                break;
        }
        // Type is set before SetItems, because Delete_Click on the page reads it later to decide
        // whether to keep or remove a slot.
        SPage.Type = LoadClass;
        SPage.SetItems(SceneArray);
    }

    public void ShowDownList()
    {
        // Delegates to DownSceneController's singleton to show its download list.
        DownSceneController.Init.ShowDownSceneList();
    }

}

/// <summary>
/// Grid page of scene slots on top of PageListBase, which supplies List, Items, GameObjectItems,
/// pageItems and AnimSpeed. The overrides here size the grid, animate page turns and fill or clear
/// slots.
/// </summary>
public class ProductScenePage : PageListBase
{

    /// <summary>
    /// Holds the LoadClass the items were loaded with; Delete_Click compares it with "AllScene".
    /// </summary>
    public string Type = String.Empty;
    /// <summary>
    /// 上下间距
    /// </summary>
    public float ParentPadding;

    /// <summary>
    /// 根据屏幕大小自适应排布数量
    /// </summary>
    public override void AdaptiveScreen()
    {
        // <summary>
        /// 列单位大小
        /// </summary>
        GridLayoutGroup Grid = List.GetComponent<GridLayoutGroup>();
        ///计算容器列表可用大小 首先获取画布的可用大小 在获取父类的内外边距 然后父类的上下内边距 最后在减去最后父类的下内边距
        float AvailableHeight = UICanvesScaler.GetScaleHeight() - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y) - ParentPadding;
        ///容器可用大小比列单位还要小,那么就将容器可用大小设置为列单位大小
        if (AvailableHeight < Grid.cellSize.y)
        {
            // Clamping to one cell height guarantees at least one row even on a very short screen.
            AvailableHeight = Grid.cellSize.y;
        }

        // Example: 1080 scaled height, offsets of 100 and 80 and ParentPadding 20 give 880
        // available; a 200-high cell gives Rows = 4.
        int Rows = Mathf.FloorToInt(AvailableHeight / Grid.cellSize.y);
        float RowSpacing = 0;
        if (Rows > 1)
        {
            // Spreads the leftover height between rows. Continuing the example with 10 top and 10
            // bottom padding: (880 − 800 − 20) / 3 = 20.
            RowSpacing = (AvailableHeight - (Rows * Grid.cellSize.y) - Grid.padding.top - Grid.padding.bottom) / (Rows - 1);
        }
        // Row spacing is capped at 30 so a tall screen does not spread rows far apart.
        if (RowSpacing > 30)
        {
            RowSpacing = 30;
        }
        Grid.spacing = new Vector2(Grid.spacing.x, RowSpacing);
        // The grid always has four columns, so one page holds four items per row: 16 in the
        // example.
        pageItems = Rows * 4;
        // Sizes the List to hold exactly four columns and Rows rows, including spacing and
        // padding.
        float Width = 4 * Grid.cellSize.x + 3 * Grid.spacing.x + Grid.padding.left + Grid.padding.right;
        float Height = Rows * Grid.cellSize.y + (Rows - 1) * Grid.spacing.y + Grid.padding.top + Grid.padding.bottom;
        List.sizeDelta = new Vector2(Width,Height);
    }
    /// <summary>
    /// 清空一个条目
    /// </summary>
    /// <param name="Item"></param>
    public override void ClearItem(GameObject Item)
    {
        // Hides the slot and blanks its text, image and buttons. The name "SceneBase" replaces the
        // scene id that click handlers read from it.
        Item.SetActive(false);
        Item.name = "SceneBase";
        Item.transform.Find("SceneNumber").GetComponent<Text>().text = String.Empty;
        Item.transform.Find("DownLoad").gameObject.SetActive(false);
        Item.transform.Find("Delete").gameObject.SetActive(false);
        Item.transform.Find("Waiting").gameObject.SetActive(false);
        Item.transform.Find("SceneImage").GetComponent<RawImage>().texture = null;
        Item.transform.Find("Area/Text").GetComponent<Text>().text = String.Empty;
    }
    /// <summary>
    /// 翻向下一页
    /// </summary>
    /// <param name="obj"></param>
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the List 1000 units left over AnimSpeed, then calls Complete so the base class
        // can swap in the new page.
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000, AnimSpeed, false).OnComplete(() => 
        {
            Complete();
        });
    }
    /// <summary>
    /// 翻向上一页
    /// </summary>
    /// <param name="obj"></param>
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Mirror of NextPageAnimation, sliding 1000 units right.
        List.GetComponent<RectTransform>().DOLocalMoveX(1000, AnimSpeed, false).OnComplete(() =>
        {
            Complete();
        });
    }

    /// <summary>
    /// 页数改变
    /// </summary>
    /// <param name="Page"></param>
    /// <param name="TotalPages"></param>
    /// <param name=""></param>
    public override void SetPageOrItems(ArrayList Items)
    {
        // Uses the string overload so the running ILoadItems can be stopped by name, leaving only
        // the newest load filling the slots.
        StopCoroutine("ILoadItems");
        StartCoroutine("ILoadItems", Items);
    }
    IEnumerator ILoadItems(ArrayList Items)
    {
        // Points DownSceneController at this list and clears its progress slot. The loop below
        // sets it again only for a slot whose scene is queued.
        DownSceneController.Init.SceneList = List;
        DownSceneController.Init.DownSceneUI = null;
        yield return null;
        // Assumes GameObjectItems has at least as many slots as Items.
        for (int i = 0; i < Items.Count; i++)
        {
            GameObjectItems[i].transform.Find("DownLoadPanel").gameObject.SetActive(false);
            SceneInformation SceneInfo = (SceneInformation)Items[i];
            try
            {
                // The thumbnail is read from the scene_image file under the app file path before
                // the slot's controls are chosen.
                Texture2D SceneTexture = GlobalClass.LoadTextureByPath(GlobalClass.GetApp_FilePath() + "/" + SceneInfo.Scene_Image);
                // A file on disk shows the Delete control. Item_Click treats that visible control
                // as meaning the scene can be opened.
                if (File.Exists(GlobalClass.GetApp_FilePath() + "/" + SceneInfo.Scene_Path))
                {
                    GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(false);
                    GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(false);
                    GameObjectItems[i].transform.Find("Delete").gameObject.SetActive(true);
                }
                else
                {
                    //此条场景文件是否在下载队列中
                    int DownState = DownSceneController.Init.ExiteId(SceneInfo.Scene_ID);
                    //不在下载队列中
                    if (DownState == -2)
                    {
                        // Outcomes of ExiteId: -2 shows the download button; 0 or -1 shows the
                        // waiting marker; any other value shows the progress panel and registers
                        // this slot as DownSceneController.DownSceneUI.
                        GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(true);
                        GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(false);
                    }
                    //在Index为0的位置(此条场景文件正在下载)，
                    else if (DownState == 0 || DownState == -1)
                    {
                        GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(false);
                        GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(true);
                    }
                    //此条场景文件正在队列中
                    else
                    {
                        DownSceneController.Init.DownSceneUI = GameObjectItems[i].GetComponent<RectTransform>();
                        GameObjectItems[i].transform.Find("DownLoadPanel").gameObject.SetActive(true);
                        GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(false);
                        GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(false);
                    }
                    GameObjectItems[i].transform.Find("Delete").gameObject.SetActive(false);
                }
                // Istour "0" hides the 360 label; any other value shows it.
                if (SceneInfo.Istour == "0")
                {
                    GameObjectItems[i].transform.Find("360Label").gameObject.SetActive(false);
                }
                else
                {
                    GameObjectItems[i].transform.Find("360Label").gameObject.SetActive(true);
                }
                GameObjectItems[i].transform.Find("Area").gameObject.SetActive(true);
                GameObjectItems[i].transform.Find("Area/Text").GetComponent<Text>().text = SceneInfo.Area + "m²";
                GameObjectItems[i].transform.Find("SceneImage").GetComponent<RawImage>().texture = SceneTexture;
                // The slot name carries the scene id, and the SceneNumber text carries a prefix
                // that LoadSceneFile strips again.
                GameObjectItems[i].name = SceneInfo.Scene_ID;
                GameObjectItems[i].transform.Find("SceneNumber").GetComponent<Text>().text = "型号：" + SceneInfo.Scene_Number;
                GameObjectItems[i].SetActive(true);
            }
            catch(UnityException ex) {
                Debug.Log(ex.Message);
            }
            // Fills one slot per frame.
            yield return null;
        }
        // Runs after all slots are filled to release textures the page no longer references.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 选择场景
    /// </summary>
    public void Item_Click(GameObject Item)
    {
        // The action follows the slot's visible controls: Delete visible opens the scene, and
        // DownLoad visible queues a download. A waiting or queued slot does nothing.
        if (Item.transform.Find("Delete").gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadScene(Item));
        }
        else if (Item.transform.Find("DownLoad").gameObject.activeInHierarchy)
        {
            LoadSceneFile(Item.gameObject);
        }
    }
    void LoadSceneFile(GameObject obj)
    {
        // Rebuilds the scene id and number from the slot's name and label, switches the slot to
        // waiting, then adds it to the download queue.
        string SceneID = obj.name;
        string SceneNumber = obj.transform.Find("SceneNumber").GetComponent<Text>().text.Replace("型号：", String.Empty);
        obj.transform.Find("DownLoad").gameObject.SetActive(false);
        obj.transform.Find("Delete").gameObject.SetActive(false);
        obj.transform.Find("Waiting").gameObject.SetActive(true);
        DownSceneController.Init.AddDown(SceneID, SceneNumber);
    }
    IEnumerator LoadScene(GameObject obj)
    {
        // Looks the scene up by the slot's id and uses the first row.
        DataTable table = DataHelper.SelectSceneBySceneId(obj.name);
        string path = "file://" + GlobalClass.EscapeURL(GlobalClass.GetApp_FilePath() + "/" + table.Rows[0]["scene_path"].ToString());
        string Name = table.Rows[0]["scene_number"].ToString();
        // The waiting box is closed here only in the failure branches below.
        UguiWaitingBox.Show("加载场景...");
        yield return null;
        using (WWW LoadFile = new WWW(path))
        {
           
            yield return LoadFile;
            if (string.IsNullOrEmpty(LoadFile.error))
            {
                // Unpacks the file into a MySceneFile. The scene opens only when its Version
                // equals the database's scene_version.
                MySceneFile msf = PressData.ByteToStruct<MySceneFile>(LoadFile.bytes);
                if (msf.Version == table.Rows[0]["scene_version"].ToString())
                {
                    PSBLoadProduct.ParentName = Name;
                    SendMessageToServer.SendSceneMessage(table.Rows[0]["id"].ToString());
                    // The packed asset bundle is loaded from memory into
                    // PeiZhuanController.SceneTemp before the scene named after scene_number is
                    // loaded.
                    PeiZhuanController.SceneTemp = AssetBundle.LoadFromMemory(msf.AbByte);
                    GlobalClass.ProOpenSceneName = String.Empty;
                    GlobalClass.OpenSceneName = Name;
                    // Hands the current product id to LoadProduct, then clears it on Product.
                    LoadProduct.ProductId = Product.ProductId;
                    Product.ProductId = String.Empty;
                    yield return SceneManager.LoadSceneAsync(Name);
                }
                else
                {
                    UguiWaitingBox.Close();
                    // On a version mismatch, choosing Ok deletes the local file and re-queues the
                    // download through LoadSceneFile; any other choice leaves the file in place.
                    UguiMessageBox.Show("提示", "该文件已经更新，是否需要更新？", UguiMessageButtonStyle.OkAndCanel, delegate (UguiMessageButton Ubtn)
                    {
                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            File.Delete(GlobalClass.GetApp_FilePath() + "/" + table.Rows[0]["scene_path"].ToString());
                            LoadSceneFile(obj);
                        }
                    });
                }
            }
            else
            {
                UguiWaitingBox.Close();
                UguiMessageBox.Show("提示", "LoadSceneError:" + LoadFile.error);
            }
        }
    }

    /// <summary>
    /// 删除场景文件
    /// </summary>
    public void Delete_Click(GameObject Item)
    {
        // After confirmation, deletes the scene file found through the slot's index in Items. In
        // "AllScene" mode the slot stays and shows the download button; in other modes DeleteItem
        // removes it. A failed delete shows a message.
        UguiMessageBox.Show("提示", "您确定要删除该场景文件吗", UguiMessageButtonStyle.OkAndCanel, delegate (UguiMessageButton MessageButton)
        {
            if (MessageButton == UguiMessageButton.Ok)
            {
                string ID = Item.name;
                int Index = GetIndexInItems(Item);
                try
                {
                    SceneInformation SceneInfo = (SceneInformation)Items[Index];
                    File.Delete(GlobalClass.GetApp_FilePath() + "/" + SceneInfo.Scene_Path);
                    if (Type == "AllScene")
                    {
                        Item.transform.Find("DownLoad").gameObject.SetActive(true);
                        Item.transform.Find("Delete").gameObject.SetActive(false);
                    }
                    else
                    {
                        DeleteItem(Item);
                    }
                }
                catch
                {
                    UguiMessageBox.Show("提示", "删除失败");
                }                
            }
        });
        // Sends a pointer-exit to the slot as soon as the dialog opens, before any answer.
        ExecuteEvents.Execute<IPointerExitHandler>(Item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
    }

    public override void DeleteFirstItem(GameObject Item)
    {
        // Deleting the first item just clears its slot.
        ClearItem(Item);
    }
    /// <summary>
    /// Shifts slots left from index, with each slot copying the next slot's visuals and being
    /// marked as downloaded. Example: index 2, ItemsIndex 2, 5 items, 8 slots: slots 2–4 copy from
    /// 3–5, then at ItemsIndex 5 slot 5 is cleared and the loop stops.
    /// </summary>
    public override void DeleteUpdateItems(int index, int ItemsIndex)
    {
        for (int i = index; i < pageItems; i++)
        {
            if (ItemsIndex < Items.Count)
            {
                if (i < pageItems - 1)
                {
                    GameObjectItems[i].name = GameObjectItems[i + 1].name;
                    GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(false);
                    GameObjectItems[i].transform.Find("Delete").gameObject.SetActive(true);
                    GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(false);
                    GameObjectItems[i].transform.Find("360Label").gameObject.SetActive(GameObjectItems[i + 1].transform.Find("360Label").gameObject.activeSelf);
                    GameObjectItems[i].transform.Find("Area").gameObject.SetActive(GameObjectItems[i + 1].transform.Find("Area").gameObject.activeSelf);
                    GameObjectItems[i].transform.Find("Area/Text").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("Area/Text").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("SceneNumber").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("SceneNumber").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("SceneImage").GetComponent<RawImage>().texture = GameObjectItems[i + 1].transform.Find("SceneImage").GetComponent<RawImage>().texture;
                }
                else
                {
                    // The last slot has no neighbour to copy, so it is filled from
                    // Items[ItemsIndex] by a coroutine.
                    StartCoroutine(IDeleteUpdateItems(ItemsIndex));
                }
            }
            else
            {
                ClearItem(GameObjectItems[i]);
                return;
            }
            ItemsIndex += 1;
        }
    }
    IEnumerator IDeleteUpdateItems(int ItemIndex)
    {
        // Fills the last slot from data and marks it downloaded, then loads the thumbnail a frame
        // later. The image is replaced only if the load reports no error.
        SceneInformation SceneInfo = (SceneInformation)Items[ItemIndex];
        GameObjectItems[pageItems - 1].name = SceneInfo.Scene_ID;
        if (SceneInfo.Istour == "0")
        {
            GameObjectItems[pageItems - 1].transform.Find("360Label").gameObject.SetActive(false);
        }
        else
        {
            GameObjectItems[pageItems - 1].transform.Find("360Label").gameObject.SetActive(true);
        }
        GameObjectItems[pageItems - 1].transform.Find("SceneNumber").GetComponent<Text>().text = "型号：" + SceneInfo.Scene_Number;
        GameObjectItems[pageItems - 1].transform.Find("Area").gameObject.SetActive(true);
        GameObjectItems[pageItems - 1].transform.Find("Area/Text").GetComponent<Text>().text = SceneInfo.Area + "m²";
        GameObjectItems[pageItems - 1].transform.Find("DownLoad").gameObject.SetActive(false);
        GameObjectItems[pageItems - 1].transform.Find("Waiting").gameObject.SetActive(false);
        GameObjectItems[pageItems - 1].transform.Find("Delete").gameObject.SetActive(true);
        GameObjectItems[pageItems - 1].SetActive(true);
        yield return null;
        WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetApp_FilePath() + "/" + SceneInfo.Scene_Image));
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            GameObjectItems[pageItems - 1].transform.Find("SceneImage").GetComponent<RawImage>().texture = LoadTexture.texture;
        }
        LoadTexture.Dispose();
    }

    /// <summary>
    /// 显示预览图
    /// </summary>
    /// <param name="Item"></param>
    public void ShowBigImage(GameObject Item)
    {
        string imageId = Item.name;
        // Preview images are cached in the temp folder as id.jpg. A cached file is shown directly;
        // otherwise it is fetched first.
        string ImagePath = GlobalClass.GetApp_Temp() + "/" + imageId + ".jpg";
        if (File.Exists(ImagePath))
        {
            uguiShowProduct.Show("file://" + GlobalClass.EscapeURL(ImagePath),Item.transform.Find("SceneNumber").GetComponent<Text>().text);
        }
        else
        {
            StartCoroutine(LoadBigImage(imageId, ImagePath, Item.transform.Find("SceneNumber").GetComponent<Text>().text));
        }
    }
    IEnumerator LoadBigImage(string Id, string ImagePath, string TitleText)
    {
        UguiWaitingBox.Show("获取数据...");
        WWWForm message = new WWWForm();
        message.AddField("a", "showsceneimage");
        message.AddField("sceneid", Id);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // A response body of "null" is treated as no image for that scene.
            if (NetworkObject.text == "null")
            {
                UguiMessageBox.Show("提示", "没有找到文件");
            }
            else
            {
                try
                {
                    // Saves the raw response bytes to the cache path, so later requests for the
                    // same scene skip the network.
                    File.WriteAllBytes(ImagePath, NetworkObject.bytes);
                    uguiShowProduct.Show("file://" + GlobalClass.EscapeURL(ImagePath), TitleText);
                }
                catch
                {
                    UguiMessageBox.Show("提示", "文件获取失败");
                }
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "文件获取失败,请检查网络连接");

        }
    }
}
