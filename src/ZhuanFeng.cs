/// <summary>
/// 砖缝：宽度(mm)、造型类型、造型宽度(mm)、造型方向和颜色序号（ZFController.ZFColor 的下标）。
/// ToString gives the five numbers joined by '_', for example "3_1_10_2_0"; the text goes into the
/// plan XML and into texture names, so it holds no ', @ or $. StringToZhuanFeng reads it back.
/// </summary>
public class ZhuanFeng
{
    public int ZFWidth;
    public int ZFType;
    public int TypeWidth;
    public int TypeDirection;
    public int ColorIndex;

    public ZhuanFeng(int _zfWidth, int _zfType, int _typeWidth, int _typeDirection, int _colorIndex)
    {
        ZFWidth = _zfWidth;
        ZFType = _zfType;
        TypeWidth = _typeWidth;
        TypeDirection = _typeDirection;
        ColorIndex = _colorIndex;
    }

    public override string ToString()
    {
        return ZFWidth + "_" + ZFType + "_" + TypeWidth + "_" + TypeDirection + "_" + ColorIndex;
    }

    /// <summary>
    /// 由 ToString 的文本还原砖缝。A surface saved without grout has an empty text, which gives the
    /// all-zero grout.
    /// </summary>
    public static ZhuanFeng StringToZhuanFeng(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new ZhuanFeng(0, 0, 0, 0, 0);
        }
        string[] values = text.Split('_');
        return new ZhuanFeng(int.Parse(values[0]), int.Parse(values[1]), int.Parse(values[2]), int.Parse(values[3]), int.Parse(values[4]));
    }
}
