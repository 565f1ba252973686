/*
 * Plain fields holding one surface's grout shader values, with no behaviour of its own.
 */
using UnityEngine;

/// <summary>
/// 一个面的砖缝着色器参数（撤消记录用）
/// </summary>
public class TempZF
{
    public float OpenZF;
    public float ZFWidth;
    public float ZFType;
    public float TypeWidth;
    public float TypeDirection;
    public Color ZFColor;
    public Vector4 ZhuanFeng;
}
