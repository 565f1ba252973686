/*
 * Shows an ArrayList of ModeItem entries as pages of pre-built slot objects, one page at a time,
 * and lets the user add or delete the entry in a slot. SetItems stores the list, works out the
 * page total and calls CreatModes for page 1. CreatModes sets the labels and buttons, clears every
 * slot and starts the SetMode coroutine, which loads each entry's image from disk into the
 * matching slot. Swipes and NextPage/ProPage slide RList off screen, build the new page and snap
 * RList back. Add_Click and Delete_Click change the saved data through UserDataHelper, drop the
 * entry from Items and rebuild a page.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;
public class RectangleList : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Parent whose first pageCount children are the reusable slots; it is also the object slid
    /// during page changes.
    /// </summary>
    public RectTransform RList;
    public Text PageSumText;
    public Text PageIndexText;
    /// <summary>
    /// Full entry list; the slots show only the slice for pageIndex. SetItems stores the caller's
    /// list reference, so the removals in Add_Click and Delete_Click act on that same ArrayList.
    /// </summary>
    private ArrayList Items = new ArrayList();
    /// <summary>
    /// Slots per page; Awake reads it to size ObjcetList, so it must be set before Awake runs.
    /// </summary>
    public int pageCount = 6;
    /// <summary>
    /// Page total, rounded up; 0 when Items is empty.
    /// </summary>
    private int pageSum = 0; 
    private int pageIndex = 1;
    /// <summary>
    /// Swipe gate: false from SetItems or a page change until SetMode has finished the whole page,
    /// so drags during loading or sliding are ignored.
    /// </summary>
    private bool IsNextOrPro = false;
    /// <summary>
    /// Screen x of the pointer at drag start and at drag end.
    /// </summary>
    private float oldx;
    private float newx;
    /// <summary>
    /// When true each filled slot shows its AddBtn, otherwise its DeleteBtn.
    /// </summary>
    public bool IsAll = true;
    public Button NextBtn;
    public Button ProBtn;

    private GameObject[] ObjcetList;
    void Awake()
    {
        // Takes the first pageCount children of RList in order, so RList needs at least that many
        // children; slot i shows the i-th entry of the current page.
        ObjcetList = new GameObject[pageCount];
        for (int i=0;i<pageCount;i++)
        {
            ObjcetList[i] = RList.GetChild(i).gameObject;
        }
        ClearList();
    }
    public void SetItems(ArrayList list)
    {
        // Stops loading still running for an earlier list so it cannot write old images into the
        // slots.
        IsNextOrPro = false;
        StopAllCoroutines();
        Items = list;
        // Rounds up: 13 entries with pageCount 6 give 13 / 6 = 2, remainder 1, so 3 pages.
        pageSum = list.Count / pageCount;
        if (list.Count % pageCount > 0)
        {
            pageSum += 1;
        }
        CreatModes(1);
    }
    void CreatModes(int Index)
    {
        PageSumText.text = string.Format("共{0}页", pageSum);
        PageIndexText.text = Index.ToString();
        pageIndex = Index;
        // With no pages both buttons are off; otherwise Next is off on the last page and Pro on
        // the first, so a one-page list has both off.
        if (pageSum == 0)
        {
            NextBtn.GetComponent<Button>().interactable = false;
            ProBtn.GetComponent<Button>().interactable = false;
        }
        else
        {
            NextBtn.GetComponent<Button>().interactable = true;
            ProBtn.GetComponent<Button>().interactable = true;
            if(pageIndex==pageSum)
            {
                NextBtn.GetComponent<Button>().interactable = false;
            }
            if (pageIndex == 1)
            {
                ProBtn.GetComponent<Button>().interactable = false;
            }
        }
        // Slots are hidden before the new slice is picked, so a shorter last page shows no
        // leftovers.
        ClearList();
        ArrayList pagelist = new ArrayList();
        // Takes the entries from (Index-1)*pageCount up to Index*pageCount-1 that exist: with 13
        // entries, page 3 covers 12 to 17 but only entry 12 is present.
        for (int i = (Index - 1) * pageCount; i < Index * pageCount; i++)
        {
            if (i < Items.Count)
            {
                pagelist.Add(Items[i]);
            }
            else
            {
                break;
            }
        }
        // Stopping by name ends a SetMode that was started by name, so only the newest page's
        // loader fills the slots.
        StopCoroutine("SetMode");
        StartCoroutine("SetMode", pagelist);
    }
    IEnumerator SetMode(ArrayList pagelist)
    {
        yield return 0;
        WWW LoadTexture = null;
        int i = 0;
        while(i < pagelist.Count)
        {
            ModeItem mode = (ModeItem)pagelist[i];
            LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(mode.Mode_Ipath));
            yield return LoadTexture;
            // A failed load leaves that slot hidden, with no name or button set.
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                ObjcetList[i].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
                // Add_Click and Delete_Click later match this slot name against Mode_Name to find
                // the entry.
                ObjcetList[i].name = mode.Mode_Name;
                if(IsAll)
                {
                    ObjcetList[i].transform.Find("AddBtn").gameObject.SetActive(true);
                }
                else
                {
                    ObjcetList[i].transform.Find("DeleteBtn").gameObject.SetActive(true);
                }
                ObjcetList[i].SetActive(true);
            }
            i++;
        }
        LoadTexture = null;
        // Swipes are accepted again only after the whole page has been processed.
        IsNextOrPro = true;
        Resources.UnloadUnusedAssets();
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        oldx = eventData.position.x;
    }

    public void OnDrag(PointerEventData eventData)
    {

    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsNextOrPro)
        {
            newx = eventData.position.x;
            // Positive when the pointer moved left. Example: start 500, end 450 gives 50, above
            // the 20 threshold, so NextPage runs; moving right by more than 20 calls ProPage;
            // smaller moves do nothing.
            float dragx = oldx - newx;
            if (dragx < -20f)
            {
                ProPage();
            }
            else if (dragx > 20f)
            {
                NextPage();
            }
        }
    }
    public void NextPage()
    {
        if (pageIndex + 1 <= pageSum)
        {
            // Locks swipes and both buttons during the slide; CreatModes sets the buttons for the
            // new page and SetMode re-enables swipes.
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Slides the list 900 units left in 0.3 s with snapping; on completion the next page
            // is built and the list jumps back to x 0 in zero time.
            RList.transform.DOLocalMoveX(-900, 0.3f, true).OnComplete(delegate () {
                CreatModes(pageIndex + 1);
                RList.transform.DOLocalMoveX(0, 0, true);
            });
        }
    }
    public void ProPage()
    {
        if(pageIndex-1>=1)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Mirror of NextPage: slides right by 900, then builds the previous page and jumps
            // back.
            RList.transform.DOLocalMoveX(900, 0.3f, true).OnComplete(delegate () {
                CreatModes(pageIndex - 1);
                RList.transform.DOLocalMoveX(0, 0, true);
            });
        }
    }

    public void Add_Click(Button Btn)
    {
        // The limit of 50 is checked against the saved count for the Mode_Type of the first entry
        // in Items.
        if (UserDataHelper.GetModeSumByType(((ModeItem)Items[0]).Mode_Type) < 50)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ModeItem mode = (ModeItem)Items[i];
                // The button's parent is the slot, whose name SetMode set to the entry's
                // Mode_Name.
                if (mode.Mode_Name == Btn.transform.parent.name)
                {
                    // If saving fails, a retry message is shown and Items is left unchanged.
                    if (!UserDataHelper.InsertMode(mode.Mode_Name, mode.Mode_Type))
                    {
                        UguiMessageBox.Show("提示", "添加失败，请重试");
                        break;
                    }
                    Items.RemoveAt(i);
                    pageSum = Items.Count / pageCount;
                    if (Items.Count % pageCount > 0)
                    {
                        pageSum += 1;
                    }
                    // Picks the page to rebuild: with more than one page's worth left, it stays if
                    // the current page still starts inside the list, else it steps back one.
                    // Example, pageCount 6, page 3 of 13 entries: after removal 12 / 6 = 2.0, not
                    // above 2, so page 2 is shown. With 6 or fewer left it shows page 1.
                    if ((float)Items.Count / (float)pageCount > 1f)
                    {
                        if ((float)Items.Count / (float)pageCount > (pageIndex - 1))
                        {
                            CreatModes(pageIndex);
                        }
                        else
                        {
                            CreatModes(pageIndex - 1);
                        }
                    }
                    else
                    {
                        CreatModes(1);
                    }
                    break;
                }
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "每个类型最多可以添加50个模型，请删除不需要的再添加");
        }
    }
    public void Delete_Click(Button Btn)
    {
         // The callback runs after the dialog closes, and only an Ok answer deletes.
         UguiMessageBox.Show("提示", "您确定要删除该模型吗", UguiMessageButtonStyle.OkAndCanel, (isok) => {

                if (isok == UguiMessageButton.Ok)
                {
                    for (int i = 0; i < Items.Count; i++)
                    {
                        ModeItem mode = (ModeItem)Items[i];
                        if (mode.Mode_Name == Btn.transform.parent.name)
                        {
                            // On success the entry leaves Items and the page is chosen as in
                            // Add_Click; on failure a message is shown and Items is unchanged.
                            if (UserDataHelper.DeleteModeByName(mode.Mode_Name))
                            {
                                Items.RemoveAt(i);
                                pageSum = Items.Count / pageCount;
                                if (Items.Count % pageCount > 0)
                                {
                                    pageSum += 1;
                                }
                                if ((float)Items.Count / (float)pageCount > 1f)
                                {
                                    if ((float)Items.Count / (float)pageCount > (pageIndex - 1))
                                    {
                                        CreatModes(pageIndex);
                                    }
                                    else
                                    {
                                        CreatModes(pageIndex - 1);
                                    }
                                }
                                else
                                {
                                    CreatModes(1);
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "删除模型失败，请重试");
                            }
                            break;
                        }
                    }
                }

            });

    }
    void ClearList()
    {
        // Resets every slot: hidden, renamed "object" so no old name matches an entry, both
        // buttons hidden and the image removed.
        for (int i = 0; i < ObjcetList.Length; i++)
        {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.Find("AddBtn").gameObject.SetActive(false);
            ObjcetList[i].transform.Find("DeleteBtn").gameObject.SetActive(false);
            ObjcetList[i].transform.Find("Image").GetComponent<RawImage>().texture = null;
        }
        // Lets textures no longer held by any slot be freed.
        Resources.UnloadUnusedAssets();
    }
}
