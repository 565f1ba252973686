/*
 * Base class for a paged list view, in which a fixed set of slot objects under List shows one page
 * of an ArrayList at a time. Page labels, next/previous buttons, swipes and typed page numbers all
 * change the page. Awake prepares the slots after AdaptiveScreen has had a chance to change
 * pageItems, and SetItems computes the page count and shows page 1. A page change moves pageIndex
 * first, lets the subclass animate List, and only on completion clears the slots, fills them with
 * the new slice and snaps List back to x 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public abstract class PageListBase : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void ChangePageAmimationOnCompleteEvent();
    public float AnimSpeed = 0.3f;
    public GameObject[] GameObjectItems;

    public RectTransform List;

    public Text PageText;
    public InputField PageIndexText;
    public Text PageSumText;
    private int pageSum;

    public Button NextBtn;
    public Button ProBtn;
    private bool IsNextOrPro;

    /// <summary>
    /// SetItems replaces this by reference, so DeleteItem removes entries from the same ArrayList
    /// the caller passed in.
    /// </summary>
    public ArrayList Items = new ArrayList();
    /// <summary>
    /// 页面一次可以加载多少个项
    /// </summary>
    public int pageItems = 6;
    /// <summary>
    /// One-based. It changes before a page animation starts, so during the animation it already
    /// names the target page.
    /// </summary>
    private int pageIndex = 1;

    private float oldx;
    private float newx;

    public bool IsTouchChangePage = true;

    /// <summary>
    /// Shown when a page change or load begins, and hidden once the page's items are filled, either
    /// by SetPageItems or by the subclass.
    /// </summary>
    public GameObject ColliderGamgObject;
    // 各页都由 SetPageOrItems 填写：没有子类重写 SetItem
    public bool IsSetItemsHaveImage = true;

    public GameObject PageButton;
    /// <summary>
    /// Lets the first page build skip ClearItems, because Awake has just cleared every slot.
    /// </summary>
    private bool IsStart = true;
    private void Awake()
    {
        AdaptiveScreen();
        // Destroy only takes effect at the end of the frame, so childCount and indices stay stable
        // while this loop runs.
        for (int i = pageItems; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        GameObjectItems = new GameObject[pageItems];
        // The first pageItems children become the reusable slots; having fewer children than that
        // makes GetChild throw.
        for (int i = 0; i < pageItems; i++)
        {
            GameObjectItems[i] = List.GetChild(i).gameObject;
        }

        if (NextBtn != null)
        {
            NextBtn.GetComponent<Button>().interactable = false;
        }

        if (ProBtn != null)
        {
            ProBtn.GetComponent<Button>().interactable = false;
        }

        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(true);
        }

        PageButton.SetActive(false);
        ClearItems();
    }

    public virtual void AdaptiveScreen()
    {

    }
    public abstract void ClearItem(GameObject Item);
    public abstract void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete);
    public abstract void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete);
    /// <summary>
    /// 清理所有的页面项的内容
    /// </summary>
    public void ClearItems()
    {
        for (int i = 0; i < List.childCount; i++)
        {
            ClearItem(List.GetChild(i).gameObject);
        }
        Resources.UnloadUnusedAssets();
    }

    public void SetItems(ArrayList ItemsList)
    {
        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(true);
        }
        PageButton.SetActive(true);
        Items = ItemsList;
        // The page count rounds up: 13 items at 6 per page gives 2 full pages plus 1, so 3, and an
        // empty list gives 0.
        pageSum = ItemsList.Count / pageItems;
        if (ItemsList.Count % pageItems > 0) pageSum++;
        CreatPageIndexItems(1);
    }

    private void CreatPageIndexItems(int Index)
    {
        pageIndex = Index;
        UpdatePageIndex();
        if (!IsStart)
        {
            ClearItems();
        }
        else
        {
            IsStart = false;
        }
        ArrayList pageList = new ArrayList();
        // Takes the page's slice: page 3 at 6 per page covers indices 12 to 17, stopping early at
        // the end of Items.
        for (int i = (Index - 1) * pageItems; i < Index * pageItems; i++)
        {
            if (i < Items.Count)
            {
                pageList.Add(Items[i]);
            }
            else break;
        }
        // When the flag is false, the base class fills one slot per frame through SetItem;
        // otherwise the whole slice goes to the subclass.
        if (!IsSetItemsHaveImage)
        {
            StartCoroutine(SetPageItems(pageList));
        }
        else
        {
            SetPageOrItems(pageList);
        }
    }

    IEnumerator SetPageItems(ArrayList pageList)
    {
        // Starts one frame later, then sets one slot per frame, and unloads assets only after the
        // last slot.
        yield return null;
        for (int i = 0; i < pageList.Count; i++)
        {
            SetItem(GameObjectItems[i], pageList[i]);
            yield return null;
        }
        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(false);
        }

        Resources.UnloadUnusedAssets();
    }

    public void DeleteItem(GameObject Item)
    {
        // Item must be one of List's children for the index below to point into Items.
        int slotIndex = GetChildIndex(Item, List);


        // Global position of the slot: slot 2 on page 3 at 6 per page is 12 + 2 = 14.
        int itemIndex = pageIndex == 1 ? slotIndex : ((pageIndex - 1) * pageItems) + slotIndex;

        Items.RemoveAt(itemIndex);

        pageSum = Items.Count / pageItems;
        if (Items.Count % pageItems > 0) pageSum++;

        // True when the current page no longer holds any item. With 6 items left at 6 per page on
        // page 2, 1 <= 1, so the view falls back to page 1. Deleting the last item on page 1 gives
        // 0 <= 0, pageIndex becomes 0, and DeleteFirstItem receives the first slot.
        if (((float)Items.Count / (float)pageItems) <= pageIndex - 1)
        {
            pageIndex--;
            if (pageIndex >= 1)
            {
                CreatPageIndexItems(pageIndex);
            }
            else
            {
                DeleteFirstItem(List.GetChild(0).gameObject);
            }
        }
        else
        {
            if (!IsSetItemsHaveImage)
            {
                // Shifts the rest of the page up by one: from the deleted slot on, each slot takes
                // the next remaining item, and slots past the end of Items are cleared.
                for (int j = slotIndex; j < pageItems; j++)
                {
                    if (itemIndex < Items.Count)
                    {
                        SetItem(GameObjectItems[j], Items[itemIndex]);
                        itemIndex++;
                    }
                    else
                    {
                        ClearItem(List.GetChild(j).gameObject);
                    }
                }
            }
            else
            {
                // The subclass receives the emptied slot and the global index that now holds the
                // item after the deleted one.
                DeleteUpdateItems(slotIndex, itemIndex);
            }
        }

        UpdatePageIndex();

        Resources.UnloadUnusedAssets();

    }

    public int GetIndexInItems(GameObject Item)
    {
        int slotIndex = GetChildIndex(Item, List);
        return pageIndex == 1 ? slotIndex : ((pageIndex - 1) * pageItems) + slotIndex;

    }

    public virtual void DeleteUpdateItems(int index, int ItemsIndex)
    {

    }

    /// <summary>
    /// The labels are optional, but NextBtn and ProBtn are required here; with a single page, both
    /// buttons end up disabled.
    /// </summary>
    private void UpdatePageIndex()
    {
        if (PageText != null)
            PageText.text = pageIndex + "/" + pageSum;

        if (PageIndexText != null)
            PageIndexText.text = pageIndex.ToString();

        if (PageSumText != null)
            PageSumText.text = "共" + pageSum + "页";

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
    }

    /// <summary>
    /// 设置项
    /// </summary>
    public virtual void SetItem(GameObject ItemObject, object ItemData)
    {

    }

    public virtual void DeleteFirstItem(GameObject Item)
    {

    }

    public virtual void SetPageOrItems(ArrayList Items)
    {

    }

    /// <summary>
    /// 获取子对象在父对象中是第几个序列
    /// </summary>
    /// <param name="Child">子对象</param>
    /// <param name="Parent">父对象</param>
    /// <returns>返回下标值</returns>
    public int GetChildIndex(GameObject Child, Transform Parent)
    {
        for (int i = 0; i < Parent.childCount; i++)
        {
            if (Parent.GetChild(i).gameObject == Child)
            {
                return i;
            }
        }

        return -1;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        oldx = eventData.position.x;
    }

    public void OnDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// A swipe must move more than 50 screen pixels. Ending 60 px right of the start goes to the
    /// previous page, 60 px left goes to the next page, and shorter drags do nothing.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!IsTouchChangePage)
            return;
        newx = eventData.position.x;

        if (oldx - newx < -50f)
        {
            ProPage();
        }
        else if (oldx - newx > 50f)
        {
            NextPage();
        }
    }

    public void NextPage()
    {
        // The page number advances before the animation, and the slots are rebuilt only when the
        // subclass calls Complete.
        if (pageIndex + 1 <= pageSum)
        {
            pageIndex++;
            if (ColliderGamgObject != null)
            {
                ColliderGamgObject.SetActive(true);
            }
            NextPageAnimation(List, new ChangePageAmimationOnCompleteEvent(NextPageAnimationComplete));
        }
    }

    public void ProPage()
    {
        if (pageIndex - 1 >= 1)
        {
            pageIndex--;
            if (ColliderGamgObject != null)
            {
                ColliderGamgObject.SetActive(true);
            }
            ProPageAnimation(List, new ChangePageAmimationOnCompleteEvent(ProPageAnimationComplete));
        }
    }

    public void SelectPage(InputField TextBox)
    {
        // Empty or non-numeric text gives 0, which is out of range.
        int Index;
        int.TryParse(TextBox.text, out Index);

        if (Index == pageIndex)
        {
            return;
        }

        // A valid target animates in the direction of the jump; an out-of-range entry puts the
        // current page number back into the box.
        if (Index > 0 && Index <= pageSum)
        {
            if (Index > pageIndex)
            {
                pageIndex = Index;
                if (ColliderGamgObject != null)
                {
                    ColliderGamgObject.SetActive(true);
                }
                NextPageAnimation(List, new ChangePageAmimationOnCompleteEvent(NextPageAnimationComplete));
            }
            else if (Index < pageIndex)
            {
                pageIndex = Index;
                if (ColliderGamgObject != null)
                {
                    ColliderGamgObject.SetActive(true);
                }
                ProPageAnimation(List, new ChangePageAmimationOnCompleteEvent(ProPageAnimationComplete));
            }

        }
        else
        {
            TextBox.text = pageIndex.ToString();
        }
    }

    /// <summary>
    /// Rebuilds the slots for pageIndex, then snaps List back to local x 0 with a zero-length tween
    /// after the slide.
    /// </summary>
    private void NextPageAnimationComplete()
    {
        CreatPageIndexItems(pageIndex);
        List.transform.DOLocalMoveX(0, 0);
    }

    private void ProPageAnimationComplete()
    {
        CreatPageIndexItems(pageIndex);
        List.transform.DOLocalMoveX(0, 0);
    }
}
