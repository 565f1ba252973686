/*
 * Lists the user's saved plans one page at a time in the fixed item objects that the list base
 * class provides. Each item shows a plan's name, scene number and time, and its screenshot loads
 * from the plan folder afterwards. The item's object name is set to the plan name, and deleting or
 * opening uses the item to find its plan in Items. Deleting removes the plan's folder and its
 * record, then moves the following items up. Opening loads the plan's scene file into a static
 * asset bundle, sets static flags on PlanController, and loads the scene additively on top of the
 * current one.
 */
using System.Collections;
using System.Data;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//方案页：个人中心里用户保存的方案列表
public class PlanPage : PageListBase
{
    //清空单个方案
    public override void ClearItem(GameObject Item)
    {
        // Resets the name to the template name, blanks the texts and drops the screenshot
        // reference, so a reused item shows nothing from its last plan.
        Item.SetActive(false);
        Item.name = "PlanBase";
        Item.transform.Find("PlanName").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("SceneNumber").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("PlanTime").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("PlanImage").GetComponent<RawImage>().texture = null;
    }

    //向上翻页动画
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // The transform parameter is not used; the whole List slides 1000 units, and Complete runs
        // only after the tween has finished.
        List.transform.DOLocalMoveX(-1000f, AnimSpeed).OnComplete(() =>
        {
            Complete();
        });
    }

    //向下翻页动画
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.transform.DOLocalMoveX(1000f, AnimSpeed).OnComplete(() =>
        {
            Complete();
        });
    }

    //设置一页方案
    public override void SetPageOrItems(ArrayList Items)
    {
        // 先停掉上一页还在加载的协程，免得它写进这一页的项
        StopCoroutine("ILoadItems");
        // Started by name because StopCoroutine with a string stops only coroutines that were
        // started with the string overload.
        StartCoroutine("ILoadItems", Items);
    }

    IEnumerator ILoadItems(ArrayList Items)
    {
        // Items[i] fills GameObjectItems[i], so a page can hold no more entries than there are
        // item objects. Each item's screenshot finishes loading before the next item is filled.
        for (int i = 0; i < Items.Count; i++)
        {
            yield return SetPlan(GameObjectItems[i], (PlanData)Items[i]);
        }
        // Runs once every screenshot on the page is loaded, so textures that cleared items no
        // longer use can be freed.
        Resources.UnloadUnusedAssets();
    }

    //设置单个方案：名称、场景型号、保存时间，截图（方案文件夹里的SceneImage.jpg）随后载入
    IEnumerator SetPlan(GameObject Item, PlanData Plan)
    {
        // 项的名字就是方案名，打开和删除都从这里读回方案
        Item.name = Plan.Plan_Name;
        Item.transform.Find("PlanName").GetComponent<Text>().text = Plan.Plan_Name;
        Item.transform.Find("SceneNumber").GetComponent<Text>().text = "型号：" + Plan.Scene_Number;
        Item.transform.Find("PlanTime").GetComponent<Text>().text = Plan.Plan_Time;
        Item.SetActive(true);
        WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(Plan.Plan_Path + "/SceneImage.jpg"));
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            Item.transform.Find("PlanImage").GetComponent<RawImage>().texture = LoadTexture.texture;
        }
    }

    //删首个
    public override void DeleteFirstItem(GameObject Item)
    {
        ClearItem(Item);
    }

    //删除后把后面的方案依次前移，最后一项从Items补上
    public override void DeleteUpdateItems(int index, int ItemsIndex)
    {
        // ItemsIndex moves forward with i and is checked for every slot. For example, with
        // pageItems 6, index 2, ItemsIndex 8 and 10 plans, slots 2 and 3 copy from slots 3 and 4.
        // At slot 4, ItemsIndex reaches 10, so slot 4 is cleared and the loop stops.
        for (int i = index; i < pageItems; i++)
        {
            if (ItemsIndex < Items.Count)
            {
                if (i < pageItems - 1)
                {
                    // The name is copied along with the texts and texture because the name
                    // identifies the plan for later clicks. The screenshot is reused, not
                    // reloaded.
                    GameObjectItems[i].name = GameObjectItems[i + 1].name;
                    GameObjectItems[i].transform.Find("PlanName").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("PlanName").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("SceneNumber").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("SceneNumber").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("PlanTime").GetComponent<Text>().text = GameObjectItems[i + 1].transform.Find("PlanTime").GetComponent<Text>().text;
                    GameObjectItems[i].transform.Find("PlanImage").GetComponent<RawImage>().texture = GameObjectItems[i + 1].transform.Find("PlanImage").GetComponent<RawImage>().texture;
                }
                else
                {
                    // Only the last slot shows a plan that was not on screen before, so it loads
                    // from the plan data. This coroutine is not awaited.
                    StartCoroutine(SetPlan(GameObjectItems[i], (PlanData)Items[ItemsIndex]));
                }
            }
            else
            {
                ClearItem(GameObjectItems[i]);
                break;
            }
            ItemsIndex++;
        }
    }

    //删除方案：方案文件夹和userplan记录
    public void Delete_Click(GameObject Item)
    {
        UguiMessageBox.Show("提示", "您确定要删除该方案吗", UguiMessageButtonStyle.OkAndCanel, MessageButton =>
        {
            if (MessageButton == UguiMessageButton.Ok)
            {
                // Runs inside the dialog callback, so the item's index is looked up after the user
                // confirms.
                PlanData plan = (PlanData)Items[GetIndexInItems(Item)];
                try
                {
                    // The folder is removed before the record. An exception from either step lands
                    // in the catch, and the item stays in the list.
                    if (Directory.Exists(plan.Plan_Path))
                    {
                        Directory.Delete(plan.Plan_Path, true);
                    }
                    if (UserDataHelper.DeletePlan(plan.Plan_Name))
                    {
                        DeleteItem(Item);
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "删除失败");
                    }
                }
                catch
                {
                    UguiMessageBox.Show("提示", "删除失败");
                }
            }
        });
    }

    //打开方案：加载方案的场景，场景里的PlanController按方案名还原方案
    public void Open_Click(GameObject Item)
    {
        StartCoroutine(LoadPlanScene((PlanData)Items[GetIndexInItems(Item)]));
    }

    IEnumerator LoadPlanScene(PlanData Plan)
    {
        // Expects the scene number to match at least one row, because Rows[0] is read directly.
        DataTable SceneInformation = DataHelper.SelectSceneBySceneNumber(Plan.Scene_Number);
        string path = "file://" + GlobalClass.EscapeURL(GlobalClass.GetApp_FilePath() + "/" + SceneInformation.Rows[0]["scene_path"].ToString());
        UguiWaitingBox.Show("加载场景...");
        // Waits one frame so the waiting box can show before the file is read.
        yield return null;
        using (WWW LoadFile = new WWW(path))
        {
            yield return LoadFile;
            if (string.IsNullOrEmpty(LoadFile.error))
            {
                // The scene file holds a MySceneFile whose AbByte is an asset bundle. The bundle
                // is kept in a static field for the loaded scene.
                MySceneFile msf = PressData.ByteToStruct<MySceneFile>(LoadFile.bytes);
                PeiZhuanController.SceneTemp = AssetBundle.LoadFromMemory(msf.AbByte);
                // These statics have to be set before LoadSceneAsync so the new scene's
                // PlanController finds the plan name when it starts.
                PlanController.IsLoadPlan = true;
                PlanController.LoadPlanName = Plan.Plan_Name;
                GlobalClass.ProOpenSceneName = string.Empty;
                GlobalClass.HideSceneName = SceneManager.GetActiveScene().name;
                GlobalClass.OpenSceneName = Plan.Scene_Number;
                // Additive loading keeps the current scene, whose name was stored in HideSceneName
                // just above.
                yield return SceneManager.LoadSceneAsync(Plan.Scene_Number, LoadSceneMode.Additive);
            }
            else
            {
                // The waiting box is closed only here, on failure. On success it stays open after
                // the scene has loaded.
                UguiWaitingBox.Close();
                UguiMessageBox.Show("提示", "LoadSceneError:" + LoadFile.error);
            }
        }
    }
}
