using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 模拟砖缝：在切割预览图上画出 Row 行 Column 列的砖缝线。
/// The lines are drawn at Start, once the caller has set the sizes: Column-1 vertical lines
/// ZFSize.x wide and Row-1 horizontal lines ZFSize.y high, spread evenly over TextureSize.
/// </summary>
public class ZFType : MonoBehaviour
{
    //行数
    public int Row = 1;
    //列数
    public int Column = 1;
    //图片大小
    public Vector2 TextureSize;
    //砖缝粗细
    public Vector2 ZFSize;
    //砖缝颜色
    public Color ZFColor = Color.white;

    void Start()
    {
        for (int i = 1; i < Column; i++)
        {
            AddLine(new Vector2(-TextureSize.x / 2 + TextureSize.x * i / Column, 0), new Vector2(ZFSize.x, TextureSize.y));
        }
        for (int i = 1; i < Row; i++)
        {
            AddLine(new Vector2(0, -TextureSize.y / 2 + TextureSize.y * i / Row), new Vector2(TextureSize.x, ZFSize.y));
        }
    }

    void AddLine(Vector2 position, Vector2 size)
    {
        GameObject line = new GameObject("ZF", typeof(RectTransform), typeof(Image));
        line.transform.SetParent(transform, false);
        RectTransform rect = line.GetComponent<RectTransform>();
        rect.anchoredPosition = position;
        rect.sizeDelta = size;
        line.GetComponent<Image>().color = ZFColor;
    }
}
