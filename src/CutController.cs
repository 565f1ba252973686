/*
 * Cuts the selected product texture into equal strips in random order and previews the result with
 * a white joint overlay. Show sets the original and resets the option toggles. TypeChange reads a
 * toggle name such as "H3" or "V2", calls CutTexture and places a ZFBase overlay over the preview.
 * Apply hands the cut texture, its joint scale and the strip order to TextureController.
 * NewTexture and sortName carry the current cut from TypeChange to Apply.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class CutController : MonoBehaviour {
    /// <summary>
    /// 图片截取
    /// </summary>
    public static CutController UserCut;
    /// <summary>
    /// Not serialized, so it always starts false.
    /// </summary>
    [NonSerialized]
    public bool IsCut = false;
    /// <summary>
    /// 本场景画布
    /// </summary>
    public RectTransform CutPanel;
    /// <summary>
    /// 几等分
    /// </summary>
    public int Count;
    /// <summary>
    /// 切割方式
    /// </summary>
    public CutType type;
    /// <summary>
    /// 原图
    /// </summary>
    public Texture2D OriginalTexture;
    /// <summary>
    /// 变化后的图片
    /// </summary>
    public Texture2D NewTexture;
    /// <summary>
    /// 显示的img
    /// </summary>
    public RawImage UIImage;
    /// <summary>
    /// 面板上的Toggletype
    /// </summary>
    public RectTransform TypePanel;
    /// <summary>
    /// 砖缝缩放值
    /// </summary>
    public Vector2 ZFScale = Vector2.one;
    /// <summary>
    /// 裁切后的标识
    /// </summary>
    private string sortName = string.Empty;
    public enum CutType
    {
        Horizontal,
        Vertical
    }
    void Awake()
    {
        // Only the first instance to wake becomes UserCut; later ones leave it unchanged.
        if (UserCut == null)
        {
            UserCut = this;
        }
    }
    /// <summary>
    /// 对外所有的接口从这个函数开始
    /// </summary>
    public void Show()
    {
        SetOriginalTexture();
    }
    public void SetOriginalTexture()
    {
        if (TextureController.UserTexture.SelectTexture == null)
        {
            return;
        }
        // A new original is taken only when the selected texture's name differs. Renaming at the
        // next line also renames SelectTexture itself, since both refer to the same object.
        if (OriginalTexture == null||OriginalTexture.name != TextureController.UserTexture.SelectTextureName)
        {
            OriginalTexture = TextureController.UserTexture.SelectTexture;
            OriginalTexture.name = TextureController.UserTexture.SelectTextureName;
        }
        TypePanel.Find("None").GetComponent<Toggle>().isOn = true;

        UIImage.texture = OriginalTexture;
        // Fits the preview inside 240×240 while keeping the aspect ratio, e.g. 960×480 gives
        // divisor 4 and a 240×120 image.
        float divisor = Mathf.Max(OriginalTexture.width / 240f, OriginalTexture.height/ 240f);
        UIImage.GetComponent<RectTransform>().sizeDelta = new Vector2(OriginalTexture.width/divisor,OriginalTexture.height/divisor);
    }
    /// <summary>
    /// 选项改变执行完所有toggle改变函数后执行
    /// </summary>
    public void TypeChange(Toggle Tog)
    {
        GlobalClass.ClearList(UIImage.GetComponent<RectTransform>());
        int x = 0, y = 0;
        // Toggles in a group also call this when switched off, so only the toggle turned on acts.
        if (Tog.isOn)
        {
            // The cut shown before is not used any more once another option is chosen.
            if (NewTexture != null && NewTexture != OriginalTexture)
            {
                Destroy(NewTexture);
            }
            switch (Tog.name)
            {
                case "None":
                    UIImage.texture = OriginalTexture;
                    ZFScale = new Vector2(1, 1);
                    NewTexture = OriginalTexture;
                    sortName = string.Empty;
                    // Returns before the overlay is built, so "None" shows the plain original.
                    return;

                default:
                    this.type = ((Tog.name.Substring(0, 1) == "H") ? CutType.Horizontal : CutType.Vertical);
                    // Only the second character is read, so counts are limited to one digit.
                    this.Count = int.Parse(Tog.name.Substring(1, 1));
                    if (this.type == CutType.Horizontal)
                    {
                        // A horizontal cut makes vertical strips side by side, so the overlay has
                        // 1 row and Count columns, and ZFScale.x becomes Count. "V" does the same
                        // along the other axis.
                        x = 1; y = Count;
                        ZFScale = new Vector2(Count, 1);
                    }
                    else
                    {
                        x = Count; y = 1;
                        ZFScale = new Vector2(1, Count);
                    }
                    break;
            }
            // Read before the texture is swapped; the overlay is sized to match the preview.
            Vector2 imgSize = UIImage.GetComponent<RectTransform>().sizeDelta;
            UIImage.texture = CutTexture(type, Count);
            //模拟砖缝
            GameObject go = Instantiate(Resources.Load("Prefabs/ZFBase")) as GameObject;
            go.GetComponent<ZFType>().Row = x;
            go.GetComponent<ZFType>().Column = y;
            go.GetComponent<ZFType>().TextureSize = imgSize;
            go.GetComponent<ZFType>().ZFSize = Vector2.one * 2f;
            go.GetComponent<ZFType>().ZFColor = Color.white;
            go.name = "CutArea";
            go.transform.SetParent(UIImage.transform, false);
            go.GetComponent<RectTransform>().sizeDelta = imgSize;
        }
    }
    /// <summary>
    /// 具体切割操作 count为被切割份数
    /// </summary>
    public Texture2D CutTexture(CutType type, int count)
    {
        // Built without mipmaps in the original's size and format.
        NewTexture = new Texture2D(OriginalTexture.width, OriginalTexture.height, OriginalTexture.format, false);
        int stripWidth = 0;
        int stripHeight = 0;
        sortName = string.Empty;
        List<int> sortList = sort(count);
        switch (type)
        {
            case CutType.Horizontal:
                // Integer division, e.g. width 1000 cut in 3 gives 333-pixel strips covering 999
                // columns. The last column is never written.
                stripWidth = OriginalTexture.width / count;
                stripHeight = OriginalTexture.height;
                Debug.Log(sortList.Count);
                for (int i = 0; i < sortList.Count; i++)
                {
                    // Output position i takes source strip sortList[i], e.g. [2,0,1] gives "201".
                    sortName += sortList[i];
                    Color[] newColor = OriginalTexture.GetPixels(sortList[i] * stripWidth, 0, stripWidth, stripHeight);
                    NewTexture.SetPixels(i * stripWidth, 0, stripWidth, stripHeight, newColor);
                }
                // 应用所有SetPixel调用
                NewTexture.Apply();
                break;
            case CutType.Vertical:
                stripWidth = OriginalTexture.width;
                stripHeight = OriginalTexture.height / count;

                for (int i = 0; i < sortList.Count; i++)
                {
                    sortName += sortList[i];
                    Color[] newColor = OriginalTexture.GetPixels(0, sortList[i] * stripHeight, stripWidth, stripHeight);
                    NewTexture.SetPixels(0, i * stripHeight, stripWidth, stripHeight, newColor);
                }
                // 应用所有SetPixel调用
                NewTexture.Apply();
                break;
            default:
                break;
        }
        return NewTexture;
    }
    /// <summary>
    /// 排序算法 随机排序
    /// </summary>
    private List<int> sort(int count)
    {
        List<int> remaining = new List<int>();
        for (int i = 0; i < count; i++)
        {
            remaining.Add(i);
        }
        List<int> shuffled = new List<int>();
        int listCount = remaining.Count;
        // Draws each index once from the remaining pool; Random.Range with ints excludes the upper
        // bound, so every draw is a valid index.
        for (int i = 0; i < listCount; i++)
        {
            int index = UnityEngine.Random.Range(0, remaining.Count);
            shuffled.Add(remaining[index]);
            remaining.RemoveAt(index);
        }
        Debug.Log("sort:" + count + "ok:" + shuffled.Count);
        return shuffled;
    }
    public void DisMemory()
    {

    }
    /// <summary>
    /// 应用
    /// </summary>
    public void Apply()
    {
        if (NewTexture != null)
        {
            // NewTexture is cleared after handing it over, so the next TypeChange will not destroy
            // the texture now owned by TextureController.
            TextureController.UserTexture.SetSelectTexture(NewTexture, NewTexture.width, NewTexture.height);
            TextureController.UserTexture.CutZFScale = ZFScale;
            TextureController.UserTexture.CutSortName = sortName;
            ZFScale = Vector2.one;
            NewTexture = null;
            Resources.UnloadUnusedAssets();
        }else
        {
            // With no cut, the current scale is still passed and the stored order is cleared.
            TextureController.UserTexture.CutZFScale = ZFScale;
            TextureController.UserTexture.CutSortName = string.Empty;
        }
    }
}
