/*
 * Shows a slider's or scrollbar's value as percentage text.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Slider动态更新值
/// </summary>
public class SliderText : MonoBehaviour
{
    /// <summary>
    /// 显示值的文本
    /// </summary>
    public Text SliderTextObject;

    public void ValueChange(Slider SLD)
    {

        // For example, a value of 3 with maxValue 4 shows 75.0%.
        SliderTextObject.text = ((SLD.value / SLD.maxValue) * 100f).ToString("0.0") + "%";
    }

    public void ValueChange(Scrollbar SLB)
    {

        // A value of 0.456 shows 46%.
        SliderTextObject.text = ((SLB.value) * 100f).ToString("0") + "%";
    }
}
