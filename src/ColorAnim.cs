/*
 * Fades a graphic to a new resting colour over Duration seconds each time NormalColor is set,
 * starting from whatever colour the graphic shows at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 颜色动画：目标图形在 Duration 秒内渐变到 NormalColor（常态颜色）。
/// The target is Target when set, else the target graphic of the Selectable (Toggle, Button) on
/// this object.
/// </summary>
public class ColorAnim : MonoBehaviour
{
    public Graphic Target;
    public float Duration = 0.2f;
    private Color normalColor = Color.white;
    private Color fromColor;
    private float elapsed;
    private bool animating = false;

    void Awake()
    {
        // The first resting colour is the graphic's own, so no fade starts until NormalColor is
        // assigned.
        if (GetTarget() != null)
        {
            normalColor = Target.color;
        }
    }

    Graphic GetTarget()
    {
        // The target is found once and cached in Target. With no Selectable, each call looks again
        // and returns null.
        if (Target == null)
        {
            Selectable[] Sels = GetComponents<Selectable>();
            if (Sels.Length > 0)
            {
                Target = Sels[0].targetGraphic;
            }
        }
        return Target;
    }

    /// <summary>
    /// 常态颜色：设置后目标从当前颜色渐变到该颜色
    /// </summary>
    public Color NormalColor
    {
        get { return normalColor; }
        set
        {
            normalColor = value;
            if (GetTarget() != null)
            {
                fromColor = Target.color;
                elapsed = 0;
                animating = true;
            }
        }
    }

    void Update()
    {
        if (!animating || GetTarget() == null)
            return;
        elapsed += Time.deltaTime;
        // t runs from 0 to 1: with Duration 0.2 and a 0.05 s frame it is 0.25 after one frame. A
        // zero Duration finishes in one frame.
        float t = Duration > 0 ? elapsed / Duration : 1f;
        Target.color = Color.Lerp(fromColor, normalColor, t);
        if (t >= 1f)
        {
            animating = false;
        }
    }
}
