/*
 * Lays out a medallion with two border rings around a w by h centre. The inner ring is made of
 * strips plus four corner squares, and the outer ring is made of strips only. Initialize finds the
 * children by name, removes centenzf, resets shaders, puts ZF's grout on the centre, assigns
 * textures and then places every part. Afterwards, Update redoes the layout whenever w, h, Angle
 * or BodaxianWidth no longer match the parts, and reapplies the textures when a texture field has
 * been replaced from outside. Tiling is worked out per metre as 1000 divided by the texture's
 * pixel size, times GlobalClass.PinhuaScale.
 */
using UnityEngine;

/// <summary>
/// 拼花--两圈波打线类型位置控制脚本
/// The layout of PinhuaChildPosition (centre, a border ring with its four corners) with a second
/// border ring (Bodaxian2) of the same width outside it: its top and bottom strips run the whole
/// outer width, its left and right strips fill the sides between them.
/// </summary>
public class Pinhua2ChildPosition : MonoBehaviour
{
    public Transform leftup;
    public Transform rightup;
    public Transform leftbottom;
    public Transform rightbottom;
    public Transform centen;
    public Transform centenup;
    public Transform centenbottom;
    public Transform centenleft;
    public Transform centenright;
    public Transform centenup2;
    public Transform centenbottom2;
    public Transform centenleft2;
    public Transform centenright2;
    public Transform centenzf;
    public float BodaxianWidth = 0.15f;
    public float w;
    public float h;
    public ZhuanFeng ZF = new ZhuanFeng(0, 0, 0, 0, 0);
    public Texture2D Zhuanjiao;
    public Texture2D Bodaxian;
    public Texture2D Bodaxian2;
    public Texture2D Huapian;
    public bool IsDaZhuanCut;
    public float Angle;

    public void Initialize()
    {
        leftup = transform.Find("leftup");
        rightup = transform.Find("rightup");
        leftbottom = transform.Find("leftbottom");
        rightbottom = transform.Find("rightbottom");
        centen = transform.Find("centen");
        centenup = transform.Find("centenup");
        centenbottom = transform.Find("centenbottom");
        centenleft = transform.Find("centenleft");
        centenright = transform.Find("centenright");
        centenup2 = transform.Find("centenup2");
        centenbottom2 = transform.Find("centenbottom2");
        centenleft2 = transform.Find("centenleft2");
        centenright2 = transform.Find("centenright2");
        centenzf = transform.Find("centenzf");
        if (centenzf != null)
        {
            // Destroy is deferred, so centenzf is still a child when the loop below walks the
            // children.
            Destroy(centenzf.gameObject);
        }
        centen.localScale = new Vector3(w, 0.01f, h);
        // Every child needs a MeshRenderer. Reading .material gives each child its own material
        // copy. The centre gets PHZhuan with grout turned on, a child with an empty shader name
        // gets Unlit/Texture, and every other child looks up its own shader again by name.
        for (int i = 0; i < transform.childCount; i++)
        {
            Material material = transform.GetChild(i).GetComponent<MeshRenderer>().material;
            if (transform.GetChild(i).name == "centen")
            {
                material.shader = Shader.Find("MyShader/PHZhuan");
                material.SetFloat("_OpenZF", 1);
            }
            else if (string.IsNullOrEmpty(material.shader.name))
            {
                material.shader = Shader.Find("Unlit/Texture");
            }
            else
            {
                material.shader = Shader.Find(material.shader.name);
            }
        }
        // The grout goes onto the centre before the textures and the layout are applied.
        ZFController.Init.SetZhuanFeng(centen.gameObject, ZF);
        SetTexture();
        CalculationOfposition();
    }

    /// <summary>
    /// 边框条的纹理缩放：沿长度每 1000/宽 像素一块；开大转角切时高度也按边框宽度
    /// </summary>
    Vector2 StripScale(float length, Texture2D tex)
    {
        // For a 0.6 m strip with a 300 px wide texture and PinhuaScale 1, this gives 0.6*1000/300
        // = 2 repeats; a Default texture gives 0.6/0.8 = 0.75 repeats.
        float x = tex.name.Contains("Default") ? length / 0.8f : length * 1000 / tex.width * GlobalClass.PinhuaScale();
        // Only with IsDaZhuanCut does the height tile by width; for example, 0.15*1000/300 = 0.5
        // for a 300 px tall texture. Otherwise one repeat spans the strip's width.
        float y = IsDaZhuanCut ? BodaxianWidth * 1000 / tex.height * GlobalClass.PinhuaScale() : 1;
        return new Vector2(x, y);
    }

    void PlaceCorner(Transform corner, float x, float z, Vector2 scale)
    {
        // Corners are square, BodaxianWidth on both x and z, and keep their own y thickness.
        corner.localScale = new Vector3(BodaxianWidth, corner.localScale.y, BodaxianWidth);
        corner.GetComponent<MeshRenderer>().material.mainTextureScale = scale;
        corner.localPosition = new Vector3(x, 0, z);
    }

    void PlaceStrip(Transform strip, float length, float x, float z, Texture2D tex)
    {
        // The strip's length goes on x and the border width on z; y thickness is kept.
        strip.localScale = new Vector3(length, strip.localScale.y, BodaxianWidth);
        strip.localPosition = new Vector3(x, 0, z);
        strip.GetComponent<Renderer>().material.mainTextureScale = StripScale(length, tex);
    }

