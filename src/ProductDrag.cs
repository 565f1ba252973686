using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 把产品从列表拖到房间里铺贴。A drag along the list scrolls the list instead; a drag across it
/// selects the product and, dropped on a surface, lays it there (TextureController.EndProductDrag).
/// </summary>
public class ProductDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// 正在拖产品
    /// </summary>
    public static bool IsDrag = false;
    /// <summary>
    /// 产品所在的滚动列表
    /// </summary>
    [System.NonSerialized]
    public ScrollRect ParentScrollRect;
    //这次拖动交给列表滚动
    private bool IsScroll = false;

    public void OnBeginDrag(PointerEventData eventData)
    {
        bool AlongList;
        if (ParentScrollRect != null && ParentScrollRect.horizontal)
        {
            AlongList = Mathf.Abs(eventData.delta.x) >= Mathf.Abs(eventData.delta.y);
        }
        else
        {
            AlongList = Mathf.Abs(eventData.delta.y) >= Mathf.Abs(eventData.delta.x);
        }
        if (AlongList && ParentScrollRect != null)
        {
            IsScroll = true;
            ParentScrollRect.OnBeginDrag(eventData);
            return;
        }
        IsScroll = false;
        IsDrag = true;
        // Selecting the product loads it as the selected texture, which the drop then lays.
        GetComponent<Toggle>().isOn = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (IsScroll)
        {
            ParentScrollRect.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (IsScroll)
        {
            IsScroll = false;
            ParentScrollRect.OnEndDrag(eventData);
            return;
        }
        IsDrag = false;
        if (!IPointerOverUI.Instance.IsPointerOverUIObject())
        {
            TextureController.UserTexture.EndProductDrag();
        }
    }
}
