/*
 * Lays out a rectangular inlay from nine children: a center panel, four square corners and four
 * edge strips. Initialize finds the children by name, sets their shaders, applies seam settings to
 * the center, assigns the three textures and places everything. CalculationOfposition sizes each
 * piece from w, h and BodaxianWidth, fits it flush around the center and sets its texture tiling.
 * Update compares the fields with the live transforms and materials every frame and redoes that
 * work when they differ, so changing w, h, Angle, the border width or a texture is enough to
 * refresh the layout. Until centen is set, Update does nothing.
 */
using UnityEngine;

/// <summary>
/// 拼花--单个类型位置控制脚本
/// </summary>
public class PinhuaChildPosition : MonoBehaviour
{
    /// <summary>
    /// Child transforms filled by Initialize; a centenzf child, if present, is only looked up so it
    /// can be destroyed.
    /// </summary>
    public Transform leftup;
    public Transform rightup;
    public Transform leftbottom;
    public Transform rightbottom;
    public Transform centen;
    public Transform centenup;
    public Transform centenbottom;
    public Transform centenleft;
    public Transform centenright;
    public Transform centenzf;
    /// <summary>
    /// Side length of each corner and depth of each strip in local units; the tiling formulas
    /// multiply it by 1000, so 0.15 becomes 150.
    /// </summary>
    public float BodaxianWidth=0.15f;
    /// <summary>
    /// Center size along local x and z, so the whole piece spans w + 2*BodaxianWidth by h +
    /// 2*BodaxianWidth.
    /// </summary>
    public float w;
    public float h;
    /// <summary>
    /// Seam settings that Initialize hands to ZFController and that SetZhuanFeng reads back when
    /// the center texture changes.
    /// </summary>
    public ZhuanFeng ZF = new ZhuanFeng(0, 0, 0, 0, 0);
    /// <summary>
    /// Zhuanjiao textures the corners, Bodaxian the strips and Huapian the center. Pixel sizes
    /// drive tiling, and a name containing "Default" selects fixed tiling for Bodaxian and Huapian.
    /// </summary>
    public Texture2D Zhuanjiao;
    public Texture2D Bodaxian;
    public Texture2D Huapian;
    /// <summary>
    /// When true, tiling across the border width follows the texture's pixel size instead of
    /// staying at 1.
    /// </summary>
    public bool IsDaZhuanCut;
    /// <summary>
    /// Rotation written to the center shader's _Angle property.
    /// </summary>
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
        centenzf = transform.Find("centenzf");
        if (centenzf != null)
        {
            Destroy(centenzf.gameObject);
        }
        // Flat at 0.01 thickness, with w and h on x and z.
        centen.localScale = new Vector3(w, 0.01f, h);
        // The center gets the PHZhuan shader with _OpenZF set to 1, a child whose shader name is
        // empty falls back to Unlit/Texture, and every other child has its shader fetched again by
        // name; each child therefore needs a MeshRenderer.
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "centen")
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find("MyShader/PHZhuan");
                transform.GetChild(i).GetComponent<MeshRenderer>().material.SetFloat("_OpenZF", 1);
            }
            else if (string.IsNullOrEmpty(transform.GetChild(i).GetComponent<MeshRenderer>().material.shader.name))
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find("Unlit/Texture");
            }
            else
            {
                transform.GetChild(i).GetComponent<MeshRenderer>().material.shader = Shader.Find(transform.GetChild(i).GetComponent<MeshRenderer>().material.shader.name);
            }
        }
        // Seams are set first, then textures, and then the layout is computed.
        ZFController.Init.SetZhuanFeng(centen.gameObject, ZF);
        SetTexture();
        CalculationOfposition();
    }



    /// <summary>
    /// The cut mode only affects tiling, so only the layout is recomputed.
    /// </summary>
    public void SetDaZhuanCut(bool _isDaZhuanCut)
    {
        IsDaZhuanCut = _isDaZhuanCut;
        CalculationOfposition();
    }
    /// <summary>
    /// 计算拼花摆放的
    /// </summary>
    void CalculationOfposition()
    {
        // Resetting the center size here keeps every later offset and the collider consistent with
        // the current w and h.
        centen.localScale = new Vector3(w, 0.01f, h);
        float x, y;
        // With the cut on, corner tiling is width*1000 / pixels * PinhuaScale; for example, width
        // 0.15 and a 300-pixel corner texture give 0.5 * PinhuaScale. With the cut off, the
        // texture is stretched once over each corner.
        if (IsDaZhuanCut)//如果开启了大转角切
        {
            x =BodaxianWidth*1000 / Zhuanjiao.width * GlobalClass.PinhuaScale();
            y =  BodaxianWidth*1000 /Zhuanjiao.height * GlobalClass.PinhuaScale();
        }
        else
        {
            x = 1;
            y = 1;
        }
        //LeftUp
        leftup.localScale = new Vector3(BodaxianWidth, leftup.localScale.y, BodaxianWidth);
        leftup.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(x, y);
        // Each corner is offset by (BodaxianWidth + w)/2 on x and (BodaxianWidth + h)/2 on z so
        // its inner edges meet the center's corner; for example, w 1 and width 0.15 give 0.575. Up
        // is +z and left is -x.
        leftup.localPosition = new Vector3(-(leftup.localScale.x + centen.localScale.x) / 2, 0, (leftup.localScale.z + centen.localScale.z) / 2);


        //RightUp
        rightup.localScale = new Vector3(BodaxianWidth, rightup.localScale.y, BodaxianWidth);
        rightup.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(x, y);
        rightup.localPosition = new Vector3((rightup.localScale.x + centen.localScale.x) / 2, 0, (rightup.localScale.z + centen.localScale.z) / 2);

        //LeftBottom
        leftbottom.localScale = new Vector3(BodaxianWidth, leftbottom.localScale.y, BodaxianWidth);
        leftbottom.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(x, y);
        leftbottom.localPosition = new Vector3(-(leftbottom.localScale.x + centen.localScale.x) / 2, 0, -(leftbottom.localScale.z + centen.localScale.z) / 2);


        //RightBottom
        rightbottom.localScale = new Vector3(BodaxianWidth, rightbottom.localScale.y, BodaxianWidth);
        rightbottom.GetComponent<MeshRenderer>().material.mainTextureScale = new Vector2(x, y);
        rightbottom.localPosition = new Vector3((rightbottom.localScale.x + centen.localScale.x) / 2, 0, -(rightbottom.localScale.z + centen.localScale.z) / 2);

        //Center
        centen.localPosition = new Vector3(0, 0, 0);

        // A Default center texture repeats 1.25 times each way; otherwise tiling is 1000 / pixels
        // * PinhuaScale, so 500 pixels gives 2 * PinhuaScale, independent of w and h.
        if (Huapian.name.Contains("Default"))
        {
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
        // The shader also gets the tiling together with w and h in one vector.
        centen.GetComponent<MeshRenderer>().material.SetVector("_ZhuanFeng", new Vector4(x, y, w, h));



        //CenterUp
        centenup.localScale = new Vector3(centen.localScale.x, centenup.localScale.y, BodaxianWidth);
        // Top and bottom strips span the center's width at BodaxianWidth depth, shifted along z by
        // (BodaxianWidth + h)/2.
        centenup.localPosition = new Vector3(0, 0, (centenup.localScale.z + centen.localScale.z) / 2);
        // Along the strip, a Default texture repeats once per 0.8 units (a length of 1.6 gives 2);
        // any other texture uses length*1000 / width pixels * PinhuaScale. Across the strip tiling
        // stays at 1 unless the cut is on, in which case it uses width*1000 / height pixels *
        // PinhuaScale.
        if (IsDaZhuanCut)//如果开启了大转角切
        {
            if (Bodaxian.name.Contains("Default"))
            {
                x = centenup.localScale.x / 0.8f;
                y =BodaxianWidth*1000 / Bodaxian.height*GlobalClass.PinhuaScale();
            }
            else
            {
                x = centenup.localScale.x * 1000 / Bodaxian.width*GlobalClass.PinhuaScale();
                y =  BodaxianWidth*1000 / Bodaxian.height * GlobalClass.PinhuaScale();
            }
        }
        else
        {
            if (Bodaxian.name.Contains("Default"))
            {
                x = centenup.localScale.x / 0.8f;
                y = 1;
            }
            else
            {
                x = centenup.localScale.x * 1000 / Bodaxian.width * GlobalClass.PinhuaScale();
                y = 1;
            }


        }
        centenup.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);

        //CenterBottom
        centenbottom.localScale = new Vector3(centen.localScale.x, centenbottom.localScale.y, BodaxianWidth);
        centenbottom.localPosition = new Vector3(0, 0, -(centenbottom.localScale.z + centen.localScale.z) / 2);
        // The bottom strip reuses the top strip's tiling because both have the same length.
        centenbottom.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);

        //Centenleft
        centenleft.localScale = new Vector3(centen.localScale.z, centenleft.localScale.y, BodaxianWidth);
        centenleft.localPosition = new Vector3(-(centenleft.localScale.z + centen.localScale.x) / 2, 0, 0);

        if (IsDaZhuanCut)//如果开启了大转角切
        {
            if (Bodaxian.name.Contains("Default"))
            {
                x = centenleft.localScale.x / 0.8f;
                y =  BodaxianWidth*1000 / Bodaxian.height * GlobalClass.PinhuaScale();
            }
            else
            {
                x = centenleft.localScale.x * 1000 / Bodaxian.width * GlobalClass.PinhuaScale();
                y = BodaxianWidth * 1000 / Bodaxian.height * GlobalClass.PinhuaScale();
            }
        }
        else
        {
            if (Bodaxian.name.Contains("Default"))
            {
                x = centenleft.localScale.x / 0.8f;

                y = 1;
            }
            else
            {
                x = centenleft.localScale.x * 1000 / Bodaxian.width * GlobalClass.PinhuaScale();

                y = 1;
            }
        }
        centenleft.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);

        //CenterRight
        centenright.localScale = new Vector3(centen.localScale.z, centenright.localScale.y, BodaxianWidth);
        centenright.localPosition = new Vector3((centenright.localScale.z + centen.localScale.x) / 2, 0, 0);
        // The right strip reuses the left strip's tiling because both have the same length.
        centenright.GetComponent<Renderer>().material.mainTextureScale = new Vector2(x, y);

        // The collider covers the center plus one corner width on each side, (w + 2*BodaxianWidth)
        // by (h + 2*BodaxianWidth); this object must have a BoxCollider.
        GetComponent<BoxCollider>().size = new Vector3(centen.localScale.x + leftup.localScale.x * 2, 0.01f, centen.localScale.z + leftup.localScale.z * 2);
    }
    /// <summary>
    /// 设置转角、边框、图片纹理
    /// </summary>
    void SetTexture()
    {
        // Repeat wrap makes tiling above 1 repeat the image. It is set on the texture asset
        // itself, so it affects every material using that texture; Zhuanjiao keeps its own wrap
        // mode.
        Bodaxian.wrapMode = TextureWrapMode.Repeat;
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

        //花片图纹理
        centen.GetComponent<Renderer>().material.mainTexture = Huapian;
    }
    /// <summary>
    /// Stores in ZF whatever ZFController returns for the center material.
    /// </summary>
    void SetZhuanFeng()
    {
        Material material = centen.GetComponent<MeshRenderer>().material;
        ZF=ZFController.Init.SetZhuanFeng(material);
    }
    /// <summary>
    /// The first check recomputes the layout when the size, the angle in the material or the corner
    /// width differs from the fields. Each recompute writes those same values back, so the check
    /// settles after one pass.
    /// </summary>
    void Update()
    {
        if (centen != null)
        {
            if (centen.transform.localScale.x != w || centen.transform.localScale.z != h || centen.GetComponent<MeshRenderer>().material.GetFloat("_Angle") != Angle || leftup.localScale.x != BodaxianWidth)
            {
                CalculationOfposition();
            }
            // On a new center texture, SetZhuanFeng reads the material before SetTexture replaces
            // the texture.
            if (centen.GetComponent<MeshRenderer>().material.mainTexture != Huapian)
            {
                SetZhuanFeng();
                SetTexture();
                CalculationOfposition();
            }
            // A new corner or border texture only needs textures and layout reapplied.
            if (leftup.GetComponent<Renderer>().material.mainTexture != Zhuanjiao
                || centenup.GetComponent<Renderer>().material.mainTexture != Bodaxian)
            {
                SetTexture();
                CalculationOfposition();
            }
        }
    }
}
