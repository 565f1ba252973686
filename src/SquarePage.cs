/*
 * Fills and refreshes square slots of a PageListBase page with ModeItem entries. ClearItem resets
 * a slot, the two animation methods tween List sideways and then run the callback, and
 * SetPageOrItems starts ILoadItems to show each entry of a page in GameObjectItems. After an entry
 * is removed, DeleteUpdateItems shifts the later slots up by one and loads the last slot from
 * Items. Add_Click and Delete_Click save the change through UserDataHelper and, on success, pass
 * the slot to DeleteItem.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class SquarePage: PageListBase {

    /// <summary>
    /// Filled slots show AddBtn when true and DeleteBtn when false.
    /// </summary>
    public bool IsAll = true;

    public override void ClearItem(GameObject Item)
    {
        Item.SetActive(false);
        Item.name = "object";
        Item.transform.Find("AddBtn").gameObject.SetActive(false);
        Item.transform.Find("DeleteBtn").gameObject.SetActive(false);
        Item.transform.Find("Image").GetComponent<RawImage>().texture = null;
    }

    public override void NextPageAnimation(Transform transform,ChangePageAmimationOnCompleteEvent Complete)
    {
        // Tweens List 820 units left over AnimSpeed and calls Complete when the tween ends.
        List.transform.DOLocalMoveX(-820, AnimSpeed).OnComplete(delegate() {
            Complete();
        });
    }

    public override void ProPageAnimation(Transform transform,ChangePageAmimationOnCompleteEvent Complete)
    {
        List.transform.DOLocalMoveX(820, AnimSpeed).OnComplete(delegate () {
            Complete();
        });
    }
    public override void SetPageOrItems(ArrayList Items)
    {
        // Stops, by name, a loader still running for an earlier page.
        StopCoroutine("ILoadItems");
        StartCoroutine("ILoadItems", Items);
    }
    IEnumerator ILoadItems(ArrayList Items)
    {
        WWW LoadTexture = null;
        int i = 0;
        while (i < Items.Count)
        {
            ModeItem mode = (ModeItem)Items[i];
            // The slot is named, given its button and shown before its image arrives, so a failed
            // load leaves a visible slot without a picture.
            GameObjectItems[i].name = mode.Mode_Name;
            if (IsAll)
            {
                GameObjectItems[i].transform.Find("AddBtn").gameObject.SetActive(true);
            }
            else
            {
                GameObjectItems[i].transform.Find("DeleteBtn").gameObject.SetActive(true);
            }
            GameObjectItems[i].SetActive(true);
            // Images are requested one at a time from the escaped local file path.
            LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(mode.Mode_Ipath));
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                GameObjectItems[i].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
            }
            i++;
        }
        LoadTexture = null;
        Resources.UnloadUnusedAssets();
    }

    public void Add_Click(GameObject Item)
    {
        // The limit of 50 is checked against the saved count for the Mode_Type of Items[0].
        if (UserDataHelper.GetModeSumByType(((ModeItem)Items[0]).Mode_Type) < 50)
        {
            int index = GetIndexInItems(Item);
            ModeItem mode = (ModeItem)Items[index];
            // Only a successful insert removes the slot through DeleteItem; otherwise a retry
            // message is shown.
            if (UserDataHelper.InsertMode(mode.Mode_Name, mode.Mode_Type))
            {
                DeleteItem(Item);
            }
            else
            {
                UguiMessageBox.Show("提示", "添加失败，请重试");
            }
            Resources.UnloadUnusedAssets();
        }
        else
        {
            UguiMessageBox.Show("提示", "每个类型最多可以添加50个模型，请删除不需要的再添加");
        }
    }
    public void Delete_Click(GameObject Item)
    {
        // Nothing changes unless the dialog returns Ok; then the entry is deleted by name and, on
        // success, its slot goes to DeleteItem.
        UguiMessageBox.Show("提示", "您确定要删除该模型吗", UguiMessageButtonStyle.OkAndCanel, (isok) =>
        {
            if (isok == UguiMessageButton.Ok)
            {
                int index = GetIndexInItems(Item);
                if (UserDataHelper.DeleteModeByName(((ModeItem)Items[index]).Mode_Name))
                {
                    DeleteItem(Item);
                }
                else
                {
                    UguiMessageBox.Show("提示", "删除失败，请重试");
                }
            }
        });
    }

    public override void DeleteFirstItem(GameObject Item) 
    {
        ClearItem(Item);
    }
    public override void DeleteUpdateItems(int index,int ItemsIndex) 
    {
        // Example with pageItems 12, index 3, ItemsIndex 15: slots 3 to 10 copy image and name
        // from the next slot while ItemsIndex runs 15 to 22, and slot 11 loads Items[23]. If Items
        // has only 20 entries, slot 8 is reached at ItemsIndex 20, cleared, and the loop stops.
        for (int i = index; i < pageItems; i++)
        {
            if (ItemsIndex < Items.Count)
            {
                if (i < pageItems - 1)
                {
                    GameObjectItems[i].transform.Find("Image").GetComponent<RawImage>().texture = GameObjectItems[i + 1].transform.Find("Image").GetComponent<RawImage>().texture;
                    GameObjectItems[i].name = GameObjectItems[i + 1].name;
                    if (IsAll)
                    {
                        GameObjectItems[i].transform.Find("AddBtn").gameObject.SetActive(true);
                    }
                    else
                    {
                        GameObjectItems[i].transform.Find("DeleteBtn").gameObject.SetActive(true);
                    }
                    GameObjectItems[i].SetActive(true);
                }
                else
                {
                    // The last slot has no neighbour to copy from, so it is filled from
                    // Items[ItemsIndex] by a coroutine.
                    StartCoroutine(IDeleteUpdateItems(ItemsIndex));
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

    IEnumerator IDeleteUpdateItems(int ItemIndex)
    {
        // Name, button and visibility are set at once; the image follows after the file load, and
        // a failed load leaves the slot without one.
        ModeItem mode = (ModeItem)Items[ItemIndex];
        GameObjectItems[pageItems - 1].name = mode.Mode_Name;
        if (IsAll)
        {
            GameObjectItems[pageItems - 1].transform.Find("AddBtn").gameObject.SetActive(true);
        }
        else
        {
            GameObjectItems[pageItems - 1].transform.Find("DeleteBtn").gameObject.SetActive(true);
        }
        GameObjectItems[pageItems - 1].SetActive(true);
        WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(mode.Mode_Ipath));
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            GameObjectItems[pageItems - 1].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
        }
    }
}
