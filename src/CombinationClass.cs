/*
 * Builds a combination tile in the room. A template from the brand's bundle is placed under the
 * combination or corner camera, products are laid on its numbered slots, and the camera's picture
 * is saved as a new product. CreatCombinationMode must run first, because ChangeTexture and
 * SaveCombination do nothing without a template. ClearCombination removes the template and resets
 * the slot choice. Type decides which camera holds the template and which folder and product list
 * the save goes to.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 组合铺贴编辑：花片模版放在组合摄像机下，转角波打线模版放在转角摄像机下（波打线摄像机拍它的波打线部分）。
/// The templates (CombinationMode) come from the brand's combination bundles, which UIController
/// keeps in TextureAssetBundles under their names. Picking a product while IsChangeTexture is on
/// lays it on the template's part being edited.
/// </summary>
public class CombinationClass : MonoBehaviour
{
    public static CombinationClass CmbObject;

    /// <summary>
    /// 当前的组合类型
    /// </summary>
    [System.NonSerialized]
    public CombinationType Type = CombinationType.huapian;
    /// <summary>
    /// 组合编辑打开时，选中的产品放到组合上
    /// </summary>
    [System.NonSerialized]
    public bool IsChangeTexture = false;
    /// <summary>
    /// 选中的产品是保存的组合或转角波打线（LoadProduct 设置）
    /// </summary>
    [System.NonSerialized]
    public bool IsChangedTexture = false;
    //当前模版
    private GameObject CmbMode;
    //正在编辑的产品位（模版贴图材质中的序号）
    private int EditIndex = 0;

    void Awake()
    {
        CmbObject = this;
    }

    /// <summary>
    /// 加载组合模版
    /// </summary>
    public void CreatCombinationMode(string name)
    {
        // Any earlier template is removed first, so only one is open at a time and editing starts
        // again at slot 0.
        ClearCombination();
        AssetBundle bundle;
        if (!UIController.UIObject.TextureAssetBundles.TryGetValue(name, out bundle))
        {
            UguiMessageBox.Show("提示", "缺少文件，加载失败");
            return;
        }
        GameObject go = Instantiate(bundle.LoadAsset(name)) as GameObject;
        go.name = name;
        go.transform.SetParent(Type == CombinationType.huapian ? PublicModeClass.UserMode.CombinationCamera : PublicModeClass.UserMode.ZhuanjiaoCamera);
        go.transform.localScale = new Vector3(1f, 1f, 1f);
        go.transform.localPosition = new Vector3(0f, 0f, 5f);
        CmbMode = go;
    }

    /// <summary>
    /// 选择要编辑的产品位（按钮名为序号）
    /// </summary>
    public void ChangePart(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Toggle names are slot numbers, and int.Parse throws on any other name. Switching a
            // toggle off leaves the choice unchanged.
            EditIndex = int.Parse(Tog.name);
        }
    }

    /// <summary>
    /// 所选产品放到正在编辑的产品位上
    /// </summary>
    public void ChangeTexture()
    {
        if (CmbMode == null)
            return;
        // Only materials with the Unlit/Texture shader count as slots, so slot 1 is the second
        // such material even when other materials sit between.
        List<Material> slots = new List<Material>();
        Material[] mats = CmbMode.GetComponent<MeshRenderer>().materials;
        for (int i = 0; i < mats.Length; i++)
        {
            if (mats[i].shader.name == "Unlit/Texture")
            {
                slots.Add(mats[i]);
            }
        }
        // A slot number beyond the template's slot count is ignored.
        if (EditIndex < slots.Count)
        {
            slots[EditIndex].mainTexture = TextureController.UserTexture.SelectTexture;
        }
    }

    /// <summary>
    /// 保存组合：拍下模版，存为自定义组合（花片）或转角波打线的图片（模版名@产品$产品），
    /// 产品列表的对应菜单随之刷新，保存的组合就可以像产品一样铺到面上
    /// </summary>
    public void SaveCombination()
    {
        if (CmbMode == null)
            return;
        Transform CameraObject = Type == CombinationType.huapian ? PublicModeClass.UserMode.CombinationCamera : PublicModeClass.UserMode.ZhuanjiaoCamera;
        // Reads what the camera last rendered into its target texture; with no target texture, a
        // new 512×512 one is read.
        RenderTexture rt = CameraObject.GetComponent<Camera>().targetTexture ?? new RenderTexture(512, 512, 24);
        RenderTexture.active = rt;
        Texture2D texture = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0, false);
        RenderTexture.active = null;
        List<string> names = new List<string>();
        foreach (Material mat in CmbMode.GetComponent<MeshRenderer>().materials)
        {
            if (mat.shader.name == "Unlit/Texture" && mat.mainTexture != null)
            {
                names.Add(mat.mainTexture.name);
            }
        }
        string dir = Type == CombinationType.huapian ? GlobalClass.GetZDYHP_Path() : GlobalClass.GetZJBDX_Path();
        // The file name records the template and its products: hp01 with products A and B saves as
        // hp01@A$B.jpg.
        File.WriteAllBytes(dir + "/" + CmbMode.name + "@" + string.Join("$", names.ToArray()) + ".jpg", texture.EncodeToJPG());
        if (Type == CombinationType.huapian)
        {
            LoadProduct.LoadProductObject.RefreshZDYHP();
        }
        else
        {
            LoadProduct.LoadProductObject.RefreshZJBDX();
        }
    }

    /// <summary>
    /// 关闭组合编辑：去掉模版
    /// </summary>
    public void ClearCombination()
    {
        if (CmbMode != null)
        {
            Destroy(CmbMode);
            CmbMode = null;
        }
        EditIndex = 0;
    }
}
