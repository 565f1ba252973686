/*
 * Forwards each click on this object's Button to the ButtonOnClick subscribers and passes them the
 * Button, so one handler can tell several buttons apart.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 按钮点击：点击时把自身的 Button 传给 ButtonOnClick 的订阅者。
/// </summary>
public class ButtonClick : MonoBehaviour
{
    public delegate void ButtonClickEventHandler(Button Btn);
    // 点击事件
    public event ButtonClickEventHandler ButtonOnClick;

    void Awake()
    {
        Button Btn = GetComponent<Button>();
        Btn.onClick.AddListener(() =>
        {
            if (ButtonOnClick != null)
            {
                ButtonOnClick(Btn);
            }
        });
    }
}
