/*
 * Shows a breadcrumb separator in the style of its place in the bar by swapping the background
 * sprite, and records the chosen style in Type.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 分隔栏（面包屑的一节）：左栏是第一节，右栏是最后一节（带箭头），中间的是中栏。
/// </summary>
public class NavigationBase : MonoBehaviour
{
    public enum NavigationType
    {
        Left,
        Middle,
        Right
    }

    //当前样式
    public NavigationType Type;
    //背景
    public Image Background;
    public Sprite LeftSprite;
    public Sprite MiddleSprite;
    public Sprite RightSprite;

    /// <summary>
    /// 设置分隔栏样式
    /// </summary>
    public void SetType(NavigationType type)
    {
        Type = type;
        // Only the three declared values are handled; any other value cast to NavigationType still
        // sets Type but leaves the sprite unchanged.
        switch (type)
        {
            case NavigationType.Left:
                Background.sprite = LeftSprite;
                break;
            case NavigationType.Middle:
                Background.sprite = MiddleSprite;
                break;
            case NavigationType.Right:
                Background.sprite = RightSprite;
                break;
        }
    }
}