    /// <summary>
    /// 计算拼花摆放的
    /// </summary>
    void CalculationOfposition()
    {
        centen.localScale = new Vector3(w, 0.01f, h);
        Vector2 cornerscale = Vector2.one;
        if (IsDaZhuanCut)//如果开启了大转角切
        {
            // Corners normally show the whole corner picture once. With IsDaZhuanCut they tile by
            // size instead, for example 0.15*1000/300 = 0.5 for a 300 px corner texture.
            cornerscale = new Vector2(BodaxianWidth * 1000 / Zhuanjiao.width * GlobalClass.PinhuaScale(), BodaxianWidth * 1000 / Zhuanjiao.height * GlobalClass.PinhuaScale());
        }
        float bw = BodaxianWidth;
        //第一圈的转角
        PlaceCorner(leftup, -(bw + w) / 2, (bw + h) / 2, cornerscale);
        PlaceCorner(rightup, (bw + w) / 2, (bw + h) / 2, cornerscale);
        PlaceCorner(leftbottom, -(bw + w) / 2, -(bw + h) / 2, cornerscale);
        PlaceCorner(rightbottom, (bw + w) / 2, -(bw + h) / 2, cornerscale);

        //Center
        centen.localPosition = new Vector3(0, 0, 0);
        float x, y;
        if (Huapian.name.Contains("Default"))
        {
            // Default centre textures use a fixed tiling of 1.25 on both axes.
            x = 1.25f;
            y = 1.25f;
        }
        else
        {
            x = 1000f / Huapian.width * GlobalClass.PinhuaScale();
            y = 1000f / Huapian.height * GlobalClass.PinhuaScale();
        }
        centen.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);
        centen.GetComponent<MeshRenderer>().material.SetFloat("_Angle", Angle);
        // The centre's tiling and its size are passed together to the centre shader in _ZhuanFeng.
        centen.GetComponent<MeshRenderer>().material.SetVector("_ZhuanFeng", new Vector4(x, y, w, h));

        //第一圈波打线
        PlaceStrip(centenup, w, 0, (bw + h) / 2, Bodaxian);
        PlaceStrip(centenbottom, w, 0, -(bw + h) / 2, Bodaxian);
        PlaceStrip(centenleft, h, -(bw + w) / 2, 0, Bodaxian);
        PlaceStrip(centenright, h, (bw + w) / 2, 0, Bodaxian);

        //第二圈波打线
        float w1 = w + 2 * bw;
        float h1 = h + 2 * bw;
        PlaceStrip(centenup2, w1 + 2 * bw, 0, (bw + h1) / 2, Bodaxian2);
        PlaceStrip(centenbottom2, w1 + 2 * bw, 0, -(bw + h1) / 2, Bodaxian2);
        PlaceStrip(centenleft2, h1, -(bw + w1) / 2, 0, Bodaxian2);
        PlaceStrip(centenright2, h1, (bw + w1) / 2, 0, Bodaxian2);

        // The collider covers the whole outer size, 1.6 by 1.4 in the example.
        GetComponent<BoxCollider>().size = new Vector3(w1 + 2 * bw, 0.01f, h1 + 2 * bw);
    }

    /// <summary>
    /// 设置转角、边框、图片纹理
    /// </summary>
    void SetTexture()
    {
        // Repeat is needed because the scales set above go past 1. Zhuanjiao keeps its own wrap
        // mode.
        Bodaxian.wrapMode = TextureWrapMode.Repeat;
        Bodaxian2.wrapMode = TextureWrapMode.Repeat;
        Huapian.wrapMode = TextureWrapMode.Repeat;
        //转角图纹理
        leftup.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        rightup.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        leftbottom.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;
        rightbottom.GetComponent<Renderer>().material.mainTexture = Zhuanjiao;

        //边框图纹理
        centenup.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenbottom.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenleft.GetComponent<Renderer>().material.mainTexture = Bodaxian;
        centenright.GetComponent<Renderer>().material.mainTexture = Bodaxian;

        //第二圈边框图纹理
        centenup2.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenbottom2.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenleft2.GetComponent<Renderer>().material.mainTexture = Bodaxian2;
        centenright2.GetComponent<Renderer>().material.mainTexture = Bodaxian2;

        //花片图纹理
        centen.GetComponent<Renderer>().material.mainTexture = Huapian;
    }

    void SetZhuanFeng()
    {
        Material material = centen.GetComponent<MeshRenderer>().material;
        // The grout is read back from the centre's material through ZFController and kept in ZF.
        ZF = ZFController.Init.SetZhuanFeng(material);
    }

    void Update()
    {
        if (centen != null)
        {
            // The values last applied are compared with the fields; Angle is read back from the
            // material, and BodaxianWidth from a corner's scale.
            if (centen.transform.localScale.x != w || centen.transform.localScale.z != h || centen.GetComponent<MeshRenderer>().material.GetFloat("_Angle") != Angle || leftup.localScale.x != BodaxianWidth)
            {
                CalculationOfposition();
            }
            // A new Huapian also re-reads the grout before textures and layout are applied again.
            if (centen.GetComponent<MeshRenderer>().material.mainTexture != Huapian)
            {
                SetZhuanFeng();
                SetTexture();
                CalculationOfposition();
            }
            // A new corner or border texture only needs the textures and the layout applied again.
            if (leftup.GetComponent<Renderer>().material.mainTexture != Zhuanjiao
                || centenup.GetComponent<Renderer>().material.mainTexture != Bodaxian
                || centenup2.GetComponent<Renderer>().material.mainTexture != Bodaxian2)
            {
                SetTexture();
                CalculationOfposition();
            }
        }
    }
}
