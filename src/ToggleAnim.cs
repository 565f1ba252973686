/*
 * Moves a target RectTransform to Offset while its toggle is on or hovered, and back to zero
 * otherwise. Start copies the toggle's state. After that, a click sets the state to true, and
 * Toggle_ValueChange sets it to false when the toggle turns off. Hover enter and exit move the
 * target only while the state is off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 控制Toggl的动画
/// </summary>
public class ToggleAnim : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public RectTransform Tager;
    public Vector2 Offset;
    private bool _toggleIsOn;
    public bool ToggleIsOn
    {
        get { return _toggleIsOn; }
        set
        {
            // Assigning the same value does nothing, so clicking a toggle that is already on
            // leaves the target where it is.
            if (_toggleIsOn != value)
            {

                _toggleIsOn = value;
                if (_toggleIsOn == false)
                {
                    // Turning off while the pointer is still inside keeps the hover position.
                    if (isPointInside)
                        Tager.anchoredPosition = Offset;
                    else
                        Tager.anchoredPosition = Vector2.zero;
                }
                else
                {
                    Tager.anchoredPosition = Offset;
                }
            }
        }
    }

    private void Start()
    {
        // Without a Toggle component the state stays false and the target is not moved.
        if (GetComponent<Toggle>() != null)
            ToggleIsOn = GetComponent<Toggle>().isOn;
    }
    private bool isPointInside = false;
    public void OnPointerEnter(PointerEventData EventData)
    {
        isPointInside = true;
        if (_toggleIsOn == false)
            Tager.anchoredPosition = Offset;
    }

    public void OnPointerExit(PointerEventData EventData)
    {
        isPointInside = false;
        if (_toggleIsOn == false)
            Tager.anchoredPosition = Vector2.zero;
    }

    public void OnPointerClick(PointerEventData EventData)
    {
        ToggleIsOn = true;
    }

    public void Toggle_ValueChange(Toggle Tog)
    {
        if (!Tog.isOn)
        {
            ToggleIsOn = Tog.isOn;
        }
    }
}
