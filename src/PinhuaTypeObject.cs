/*
 * Opens this icon's window through UIController, passing the object's name, when it is
 * double-clicked or double-tapped. Input over UI is ignored. A press or release counts only if a
 * main-camera ray of at most 100 units on the Pinhua layer hits a collider with this object's
 * name. Two counted releases within 0.18 seconds make a double click, and on Android or iOS only
 * releases with exactly one touch are counted.
 */
using UnityEngine;

/// <summary>
/// 拼花图标上面挂载的脚本
/// </summary>
public class PinhuaTypeObject : MonoBehaviour
{
    public float PinhuaCameraSize;
    //拼花信息
    public PinhuaType Type;
    //双击事件
    private void Double_Click()
    {
        UIController.UIObject.ShowPinhuaWidows(gameObject.name);
    }

    /// <summary>
    /// IsDown ties each release to a press that started on this object, so dragging onto it does
    /// not count.
    /// </summary>
    bool IsDown;
    float LastClickTime = 0;

    Ray ray;
    RaycastHit hit;

    private void Update()
    {
        if (!IPointerOverUI.Instance.IsPointerOverUIObject())
        {
            if (Input.GetMouseButtonDown(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")) && hit.collider.name == this.name)
                {
                    IsDown = true;
                }
            }

            if (Input.GetMouseButtonUp(0) && IsDown)
            {
                IsDown = false;
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100, 1 << LayerMask.NameToLayer("Pinhua")) && hit.collider.name == this.name)
                {
                    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        if (Input.touchCount == 1)
                        {
                            if (Time.time - LastClickTime <= 0.18f)
                            {
                                Double_Click();
                            }
                            // The time is updated on every counted click, so clicks at 1.00, 1.10
                            // and 1.20 s fire the double click twice.
                            LastClickTime = Time.time;
                        }
                    }
                    else
                    {
                        if (Time.time - LastClickTime <= 0.18f)
                        {
                            Double_Click();
                        }
                        LastClickTime = Time.time;
                    }
                }
            }
        }
    }
}
