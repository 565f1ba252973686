using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 图片进度条: the fill of an Image shows SliderValue out of MaxValue.
/// </summary>
public class ImageSlider : MonoBehaviour
{
    //填充图片
    public Image FillImage;

    float _maxValue = 0;
    float _sliderValue = 0;

    public float MaxValue
    {
        get { return _maxValue; }
        set { _maxValue = value; UpdateFill(); }
    }

    public float SliderValue
    {
        get { return _sliderValue; }
        set { _sliderValue = value; UpdateFill(); }
    }

    void UpdateFill()
    {
        FillImage.fillAmount = _maxValue > 0 ? Mathf.Clamp(_sliderValue / _maxValue, 0, 1) : 0;
    }
}
