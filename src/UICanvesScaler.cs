using UnityEngine;

/// <summary>
/// 画布适配：界面按参考宽度 ReferenceWidth 设计。屏幕宽高比不超过 MaxAspect 时画布按宽度适配
/// （画布宽 = ReferenceWidth，高随屏幕变化）；更宽的屏幕按高度适配（画布高 = ReferenceWidth / MaxAspect），
/// 多出的画布宽度为 WPoor。
/// Example: 1024 reference width and a 4:3 limit on a 1920x1080 screen give a 1365.3x768 canvas
/// and WPoor = 341.3.
/// </summary>
public class UICanvesScaler : MonoBehaviour
{
    // 参考宽度
    public float ReferenceWidth = 1024f;
    // 按宽度适配的最大宽高比
    public float MaxAspect = 4f / 3f;
    // 当前的画布适配
    private static UICanvesScaler Current;

    void Awake()
    {
        Current = this;
        GetComponent<RectTransform>().sizeDelta = new Vector2(CanvasHeight(MaxAspect) * ScreenAspect(), CanvasHeight(MaxAspect));
    }

    static float ScreenAspect()
    {
        return (float)Screen.width / Screen.height;
    }

    float CanvasHeight(float maxAspect)
    {
        return ReferenceWidth / Mathf.Min(ScreenAspect(), maxAspect);
    }

    /// <summary>
    /// 画布比参考宽度多出的宽度（按宽度适配时为 0）
    /// </summary>
    public float WPoor
    {
        get { return CanvasHeight(MaxAspect) * ScreenAspect() - ReferenceWidth; }
    }

    /// <summary>
    /// 把屏幕像素的点（或位移，如拖拽的 delta）换算为画布单位
    /// </summary>
    public Vector2 PointToScreenPoint(Vector2 point)
    {
        return point * (CanvasHeight(MaxAspect) / Screen.height);
    }

    /// <summary>
    /// 画布高度（画布单位）。maxAspect 大于 0 时按该宽高比上限计算，否则用当前画布适配的上限；
    /// with no scaler open, a 1024 reference width and a 4:3 limit are assumed.
    /// </summary>
    public static float GetScaleHeight(float maxAspect = 0)
    {
        float Width = Current != null ? Current.ReferenceWidth : 1024f;
        if (maxAspect <= 0)
        {
            maxAspect = Current != null ? Current.MaxAspect : 4f / 3f;
        }
        return Width / Mathf.Min(ScreenAspect(), maxAspect);
    }
}
