/*
 * Keeps one template at a time under the irregular camera and turns its rendering into a tiling
 * texture. CreatMode clears the last template, builds the named one from its bundle, sets its
 * grout colour and scale, and fills its product slots with the selected product; SetTexture and
 * SetNFaceList refill the slots later. UpdateRenderTexture sizes the camera's target from Width
 * and Height, and GetIrregularTexture reads that target back into IrregularTexture under a name
 * that lists the template and its products. ClearIrregular drops both the template and the
 * texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 不规则铺贴编辑：模版（IrregularMode）放在不规则摄像机下，摄像机把它渲染成纹理，
/// GetIrregularTexture 把这张纹理取出来给铺贴用。
/// The templates come from the brand's irregular bundles, which UIController keeps in
/// TextureAssetBundles under their names.
/// </summary>
public class IrregularController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recent instance to wake.
    /// </summary>
    public static IrregularController UserIrregular;

    /// <summary>
    /// 当前模版，没有时为空
    /// </summary>
    [System.NonSerialized]
    public GameObject UIMode;
    /// <summary>
    /// 模版一个循环的宽和高（mm，乘以 SizeScaleValue）
    /// </summary>
    [System.NonSerialized]
    public int Width;
    [System.NonSerialized]
    public int Height;
    /// <summary>
    /// Reset to 1 by CreatMode before each new template.
    /// </summary>
    [System.NonSerialized]
    public float SizeScaleValue = 1;
    /// <summary>
    /// 砖缝的缩放：一个模版循环里的砖数。模版自己画了砖缝时为零，面上不再加砖缝。
    /// </summary>
    [System.NonSerialized]
    public Vector2 ModeScale = Vector2.zero;
    /// <summary>
    /// 取出的铺贴纹理和它的名字（不规则铺贴@模版@产品$产品…）
    /// </summary>
    [System.NonSerialized]
    public Texture2D IrregularTexture;
    [System.NonSerialized]
    public string IrregularCN = string.Empty;

    void Awake()
    {
        UserIrregular = this;
    }

    /// <summary>
    /// 加载模版
    /// </summary>
    public void CreatMode(string name)
    {
        // Clearing first means a failed load leaves no template.
        ClearIrregular();
        AssetBundle bundle;
        if (!UIController.UIObject.TextureAssetBundles.TryGetValue(name, out bundle))
        {
            UguiMessageBox.Show("提示", "缺少文件，加载失败");
            return;
        }
        // The template's Awake reports its size, so the size of the last one is cleared first.
        SizeScaleValue = 1;
        // The asset inside the bundle has the same name as its key.
        GameObject go = Instantiate(bundle.LoadAsset(name)) as GameObject;
        go.name = name;
        go.transform.SetParent(PublicModeClass.UserMode.IrregularCamera);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        // Five units in front of the camera, in its local space.
        go.transform.localPosition = new Vector3(0f, 0f, 5f);
        UIMode = go;
        IrregularMode mode = go.GetComponent<IrregularMode>();
        mode.SetZhuanFengColor(ZFController.Init.Color);
        // A template that draws its own grout lines (an Unlit/Color material) needs none on the
        // surface; the others get the surface grout once per tile of the template.
        ModeScale = mode.Scale;
        Material[] mats = go.transform.Find("Zhuan").GetComponent<MeshRenderer>().materials;
        // A single Unlit/Color material is enough to set ModeScale to zero.
        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i].shader.name == "Unlit/Color")
            {
                ModeScale = Vector2.zero;
            }
        }
        // The slots are filled only when a product is selected; otherwise the template keeps its
        // own pictures.
        if (TextureController.UserTexture.SelectTexture != null)
        {
            // The text before the first '@' of the selected name is its kind; a combined product
            // or a ZJBDX series is refused, and the irregular edit is cancelled through
            // UIController.
            if (TextureController.UserTexture.SelectTextureName.Split('@')[0] == "组合铺贴" || LoadProduct.LoadProductObject.XilieName == "ZJBDX")
            {
                UguiNoticeBox.Show("组合及转角波打线自定义产品不能应用于不规则铺贴");
                UIController.UIObject.Irregular_Canel();
                return;
            }
            SetTexture();
        }
    }

    /// <summary>
    /// 模版的每个产品位都换成所选的产品
    /// </summary>
    public void SetTexture()
    {
        if (UIMode == null)
            return;
        IrregularMode mode = UIMode.GetComponent<IrregularMode>();
        List<int> indexs;
        // GetTextures returns the slot indexes through the out list, and every slot gets the same
        // texture.
        mode.GetTextures(out indexs);
        for (int i = 0; i < indexs.Count; i++)
        {
            mode.SetTexture(TextureController.UserTexture.SelectTexture, indexs[i]);
        }
    }

    /// <summary>
    /// 一石N面：产品的各个面依次放到模版的产品位上
    /// </summary>
    public void SetNFaceList(List<ProductData> Faces)
    {
        if (UIMode == null)
            return;
        // The list is copied, so later changes by the caller do not reach the coroutine.
        StartCoroutine(LoadFaces(new List<ProductData>(Faces)));
    }

    IEnumerator LoadFaces(List<ProductData> Faces)
    {
        IrregularMode mode = UIMode.GetComponent<IrregularMode>();
        List<int> indexs;
        mode.GetTextures(out indexs);
        // Faces go to slots in order and extras on either side are left out: three faces and five
        // slots fill only the first three slots.
        for (int i = 0; i < indexs.Count && i < Faces.Count; i++)
        {
            // Each face file is loaded in turn, and the coroutine waits for each before the next.
            WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(Faces[i].PavPath));
            yield return LoadTexture;
            // UIMode is checked again because the template can be cleared while a file loads.
            if (string.IsNullOrEmpty(LoadTexture.error) && UIMode != null)
            {
                Texture2D tex = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                // Named after the product id, so GetIrregularTexture lists ids in the texture's
                // name.
                tex.name = Faces[i].Id;
                mode.SetTexture(tex, indexs[i]);
            }
        }
    }

    /// <summary>
    /// 按模版大小重建不规则摄像机的渲染纹理（长边不超过 2000）
    /// </summary>
    public void UpdateRenderTexture()
    {
        if (Width <= 0 || Height <= 0)
            return;
        // Example: 5000 x 2500 gives scale 0.4 and a 2000 x 1000 target, while 800 x 600 keeps
        // scale 1.
        float scale = Mathf.Min(1f, 2000f / Mathf.Max(Width, Height));
        RenderTexture rt = new RenderTexture(Mathf.Max(1, Mathf.FloorToInt(Width * scale)), Mathf.Max(1, Mathf.FloorToInt(Height * scale)), 0);
        rt.anisoLevel = 16;
        rt.filterMode = FilterMode.Trilinear;
        PublicModeClass.UserMode.IrregularCamera.GetComponent<Camera>().targetTexture = rt;
    }

    /// <summary>
    /// 取出模版的铺贴纹理
    /// </summary>
    public void GetIrregularTexture()
    {
        RenderTexture rt = PublicModeClass.UserMode.IrregularCamera.GetComponent<Camera>().targetTexture;
        if (UIMode == null || rt == null)
            return;
        // ReadPixels reads from the active render texture, so the target is made active only for
        // the read and then reset.
        RenderTexture.active = rt;
        Texture2D texture = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, true);
        texture.ReadPixels(new Rect(0, 0, texture.width, texture.height), 0, 0, true);
        RenderTexture.active = null;
        texture.anisoLevel = 16;
        texture.filterMode = FilterMode.Trilinear;
        texture.Apply();
        // 目标格式： 不规则铺贴@模版名@产品名$产品名
        List<int> indexs;
        List<Texture2D> textures = UIMode.GetComponent<IrregularMode>().GetTextures(out indexs);
        List<string> names = new List<string>();
        for (int i = 0; i < textures.Count; i++)
        {
            // Empty slots are skipped and repeats are listed once: the same product in four slots
            // adds one name.
            if (textures[i] != null && !names.Contains(textures[i].name))
            {
                names.Add(textures[i].name);
            }
        }
        // Example: template T with products A and B gives "不规则铺贴@T@A$B".
        IrregularCN = "不规则铺贴@" + UIMode.name + "@" + string.Join("$", names.ToArray());
        texture.name = IrregularCN;
        IrregularTexture = texture;
    }

    /// <summary>
    /// 关闭不规则铺贴：去掉模版和取出的纹理
    /// </summary>
    public void ClearIrregular()
    {
        if (UIMode != null)
        {
            Destroy(UIMode);
            UIMode = null;
        }
        // IrregularCN keeps its last value.
        IrregularTexture = null;
    }
}
