using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler
{
    private bool IsPress = false;

    #region UI事件

    public delegate void UnityUIHandle<T>(T GO);
    /// <summary>
    /// UI物体的点击事件
    /// </summary>
    public event UnityUIHandle<GameObject> OnClick;

    public event UnityUIHandle<Button> OnButtonClick;

    public event UnityUIHandle<Toggle> OnToggleValueChange;

    /// <summary>
    /// UI物体的长按事件
    /// </summary>
    public event UnityUIHandle<GameObject> OnLongPress;



    public void UIButtonClick(Button Btn)
    {
        if (OnButtonClick != null)
        {
            OnButtonClick(Btn);
        }
    }

    public void UIClick(GameObject GO)
    {
        if (OnClick != null)
        {
            OnClick(GO);
        }
    }

    public void UIToggleValueChange(Toggle Tog)
    {
        if (OnToggleValueChange != null)
        {
            OnToggleValueChange(Tog);
        }
    }
    #endregion



    public void OnPointerDown(PointerEventData eventData)
    {
        IsPress = true;
        if (OnLongPress != null)
        {
            // The long-press timer starts only if a handler is attached at press time; releasing
            // or starting a drag before 0.8 seconds cancels it.
            Invoke("TriggerLongPress", 0.8f);
        }
    }

    void TriggerLongPress()
    {
        // A handler removed during the delay leaves nothing to raise.
        if (IsPress && OnLongPress != null)
            OnLongPress(this.gameObject);
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        IsPress = false;
        CancelInvoke("TriggerLongPress");
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsPress = false;
        CancelInvoke("TriggerLongPress");
    }
}
