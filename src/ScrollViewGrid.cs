using UnityEngine;

/// <summary>
/// 滚动列表的图片加载：只有显示在列表可见范围里的项加载图片，移出范围的项卸载图片。
/// It sits on the scroll view, whose rectangle is the visible area; LoadProduct turns it off while
/// it fills the list.
/// </summary>
public class ScrollViewGrid : MonoBehaviour
{
    void LateUpdate()
    {
        RectTransform view = GetComponent<RectTransform>();
        ImageItem[] items = GetComponentsInChildren<ImageItem>();
        for (int i = 0; i < items.Length; i++)
        {
            RectTransform item = items[i].GetComponent<RectTransform>();
            Vector3 p = view.InverseTransformPoint(item.position);
            // Visible when the item's rectangle overlaps the view's.
            bool visible = Mathf.Abs(p.x) < (view.sizeDelta.x + item.sizeDelta.x) / 2 && Mathf.Abs(p.y) < (view.sizeDelta.y + item.sizeDelta.y) / 2;
            if (items[i].IsLoadImage != visible)
            {
                items[i].IsLoadImage = visible;
            }
        }
    }
}
