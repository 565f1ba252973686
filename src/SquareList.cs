/*
 * Pages an ArrayList of ModeItem entries across twelve reusable slots by default and lets the user
 * add or delete a shown entry. SetItems computes the page total and opens page 1 through
 * CreatModes, which resets the slots and starts SetMode to load each entry's image from disk into
 * its slot in turn. A horizontal swipe or the Next/Pro buttons slide SList away, build the
 * neighbouring page and move SList back. Add_Click and Delete_Click update saved data through
 * UserDataHelper, then remove the entry from Items and rebuild a page that still exists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SquareList : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Holds the slots as its first pageCount children and is the object moved during a page
    /// change.
    /// </summary>
    public RectTransform SList;
    public Text PageSumText;
    public Text PageIndexText;
    /// <summary>
    /// Entries for every page; SetItems keeps the caller's ArrayList reference, so removals here
    /// change that list.
    /// </summary>
    private ArrayList Items = new ArrayList();
    /// <summary>
    /// Slot count per page; Awake uses it to fill ObjcetList, so it must be set beforehand.
    /// </summary>
    public int pageCount = 12;
    private int pageSum = 0;
    private int pageIndex = 1;
    /// <summary>
    /// Blocks swipes from SetItems or a page change until SetMode has gone through the whole page.
    /// </summary>
    private bool IsNextOrPro = false;
    private float oldx;
    private float newx;
    /// <summary>
    /// Chooses which button a filled slot shows: AddBtn when true, DeleteBtn when false.
    /// </summary>
    public bool IsAll = true;
    public Button NextBtn;
    public Button ProBtn;

    private GameObject[] ObjcetList;
    void Awake()
    {
        // Slot i holds the i-th entry of the current page; SList needs at least pageCount
        // children.
        ObjcetList = new GameObject[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            ObjcetList[i] = SList.GetChild(i).gameObject;
        }
        ClearList();
    }
    public void SetItems(ArrayList list)
    {
        IsNextOrPro = false;
        // Ends loaders from a previous list so their images do not land in the new page.
        StopAllCoroutines();
        Items = list;
        // Rounded-up division: 25 entries at 12 per page give 2 remainder 1, so 3 pages; an empty
        // list gives 0.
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
        // No pages disables both buttons; otherwise Next is disabled on the last page and Pro on
        // the first.
        if (pageSum == 0)
        {
            NextBtn.GetComponent<Button>().interactable = false;
            ProBtn.GetComponent<Button>().interactable = false;
        }
        else
        {
            NextBtn.GetComponent<Button>().interactable = true;
            ProBtn.GetComponent<Button>().interactable = true;
            if (pageIndex == pageSum)
            {
                NextBtn.GetComponent<Button>().interactable = false;
            }
            if (pageIndex == 1)
            {
                ProBtn.GetComponent<Button>().interactable = false;
            }
        }
        // Clearing first means a short last page leaves its unused slots hidden.
        ClearList();
        ArrayList pagelist = new ArrayList();
        // Page 3 of 25 entries spans 24 to 35, but the loop stops after entry 24, the only one
        // present.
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
        // Stopping by name halts the previous page's loader, which was also started by name.
        StopCoroutine("SetMode");
        StartCoroutine("SetMode", pagelist);
    }
    IEnumerator SetMode(ArrayList pagelist)
    {
        yield return 0;
        WWW LoadTexture = null;
        int i = 0;
        while (i < pagelist.Count)
        {
            ModeItem mode = (ModeItem)pagelist[i];
            // One file at a time: each image is requested from its escaped local path and awaited
            // before the next.
            LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(mode.Mode_Ipath));
            yield return LoadTexture;
            // If the load fails, the slot stays hidden and gets no name or button.
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                //直接把图片塞进去显示
                ObjcetList[i].transform.Find("Image").GetComponent<RawImage>().texture = LoadTexture.texture;
                // This name is how Add_Click and Delete_Click find the entry behind a clicked
                // button.
                ObjcetList[i].name = mode.Mode_Name;
                if (IsAll)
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
        // Swiping works again only once the whole page has been processed.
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
            // Leftward motion is positive: from 600 to 640 gives -40, below -20, so ProPage runs;
            // moves within 20 either way are ignored.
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
            // Swipes and both buttons stay off while sliding; CreatModes restores the buttons for
            // the new page and SetMode restores swipes.
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // After a 0.3 s snapped slide to x -900 the next page is built, then SList returns to
            // x 0 instantly.
            SList.transform.DOLocalMoveX(-900, 0.3f, true).OnComplete(delegate () {
                CreatModes(pageIndex + 1);
                SList.transform.DOLocalMoveX(0, 0, true);
            });
        }
    }
    public void ProPage()
    {
        if (pageIndex - 1 >= 1)
        {
            IsNextOrPro = false;
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            // Same as NextPage toward the right, building the previous page.
            SList.transform.DOLocalMoveX(900, 0.3f, true).OnComplete(delegate () {
                CreatModes(pageIndex - 1);
                SList.transform.DOLocalMoveX(0, 0, true);
            });
        }
    }

    public void Add_Click(Button Btn)
    {
        // The limit of 50 uses the saved count for the Mode_Type of Items[0].
        if (UserDataHelper.GetModeSumByType(((ModeItem)Items[0]).Mode_Type) < 50)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                ModeItem mode = (ModeItem)Items[i];
                if (mode.Mode_Name == Btn.transform.parent.name)
                {
                    // On a failed insert a retry message appears and Items stays as it was.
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
                    // Example with pageCount 12 on page 3 of 25 entries: after removal 24 / 12 =
                    // 2.0, not above 2, so page 2 is built; 12 or fewer remaining always go to
                    // page 1.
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
        // Deletion happens only when the dialog returns Ok.
        UguiMessageBox.Show("提示", "您确定要删除该模型吗", UguiMessageButtonStyle.OkAndCanel, (isok) => {

            if (isok == UguiMessageButton.Ok)
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    ModeItem mode = (ModeItem)Items[i];
                    if (mode.Mode_Name == Btn.transform.parent.name)
                    {
                        // A failed delete shows a message and leaves Items unchanged.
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
        // Each slot is hidden, renamed "object", loses both buttons and its image.
        for (int i = 0; i < ObjcetList.Length; i++)
        {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.Find("AddBtn").gameObject.SetActive(false);
            ObjcetList[i].transform.Find("DeleteBtn").gameObject.SetActive(false);
            ObjcetList[i].transform.Find("Image").GetComponent<RawImage>().texture = null;
        }
        Resources.UnloadUnusedAssets();
    }
}
