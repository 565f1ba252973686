/*
 * Makes a floating UI ball draggable inside its parent rect, snaps it to the nearest side when the
 * drag ends, and raises ButtonClick when it is pressed and released without being dragged.
 * OnPointerDown records the start positions that OnDrag offsets from, and IsMove, set by any drag,
 * decides in OnPointerUp whether the press was a click. Update fades the ball to half opacity
 * after it has been left alone for more than three seconds; hovering brings it back to full
 * opacity and pausing the timer.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
//设置浮动球的拖动效果 ，以及浮动球的状态变化
public class DragButton : MonoBehaviour, IDragHandler, IPointerDownHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
{
    private RectTransform panelRectTransform;
    private RectTransform parentRectTransform;
    private CanvasGroup panelCanvasGroup;
    private Vector2 originalLocalPointerPosition;
    private Vector3 originalPanelLocalPosition;
    //静止时间
    private float StaticTime;
    //是否变透明
    private bool IsAlpha;
    //是否移动
    private bool IsMove;
    public delegate void ClickEventHandler();
    public event ClickEventHandler ButtonClick;
    // Start is called before the first frame update
    void Start()
    {
        panelRectTransform = GetComponent<RectTransform>();
        parentRectTransform =transform.parent.GetComponent<RectTransform>();
        panelCanvasGroup = GetComponent<CanvasGroup>();
    }

    // Update is called once per frame
    void Update()
    {
        if (IsAlpha == false)
        {
            // The timer counts only while IsAlpha is false and stops once the fade has started.
            StaticTime += Time.deltaTime;
            if (StaticTime > 3)
            {
                IsAlpha = true;
                // DOTween fades the CanvasGroup alpha to 0.5 over 0.2 seconds; the ball stays
                // clickable.
                panelCanvasGroup.DOFade(0.5f, 0.2f);
            }
        }
    }
    public void OnPointerDown(PointerEventData data)
    {
        IsMove = false;
        // Drawn above its siblings while held.
        panelRectTransform.transform.SetAsLastSibling();
        originalPanelLocalPosition = panelRectTransform.localPosition;
        // The press point is stored in parent-local coordinates, the same space OnDrag reads, so
        // their difference is the drag offset.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, data.position, data.pressEventCamera, out originalLocalPointerPosition);
    }
    //未拖动时触发点击
    public void OnPointerUp(PointerEventData data)
    {
        // Any OnDrag call since the press sets IsMove, so a drag never counts as a click.
        if (!IsMove)
        {
            if (ButtonClick != null)
                ButtonClick();
        }
    }
    //透明度变为正常
    public void OnPointerEnter(PointerEventData eventData)
    {
        // IsAlpha is set to true to stop Update's timer while the pointer stays over the ball.
        IsAlpha = true;    
        panelCanvasGroup.DOFade(1, 0.2f);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsAlpha = false;
        // Leaving restarts the three-second countdown from zero.
        StaticTime = 0;
    }
    //开始拖动
    public void OnDrag(PointerEventData eventData)
    {
        IsMove = true;
        if (panelRectTransform == null || parentRectTransform == null)
            return;

        Vector2 localPointerPosition;
        
        //判断是否在拖动范围内
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, eventData.position, eventData.pressEventCamera, out localPointerPosition))
        {
            // If the press was at (10, 20) and the pointer is now at (60, -5), the ball moves by
            // (50, -25) from where it was pressed.
            Vector3 offsetToOriginal = localPointerPosition - originalLocalPointerPosition;
            panelRectTransform.localPosition = originalPanelLocalPosition + offsetToOriginal;
        }      
        // Clamped even when the pointer lies outside the parent rect and the move above was
        // skipped.
        ClampToWindow();
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        StoplocalPosition(0.2f);
    }
    //设置停靠
    void StoplocalPosition(float Speed)
    {
        // min and max are the localPosition range that keeps the ball inside the parent rect. With
        // a 1000x600 parent and a 100x100 ball, both centred, they are (-450, -250) and (450,
        // 250).
        var min = parentRectTransform.rect.min - panelRectTransform.rect.min;
        var max = parentRectTransform.rect.max - panelRectTransform.rect.max;
        if (panelRectTransform.localPosition.x > 0)
        {
            // Away from the top and bottom 50 units, the ball docks to the side it is on: at (200,
            // 100), |100| < 200, so it slides to x = 450.
            if (Mathf.Abs(panelRectTransform.localPosition.y) < max.y - 50)
            {
                panelRectTransform.DOLocalMoveX(max.x, Speed, true);
                return;
            }
        }
        if (panelRectTransform.localPosition.x <= 0)
        {
            if (Mathf.Abs(panelRectTransform.localPosition.y) < max.y - 50)
            {
                panelRectTransform.DOLocalMoveX(min.x, Speed, true);
                return;
            }
        }
        // Near the top or bottom it snaps vertically instead: at (-100, 230) it moves to y = 250.
        if (panelRectTransform.localPosition.y > max.y - 50)
        {
            panelRectTransform.DOLocalMoveY(max.y, Speed, true);
        }else if (panelRectTransform.localPosition.y < min.y + 50)
        {
            panelRectTransform.DOLocalMoveY(min.y, Speed, true);
        }
    }
    /// <summary>
    /// 控制不能超过屏幕
    /// </summary>
    void ClampToWindow()
    {
        Vector3 pos = panelRectTransform.localPosition;
        var min = parentRectTransform.rect.min - panelRectTransform.rect.min;
        var max = parentRectTransform.rect.max - panelRectTransform.rect.max;
        // Each axis is clamped on its own, so the ball slides along an edge rather than stopping.
        pos.x = Mathf.Clamp(panelRectTransform.localPosition.x, min.x, max.x);
        pos.y = Mathf.Clamp(panelRectTransform.localPosition.y, min.y, max.y);
        panelRectTransform.localPosition = pos;
    }
}
