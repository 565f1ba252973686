/*
 * Loads a tiling template from an asset bundle under the convention camera, keeps it supplied with
 * the selected product texture and joint colour, and reads the camera's render texture back into a
 * named Texture2D. SetConvention swaps templates and starts LoadAssetMode as a coroutine. Once the
 * object exists, CvMode is set and the stored joint colour, selected texture and template scales
 * are applied to it. UpdateZF and the ZhuanFengColor setter push joint changes, and UpdateTexture
 * waits a frame before CreatConventionTexture copies the render. ConventionTexture is cleared
 * whenever the template, texture or colour changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ConventionController : MonoBehaviour {
    /// <summary>
    /// Scale Width
    /// </summary>
    public float WidthScale;
    /// <summary>
    /// Scale Height
    /// </summary>
    public float HeightScale;
    /// <summary>
    /// 输出Texture
    /// </summary>
    public Texture2D ConventionTexture;
    /// <summary>
    /// Set from the selected texture's name and used by CreatConventionTexture to build the output
    /// name; it stays empty until a texture is applied.
    /// </summary>
    private string ProductName;//产品名字
    /// <summary>
    /// 是否为固定砖缝或无砖缝
    /// </summary>
    [System.NonSerialized]
    public bool ModeNoZhuanFeng = true;
    /// <summary>
    /// 砖缝颜色
    /// </summary>
    private Color _zhuanfengcolor;
    /// <summary>
    /// Write-only property: the colour is always stored, but it is pushed to a template only when
    /// one is loaded. A colour set before a load finishes is applied at the end of LoadAssetMode
    /// instead.
    /// </summary>
    public Color ZhuanFengColor
    {
        set
        {
            _zhuanfengcolor = value;
            if (CvMode != null)
            {
                CvMode.GetComponent<ConventionMode>().SetZhuanfengcolor(_zhuanfengcolor);
                // The stored output no longer matches the new joint colour, so it is dropped.
                ConventionTexture = null;
            }
        }
    }
    /// <summary>
    /// 当前加载的模版
    /// </summary>
    public GameObject CvMode;
    /// <summary>
    /// The template load still running, stopped when another template is chosen before it ends
    /// </summary>
    private Coroutine LoadingMode;
    /// <summary>
    /// 常规铺贴
    /// </summary>
    public static ConventionController UserConvention;

    void Awake()
    {
        // Each Awake overwrites the static, so the last instance woken is the one other
        // controllers reach.
        UserConvention = this;
    }
    // Use this for initialization
    void Start () {
        _zhuanfengcolor = ZFController.Init.Color;
        SetConvention("cg01");//加载默认效果图
    }
    private void OnDestroy()
    {
        ConventionTexture = null;
    }
    /// <summary>
    /// 加载页面
    /// </summary>
    public void SetConvention(string name)
    {
        //卸载不规则模版引用的纹理
        if(IrregularController.UserIrregular.IrregularTexture != null)
        {
            IrregularController.UserIrregular.IrregularTexture = null;
        }
        if (CvMode != null)
        {
            // Choosing the template already shown returns early, so nothing is reloaded and no new
            // coroutine starts.
            if (CvMode.name != name)
            {
                Destroy(CvMode);
                CvMode = null;
                ConventionTexture = null;
                // Frees the destroyed template's assets, now that nothing refers to them.
                Resources.UnloadUnusedAssets();
            }
            else
            {
                return;
            }
        }
        // Loading runs as a coroutine, so CvMode stays null until the bundle arrives; calls such
        // as UpdateZF made before then find no template. A load still running for an earlier
        // choice is stopped, so only the template chosen last is made.
        if (LoadingMode != null)
        {
            StopCoroutine(LoadingMode);
        }
        LoadingMode = StartCoroutine(LoadAssetMode(name, GlobalClass.GetAssetBunlde_Path()+"/"+name));
    }
    IEnumerator LoadAssetMode(string realName, string path)
    {
        WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(path));
        yield return LoadAsset;
        if (string.IsNullOrEmpty(LoadAsset.error))
        {
            GameObject go = Instantiate(LoadAsset.assetBundle.LoadAsset(realName)) as GameObject;
            // Unload(false) releases the bundle but keeps the instantiated object and the assets
            // it uses alive.
            LoadAsset.assetBundle.Unload(false);
            go.name = realName;
            go.transform.SetParent(PublicModeClass.UserMode.ConventionCamera);
            go.transform.localScale = new Vector3(1f, 1f, 1f);
            // Placed five units in front of the convention camera in its local space, so that
            // camera renders it.
            go.transform.localPosition = new Vector3(0f, 0f, 5f);
            ModeNoZhuanFeng = go.GetComponent<ConventionMode>().NoZhuanFeng;
            CvMode = go;
            ConventionMode cm = CvMode.GetComponent<ConventionMode>();
            if (TextureController.UserTexture.SelectTexture != null)
            {
                cm.SetTexture(TextureController.UserTexture.SelectTexture);
                ProductName = TextureController.UserTexture.SelectTexture.name;
                ConventionTexture = null;
            }
            // Applies the colour that was stored while no template existed.
            cm.SetZhuanfengcolor(_zhuanfengcolor);
            WidthScale = cm.WidthScale;
            HeightScale = cm.HeightScale;
            if (cm.DynamicZF)
            {
                //更改主背景颜色
                if(realName == "cg22" || realName == "cg23" || realName == "cg15")
                {
                    for (int i = 0; i < cm.Zhuan.GetComponent<MeshRenderer>().materials.Length; i++)
                    {
                        if (cm.Zhuan.GetComponent<MeshRenderer>().materials[i].shader.name == "MyShader/Zhuan")
                        {
                            cm.Zhuan.GetComponent<MeshRenderer>().materials[i].SetFloat("_ZFWidth", 4);
                            cm.Zhuan.GetComponent<MeshRenderer>().materials[i].SetVector("_ZFColor", ZFController.Init.ZFColor[1]);
                        }
                    }
                }
                // Rebuilds the render texture for templates whose joints are drawn dynamically.
                TextureController.UserTexture.CreatConventionRT(true);
            }
            // A template with joints that are neither absent nor dynamic has fixed joints, so the
            // user is told only the colour can change.
            if (CvMode.GetComponent<ConventionMode>().NoZhuanFeng == false && CvMode.GetComponent<ConventionMode>().DynamicZF == false)
            {
                UguiNoticeBox.Show("这个模板的砖缝是固定的，所以只能调整砖缝颜色");
            }
            if(realName=="cg03"|| realName == "cg04")
            {
                UguiNoticeBox.Show("这个模版需要两块互为镜像的产品才可以实现效果");
            }
        }
        else
        {
            UguiMessageBox.Show("提示","缺少文件，加载失败");
        }
        // Runs on both the success and the error path, releasing the request.
        LoadAsset.Dispose();
    }
    public void setModeTexture()
    {
        if(CvMode != null)
        {
            CvMode.GetComponent<ConventionMode>().SetTexture(TextureController.UserTexture.SelectTexture);
            ProductName = TextureController.UserTexture.SelectTexture.name;
            ConventionTexture = null;
        }
    }
    public void UpdateZF()
    {
        // Dynamic joints are rebuilt on the template's Zhuan object. Fixed joints only get the
        // current colour again through the setter, and templates without joints are left
        // unchanged.
        if (CvMode.GetComponent<ConventionMode>().DynamicZF)
        {
            ZFController.Init.SetZhuanFeng(CvMode.GetComponent<ConventionMode>().Zhuan,true);
            StartCoroutine(UpdateTexture());
        }
        else if (CvMode.GetComponent<ConventionMode>().NoZhuanFeng == false)
        {
            ZhuanFengColor = ZFController.Init.Color;
            StartCoroutine(UpdateTexture());
        }
    }
    IEnumerator UpdateTexture()
    {
        // Waits one frame so the camera renders the updated template before its target is read
        // back.
        yield return null;
        CreatConventionTexture();
    }
    /// <summary>
    /// 创建Texturview
    /// </summary>
    public Texture2D CreatConventionTexture()
    {
        // Returns null when no template is loaded or the camera has no target texture.
        if(CvMode != null&& PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture != null)
        {
            ConventionTexture = GetRTPixels(PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture);
            if(!string.IsNullOrEmpty(ProductName))
            {
                //目标格式： 常规铺贴@模板名@产品名@砖缝
                if (ProductName.Split(new char[] { '@' }).Length == 1)
                {
                    ConventionTexture.name = "常规铺贴@" + CvMode.name + "@" + ProductName;
                }
                else
                {
                    ConventionTexture.name = ProductName;
                }
                if (CvMode.GetComponent<ConventionMode>().DynamicZF)
                {
                    ConventionTexture.name += "@" + ZFController.Init.GetZFString();
                }
                else if(CvMode.GetComponent<ConventionMode>().NoZhuanFeng == false)
                {
                    // Fixed-joint templates append the colour written with four decimals, so
                    // outputs with different colours get different names.
                    ConventionTexture.name += "@" + _zhuanfengcolor.ToString("0.0000");
                }
            }
            return ConventionTexture;
        }
        return null;
    }
    /// <summary>
    /// 为了保证平铺出来的质量比较好
    /// </summary>
    private Texture2D GetRTPixels(RenderTexture rt)
    {
        // ReadPixels copies from the active render texture, so rt is made active first and reset
        // afterwards.
        RenderTexture.active = rt;
        Texture2D texture = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, true);
        texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0, true);
        RenderTexture.active = null;
        // Anisotropic filtering, trilinear sampling and a negative mip bias keep the tiled texture
        // sharp at grazing angles. Apply uploads the pixels and builds the mipmaps.
        texture.anisoLevel = 16;
        texture.mipMapBias = -0.5f;
        texture.filterMode = FilterMode.Trilinear;
        texture.Apply();
        return texture;
    }
}
