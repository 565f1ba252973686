/*
 * Shows scene entries as a paged grid of four columns and keeps each slot's buttons in step with
 * the scene's download state. AdaptiveScreen sets how many slots fit on a page. SetPageOrItems
 * restarts ILoadItems, which fills one slot per frame from SceneInformation entries and shares the
 * list and the active slot with DownSceneController.Init. Which button a slot shows is its state:
 * Item_Click opens a slot showing Delete and queues a download for a slot showing Download.
 * Deleting either resets the slot or removes it; DeleteUpdateItems then shifts later slots left
 * and IDeleteUpdateItems fills the freed last slot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//效果页
public class ScenePage : PageListBase
{

    /// <summary>
    /// Extra vertical space taken from the screen height in AdaptiveScreen, on top of this page's
    /// top and bottom offsets.
    /// </summary>
    public float ParentPadding;

    /// <summary>
    /// Compared with "AllScene" in Delete_Click: in that mode a deleted scene keeps its slot and
    /// shows Download again; any other value removes the slot from the page.
    /// </summary>
    public string Type = string.Empty;
    //根据屏幕大小，显示数量
    public override void AdaptiveScreen()
    {
        GridLayoutGroup GridLayoutGroup = List.GetComponent<GridLayoutGroup>();
        // Usable height is the scaled screen height minus this page's top and bottom offsets and
        // ParentPadding.
        float AvailableHeight = UICanvesScaler.GetScaleHeight() - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y) - ParentPadding;
        // Each row is counted with its trailing spacing, e.g. usable 1090, cell 200, spacing 20
        // gives floor(1090 / 220) = 4 rows with 210 left over.
        int row = Mathf.FloorToInt(AvailableHeight / (GridLayoutGroup.cellSize.y + GridLayoutGroup.spacing.y));

        // The last row needs no trailing spacing, so a leftover taller than one cell still fits a
        // row: in the example 210 > 200 gives 5 rows, which take 5*200 + 4*20 = 1080.
        if (((AvailableHeight - (GridLayoutGroup.cellSize.y + GridLayoutGroup.spacing.y) * row) > GridLayoutGroup.cellSize.y))
        {
            row++;
        }

        // Columns are fixed at four, so this is the slot count per page.
        pageItems = row * 4;

        // Width and height hold whole cells, spacing only between them, plus the grid padding; the
        // list is resized to exactly that.
        float w = 4 * GridLayoutGroup.cellSize.x + 3 * GridLayoutGroup.spacing.x + GridLayoutGroup.padding.left + GridLayoutGroup.padding.right;
        float h = row * GridLayoutGroup.cellSize.y + (row - 1) * GridLayoutGroup.spacing.y + GridLayoutGroup.padding.top + GridLayoutGroup.padding.bottom;
        List.sizeDelta = new Vector2(w, h);

    }

    //初始化单个效果
    public override void ClearItem(GameObject Item)
    {
        Item.SetActive(false);
        // Slot names hold scene ids elsewhere, so a cleared slot gets a neutral name.
        Item.name = "SceneBase";
        Item.transform.Find("SceneNumber").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("SceneText").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("DownLoad").gameObject.SetActive(false);
        Item.transform.Find("Delete").gameObject.SetActive(false);
        Item.transform.Find("Waiting").gameObject.SetActive(false);
        Item.transform.Find("SceneImage").GetComponent<RawImage>().texture = null;
        Item.transform.Find("Area/Text").GetComponent<Text>().text = string.Empty;
    }

    //向上翻页动画
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list 1000 units left over AnimSpeed and only then calls Complete.
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000f, AnimSpeed).OnComplete(() =>
         {
             Complete();
         });
    }

    //向下翻页动画
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Mirror of NextPageAnimation: slides right by 1000 units before Complete.
        List.GetComponent<RectTransform>().DOLocalMoveX(1000f, AnimSpeed).OnComplete(() =>
        {
            Complete();
        });
    }

    //设置单个效果
    public override void SetPageOrItems(ArrayList Items)
    {
        // Both calls use the string form, so StopCoroutine can end an earlier fill still running
        // and two passes never write the same slots.
        StopCoroutine("ILoadItems");
        StartCoroutine("ILoadItems", Items);
    }


    /// <summary>
    /// Slot i is filled from Items[i], so GameObjectItems needs at least Items.Count entries.
    /// </summary>
    IEnumerator ILoadItems(ArrayList Items)
    {
        //设置UI位置
        DownSceneController.Init.SceneList = List;
        //还原更新UI索引
        DownSceneController.Init.DownSceneUI = null;
        // Waits one frame before filling the slots.
        yield return null;
        for (int i = 0; i < Items.Count; i++)
        {
            // The progress panel is hidden first; only the slot whose download is under way shows
            // it again below.
            GameObjectItems[i].transform.Find("DownLoadPanel").gameObject.SetActive(false);
            SceneInformation Info = (SceneInformation)Items[i];
            try
            {

                Texture2D TempImage = GlobalClass.LoadTextureByPath(GlobalClass.GetApp_FilePath() + "/" + Info.Scene_Image);


                // A local scene file means the scene is downloaded, so only Delete shows and a
                // click opens the scene.
                if (File.Exists(GlobalClass.GetApp_FilePath() + "/" + Info.Scene_Path))
                {
                    GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(false);
                    GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(false);
                    GameObjectItems[i].transform.Find("Delete").gameObject.SetActive(true);
                }
                else
                {
                    // Status from the download controller: -2 shows Download, 0 or -1 show
                    // Waiting, and any other value marks this slot as the one with a running
                    // download.
                    int DownState = DownSceneController.Init.ExiteId(Info.Scene_ID);
                    if (DownState == -2)
                    {
                        GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(true);
                        GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(false);
                    }
                    else if (DownState == 0 || DownState == -1)
                    {
                        GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(false);
                        GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(true);
                    }
                    else
                    {
                        // Hands this slot to the controller; it was reset to null above, so a page
                        // without the running download leaves no stale slot behind.
                        DownSceneController.Init.DownSceneUI = GameObjectItems[i].GetComponent<RectTransform>();
                        GameObjectItems[i].transform.Find("DownLoadPanel").gameObject.SetActive(true);
                        GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(false);
                        GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(false);
                    }
                    GameObjectItems[i].transform.Find("Delete").gameObject.SetActive(false);
                }


                // Only the exact string "0" hides the 360 label; any other value, empty included,
                // shows it.
                if (Info.Istour == "0")
                {
                    GameObjectItems[i].transform.Find("360Label").gameObject.SetActive(false);
                }
                else
                {
                    GameObjectItems[i].transform.Find("360Label").gameObject.SetActive(true);
                }

                // The click count shows only when the shared table has an entry for this id.
                if (GlobalClass.SceneClicks.Contains(Info.Scene_ID))
                {
                    GameObjectItems[i].transform.Find("ClickCount/Text").GetComponent<Text>().text = GlobalClass.SceneClicks[Info.Scene_ID].ToString();
                    GameObjectItems[i].transform.Find("ClickCount").gameObject.SetActive(true);
                }
                else
                {
                    GameObjectItems[i].transform.Find("ClickCount").gameObject.SetActive(false);
                }

                GameObjectItems[i].transform.Find("Area").gameObject.SetActive(true);
                GameObjectItems[i].transform.Find("Area/Text").GetComponent<Text>().text = Info.Area + "m²";

                GameObjectItems[i].transform.Find("SceneImage").GetComponent<RawImage>().texture = TempImage;
                // The slot name carries the scene id that Item_Click, LoadScene, Delete_Click and
                // ShowBigImage read back.
                GameObjectItems[i].name = Info.Scene_ID;
                // LoadSceneFile strips this same prefix to recover the scene number, so the two
                // strings must match.
                GameObjectItems[i].transform.Find("SceneNumber").GetComponent<Text>().text = "型号：" + Info.Scene_Number;
                GameObjectItems[i].transform.Find("SceneText").GetComponent<Text>().text = "风格：" + DataHelper.GetSceneStyle(Info.Scene_Number);
                GameObjectItems[i].SetActive(true);
            }
            catch (UnityException e)
            {
                Debug.Log(e.Message);
            }
            // One slot per frame spreads texture loading over several frames.
            yield return null;
        }
        // Runs once after all slots are set, unloading assets nothing references any more, such as
        // replaced thumbnails.
        Resources.UnloadUnusedAssets();
    }



    //点击效果
    public void Item_Click(GameObject Item)
    {
        // A slot showing Waiting or the progress panel has neither button active, so its clicks do
        // nothing.
        if (Item.transform.Find("Delete").gameObject.activeInHierarchy)
        {
            StartCoroutine(LoadScene(Item));
        }
        else if (Item.transform.Find("DownLoad").gameObject.activeInHierarchy)
        {
            LoadSceneFile(Item.gameObject);
        }

    }

    //下载场景文件
    void LoadSceneFile(GameObject obj)
    {
        string Id = obj.name;
        // The id comes from the slot name and the scene number from the label text with its prefix
        // removed.
        string Name = obj.transform.Find("SceneNumber").GetComponent<Text>().text.Replace("型号：", string.Empty);

        obj.transform.Find("DownLoad").gameObject.SetActive(false);
        obj.transform.Find("Delete").gameObject.SetActive(false);
        // Shows Waiting at once; with Download and Delete both hidden, a second click before the
        // queue reacts does nothing.
        obj.transform.Find("Waiting").gameObject.SetActive(true);
        DownSceneController.Init.AddDown(Id, Name);
    }

    //加载场景文件
    IEnumerator LoadScene(GameObject obj)
    {

        // Reads only the first row for this id, so the id must exist in the table.
        DataTable ItemsInformation = DataHelper.SelectSceneBySceneId(obj.name);
        // The local path is escaped and given the file scheme so WWW can read it.
        string path = "file://" + GlobalClass.EscapeURL(GlobalClass.GetApp_FilePath() + "/" + ItemsInformation.Rows[0]["scene_path"].ToString());
        string Name = ItemsInformation.Rows[0]["scene_number"].ToString();
        //开启加载圈
        UguiWaitingBox.Show("加载场景...");
        yield return null;
        using (WWW LoadFile = new WWW(path))
        {
            yield return LoadFile;
            if (string.IsNullOrEmpty(LoadFile.error))
            {
                // The file bytes become a MySceneFile whose Version must equal the table's
                // scene_version before anything loads.
                MySceneFile msf = PressData.ByteToStruct<MySceneFile>(LoadFile.bytes);
                if (msf.Version == ItemsInformation.Rows[0]["scene_version"].ToString())
                {
                    PSBLoadProduct.ParentName = Name;
                    //添加点击量
                    SendMessageToServer.SendSceneMessage(ItemsInformation.Rows[0]["id"].ToString());

                    // The asset bundle comes from the bytes inside the scene file, not from a
                    // separate file.
                    PeiZhuanController.SceneTemp = AssetBundle.LoadFromMemory(msf.AbByte);

                    //设置场景名
                    GlobalClass.ProOpenSceneName = string.Empty;
                    // Records the current active scene before the additive load, which is named
                    // after scene_number; the waiting box stays open on this path.
                    GlobalClass.HideSceneName = SceneManager.GetActiveScene().name;
                    GlobalClass.OpenSceneName = Name;
                    //跳转到效果场景
                    yield return SceneManager.LoadSceneAsync(Name, LoadSceneMode.Additive);
                }
                else
                {
                    // Version differs: after Ok the old file is deleted and the scene requeued,
                    // which turns the slot to Waiting; Cancel leaves everything as it was.
                    UguiWaitingBox.Close();
                    UguiMessageBox.Show("提示", "该文件已经更新，是否需要更新？", UguiMessageButtonStyle.OkAndCanel, Ubtn =>
                     {
                         if (Ubtn == UguiMessageButton.Ok)
                         {
                             File.Delete(GlobalClass.GetApp_FilePath() + "/" + ItemsInformation.Rows[0]["scene_path"].ToString());
                             LoadSceneFile(obj);
                         }
                     });
                }
            }
            else
            {
                //关闭加载圈
                UguiWaitingBox.Close();
                // A read error closes the waiting box and shows the WWW error text.
                UguiMessageBox.Show("提示", "LoadSceneError:" + LoadFile.error);

            }
        }
    }

    //删除效果
    public void Delete_Click(GameObject Item)
    {

        // Work happens in the callback after the user answers; nothing changes before that.
        UguiMessageBox.Show("提示", "您确定要删除该场景文件吗", UguiMessageButtonStyle.OkAndCanel, MessageButton =>
         {
             if (MessageButton == UguiMessageButton.Ok)
             {
                 string Id = Item.name;
                 // The slot's position in Items gives the SceneInformation whose path is deleted.
                 int index = GetIndexInItems(Item);
                 try
                 {
                     SceneInformation TempScene = (SceneInformation)Items[index];
                     File.Delete(GlobalClass.GetApp_FilePath() + "/" + TempScene.Scene_Path);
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
                     // Any failure here, from the lookup, the cast or the file delete, shows the
                     // same message.
                     UguiMessageBox.Show("提示", "删除失败");
                 }
             }
         });
        // Sent right away, not after the answer, so the slot drops its hover state while the
        // dialog is open.
        ExecuteEvents.Execute(Item, new PointerEventData(EventSystem.current), ExecuteEvents.pointerExitHandler);
    }

    //删首个
    public override void DeleteFirstItem(GameObject Item)
    {
        // Deleting the first slot only clears it, with no shifting.
        ClearItem(Item);
    }

    //向文件夹的位置更新元素
    public override void DeleteUpdateItems(int index, int ItemsIndex)
    {
        // Walks from the freed slot to the page end, ItemsIndex moving with i. E.g. 8 slots, index
        // 5, ItemsIndex 13: with 20 entries slots 5 and 6 copy from 6 and 7 and slot 7 loads
        // Items[15]; with 15 entries slot 7 is cleared.
        for (int i = index; i < pageItems; i++)
        {
            if (ItemsIndex < Items.Count)
            {
                if (i < pageItems - 1)
                {
                    GameObjectItems[i].name = GameObjectItems[i + 1].name;
                    // Copied slots always get the downloaded button state, whatever the source
                    // slot showed.
                    GameObjectItems[i].transform.Find("DownLoad").gameObject.SetActive(false);
                    GameObjectItems[i].transform.Find("Delete").gameObject.SetActive(true);
                    GameObjectItems[i].transform.Find("Waiting").gameObject.SetActive(false);
                    GameObjectItems[i].transform.Find("360Label").gameObject.SetActive(GameObjectItems[i + 1].transform.Find("360Label").gameObject.activeSelf);
                    GameObjectItems[i].transform.Find("Area").gameObject.SetActive(GameObjectItems[i + 1].transform.Find("Area").gameObject.activeSelf);
                    GameObjectItems[i].transform.Find("Area/Text").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("Area/Text").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("ClickCount/Text").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("ClickCount/Text").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("ClickCount").gameObject.SetActive(GameObjectItems[i+1].transform.Find("ClickCount").gameObject.activeSelf);
                    GameObjectItems[i].transform.Find("SceneNumber").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("SceneNumber").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("SceneText").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("SceneText").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("SceneImage").GetComponent<RawImage>().texture = GameObjectItems[i + 1].transform.Find("SceneImage").GetComponent<RawImage>().texture;
                }
                else
                {
                    // The last slot has no neighbour to copy, so it is filled from
                    // Items[ItemsIndex].
                    StartCoroutine(IDeleteUpdateItems(ItemsIndex));
                }
            }
            else
            {
                // No entry left for this slot: clear it and stop, leaving later slots untouched.
                ClearItem(GameObjectItems[i]);
                break;
            }
            ItemsIndex++;
        }
    }
    //向文件夹的位置更新元素
    IEnumerator IDeleteUpdateItems(int ItemIndex)
    {
        SceneInformation TempScene = (SceneInformation)Items[ItemIndex];
        // Fills the last page slot from Items[ItemIndex] the same way ILoadItems does, always in
        // the downloaded state.
        GameObjectItems[pageItems - 1].name = TempScene.Scene_ID;
        if (TempScene.Istour == "0")
        {
            GameObjectItems[pageItems - 1].transform.Find("360Label").gameObject.SetActive(false);
        }
        else
        {
            GameObjectItems[pageItems - 1].transform.Find("360Label").gameObject.SetActive(true);
        }

        GameObjectItems[pageItems - 1].transform.Find("SceneNumber").GetComponent<Text>().text = "型号：" + TempScene.Scene_Number;
        GameObjectItems[pageItems - 1].transform.Find("SceneText").GetComponent<Text>().text = "风格：" + DataHelper.GetSceneStyle(TempScene.Scene_Number);

        GameObjectItems[pageItems - 1].transform.Find("Area").gameObject.SetActive(true);
        GameObjectItems[pageItems - 1].transform.Find("Area/Text").GetComponent<Text>().text = TempScene.Area + "m²";

        GameObjectItems[pageItems - 1].transform.Find("DownLoad").gameObject.SetActive(false);
        GameObjectItems[pageItems - 1].transform.Find("Waiting").gameObject.SetActive(false);
        GameObjectItems[pageItems - 1].transform.Find("Delete").gameObject.SetActive(true);

        if (GlobalClass.SceneClicks.Contains(TempScene.Scene_ID))
        {
            GameObjectItems[pageItems - 1].transform.Find("ClickCount/Text").GetComponent<Text>().text = GlobalClass.SceneClicks[TempScene.Scene_ID].ToString();
            GameObjectItems[pageItems - 1].transform.Find("ClickCount").gameObject.SetActive(true);
        }
        else
        {
            GameObjectItems[pageItems - 1].transform.Find("ClickCount").gameObject.SetActive(false);
        }

        GameObjectItems[pageItems - 1].SetActive(true);

        // The slot shows its text one frame before the thumbnail arrives.
        yield return null;

        WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetApp_FilePath() + "/" + TempScene.Scene_Image));
        yield return LoadTexture;
        // On a load error the slot keeps whatever texture it already had.
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            GameObjectItems[pageItems - 1].transform.Find("SceneImage").GetComponent<RawImage>().texture = LoadTexture.texture;
        }
        LoadTexture.Dispose();

    }
    //显示大效果图
    public void ShowBigImage(GameObject Item)
    {
        string ObjName = Item.name;
        // Big images are cached in the temp folder as the scene id plus ".jpg".
        string ImagePath = GlobalClass.GetApp_Temp() + "/" + ObjName + ".jpg";
        if (File.Exists(ImagePath))
        {
            // A cached file is shown directly with no network request.
            uguiShowProduct.Show("file://" + GlobalClass.EscapeURL(ImagePath), Item.transform.Find("SceneNumber").GetComponent<Text>().text);
        }
        else
        {
            StartCoroutine(LoadBigImage(ObjName, ImagePath, Item.transform.Find("SceneNumber").GetComponent<Text>().text));
        }
    }



    //获取大效果图
    IEnumerator LoadBigImage(string Id, string ImagePath, string TitleText)
    {
        UguiWaitingBox.Show("获取数据...");

        WWWForm message = new WWWForm();
        // Asks the network API for the image by action name and scene id.
        message.AddField("a", "showsceneimage");
        message.AddField("sceneid", Id);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        // The waiting box closes before the result is checked, so each branch below only shows a
        // message or the image.
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // A body of exactly "null" means the server has no image for this id.
            if (NetworkObject.text == "null")
            {
                UguiMessageBox.Show("提示", "没有找到文件");
            }
            else
            {
                try
                {
                    // The response is cached before it is shown, so the next call takes the cached
                    // branch.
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
        // Disposed on every path once the result is handled.
        NetworkObject.Dispose();
    }
}
