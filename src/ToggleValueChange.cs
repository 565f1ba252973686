/*
 * Passes the toggle's value changes on as ValueChange, and raises LongPress once when the pointer
 * stays down for more than 0.8 seconds. Update adds up the held time from pointer-down, and
 * pointer-up resets it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class ToggleValueChange : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public delegate void LongPressEventHandler(Toggle tog);
    public event LongPressEventHandler LongPress;

    private float PressTime;
    private bool IsPress;


    public delegate void ToggleValueChangeEventHandler(Toggle Tog);

    public event ToggleValueChangeEventHandler ValueChange;

    void Awake()
    {
        // Hands the toggle's own changes on to ValueChange.
        Toggle Tog = GetComponent<Toggle>();
        Tog.onValueChanged.AddListener((bool isOn) => { Toggle_ValueChange(Tog); });
    }

    /// <summary>
    /// Can also be called directly; it does nothing when no handler is subscribed.
    /// </summary>
    public void Toggle_ValueChange(Toggle Tog)
    {
        if (ValueChange != null)
        {
            ValueChange(Tog);
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        IsPress = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        IsPress = false;
        PressTime = 0f;
    }

    private void Update()
    {
        if (IsPress)
        {
            PressTime += Time.deltaTime;
            // Time is summed from frame deltas, so the event fires on the first frame after the
            // total passes 0.8 seconds. Clearing IsPress then makes it fire only once per hold.
            if (PressTime > 0.8f)
            {
                IsPress = false;
                PressTime = 0f;

                if (LongPress != null)
                {
                    LongPress.Invoke(GetComponent<Toggle>());
                }
            }

        }
    }

}
