/*
 * Holds the ZhuanFeng settings picked in a panel and writes them as shader properties onto surface
 * materials. It records them in ModeClass.HaveZhuanFeng by surface name. Slider and toggle
 * callbacks update the fields. The overloads that apply the panel's own values only act once
 * UIApply has cleared isClose, while those taking a ZhuanFeng always apply it. At Start every
 * recorded surface is reset to the defaults, unless a plan is loading.
 */
using DG.Tweening;
using ModeStaticClass;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZFController : MonoBehaviour
{
    [Header("功能面板")]
    public RectTransform UIWindow;

    bool OpenChamfer = false;//是否打开倒角
    public Toggle ZFBtn;

    [Header("砖缝颜色")]
    public Color[] ZFColor;

    [Header("边角属性遮挡")]
    public GameObject Block;
    int ColorIndex = 0;

    /// <summary>
    /// These defaults (1, 0, 0, direction 2) are what RestZhuanFeng writes to every recorded
    /// surface at Start.
    /// </summary>
    int ZFWidth = 1; //砖缝宽度
    int TypeWidth = 0;//造型宽度
    int ZFType = 0; //造型类型
    public Text ZFWidthUnit;
    public Text TypeWidthUnit;

    public static ZFController Init;

    int TypeDirection = 2;//造型方向

    /// <summary>
    /// Starts true, so the SetZhuanFeng overloads that apply the panel's own values do nothing until
    /// UIApply has run; UIClose sets it back to true.
    /// </summary>
    bool isClose = true;

    public Color Color
    {
        get { return ZFColor[ColorIndex]; }
    }

    private void Awake()
    {
        if (Init == null)
        {
            Init = this;
        }
    }

    void Start()
    {
        RestZhuanFeng();
    }

    //砖缝字符串
    public string GetZFString()
    {
        return new ZhuanFeng(ZFWidth, ZFType, TypeWidth, TypeDirection, ColorIndex).ToString();
    }

    public ZhuanFeng GetZhuanFeng()
    {
        return new ZhuanFeng(ZFWidth, ZFType, TypeWidth, TypeDirection, ColorIndex);
    }

    #region UI

    public void ZFWidth_ValueChange(Slider sld)
    {
        // The slider value is floored, so 2.7 gives 2mm.
        ZFWidth = Mathf.FloorToInt(sld.value);
        ZFWidthUnit.text = ZFWidth.ToString() + "mm";
    }

    public void Color_ValueChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            ColorIndex = int.Parse(Tog.name);
            ConventionController.UserConvention.ZhuanFengColor = ZFColor[ColorIndex];
        }
    }

    public void TypeWidth_ValueChange(Slider sld)
    {
        TypeWidth = Mathf.FloorToInt(sld.value);
        TypeWidthUnit.text = TypeWidth.ToString() + "mm";
    }

    public void Type_ValueChange(Toggle Tog)
    {
        // Turning a type on selects it and hides Block. Turning off the current type resets ZFType
        // to 0 and shows Block, and turning off any other type does nothing. So switching from
        // type 1 to type 2 ends on 2 whichever event arrives first.
        if (Tog.isOn)
        {
            Block.SetActive(false);
            ZFType = int.Parse(Tog.name);
        }
        else if (ZFType == int.Parse(Tog.name))
        {
            Block.SetActive(true);
            ZFType = 0;
        }
    }

    public void Direction_ValueChange(Toggle Tog)
    {
        // The active direction toggle is locked until another one takes over.
        Tog.interactable = !Tog.isOn;
        if (Tog.isOn)
        {
            TypeDirection = int.Parse(Tog.name);
        }
    }

    #endregion

    #region 动画

    public RectTransform Show()
    {
        UIWindow.gameObject.SetActive(true);
        UIWindow.DOAnchorPos(new Vector2(-50, UIController.GetPanelPosY()), UIController.UIObject.AnimSpeed);

        return UIWindow;
    }

    void Close()
    {
        // The panel slides to Y 700, and only when the tween ends is it hidden and ZFBtn switched
        // off.
        UIWindow.DOAnchorPos(new Vector2(-50, 700), UIController.UIObject.AnimSpeed).OnComplete(() =>
        {
            UIWindow.gameObject.SetActive(false);
            ZFBtn.isOn = false;
        });
    }

    #endregion

    /// <summary>
    /// 重置砖缝初始状态
    /// </summary>
    void RestZhuanFeng()
    {
        // The keys are copied to a list first, so writing HaveZhuanFeng[item] does not change the
        // collection being looped over.
        if (!PlanController.IsLoadPlan)
        {
            List<string> SurfaceNames = new List<string>();
            SurfaceNames.AddRange(ModeClass.HaveZhuanFeng.Keys);
            foreach (var item in SurfaceNames)
            {
                Material SurfaceMaterial = ModeClass.GetGameObject(item).GetComponent<MeshRenderer>().material;
                SurfaceMaterial.SetFloat("_ZFWidth", ZFWidth);
                SurfaceMaterial.SetFloat("_TypeWidth", TypeWidth);
                SurfaceMaterial.SetFloat("_ZFType", ZFType);
                SurfaceMaterial.SetFloat("_TypeDirection", TypeDirection);
                SurfaceMaterial.SetColor("_ZFColor", ZFColor[ColorIndex]);
                ModeClass.HaveZhuanFeng[item] = new ZhuanFeng(ZFWidth, ZFType, TypeWidth, TypeDirection, ColorIndex);
            }
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void UIClose()
    {
        isClose = true;
        Close();
    }

    public void UIApply()
    {
        // Cleared before UpdateZF runs, so calls made during it already apply the panel values.
        isClose = false;
        ConventionController.UserConvention.UpdateZF();
        Close();
    }

    public void SetZhuanFeng(GameObject Target, bool Double = false)
    {
        if (isClose)
            return;

        Material SurfaceMaterial = Target.GetComponent<MeshRenderer>().material;
        // Double raises the width only when it is 1, so 1 becomes 2 and 3 stays 3. Only surfaces
        // already recorded get their record updated.
        SurfaceMaterial.SetFloat("_ZFWidth", Double && ZFWidth == 1 ? ZFWidth * 2 : ZFWidth);
        SurfaceMaterial.SetFloat("_TypeWidth", TypeWidth);
        SurfaceMaterial.SetFloat("_ZFType", ZFType);
        SurfaceMaterial.SetFloat("_TypeDirection", TypeDirection);
        SurfaceMaterial.SetColor("_ZFColor", ZFColor[ColorIndex]);

        if (ModeClass.HaveZhuanFeng.ContainsKey(Target.name))
        {
            ModeClass.HaveZhuanFeng[Target.name] = new ZhuanFeng(ZFWidth, ZFType, TypeWidth, TypeDirection, ColorIndex);
        }
            
    }

    /// <summary>
    /// Applies the given settings whatever isClose is, without touching HaveZhuanFeng.
    /// </summary>
    public void SetZhuanFeng(GameObject Target, ZhuanFeng ZF)
    {
        Material SurfaceMaterial = Target.GetComponent<MeshRenderer>().material;
        SurfaceMaterial.SetFloat("_ZFWidth", ZF.ZFWidth);
        SurfaceMaterial.SetFloat("_TypeWidth", ZF.TypeWidth);
        SurfaceMaterial.SetFloat("_ZFType", ZF.ZFType);
        SurfaceMaterial.SetFloat("_TypeDirection", ZF.TypeDirection);
        SurfaceMaterial.SetColor("_ZFColor", ZFColor[ZF.ColorIndex]);
    }

    public void SetZhuanFeng(Material SurfaceMaterial, ZhuanFeng ZF)
    {
        SurfaceMaterial.SetFloat("_ZFWidth", ZF.ZFWidth);
        SurfaceMaterial.SetFloat("_TypeWidth", ZF.TypeWidth);
        SurfaceMaterial.SetFloat("_ZFType", ZF.ZFType);
        SurfaceMaterial.SetFloat("_TypeDirection", ZF.TypeDirection);
        SurfaceMaterial.SetColor("_ZFColor", ZFColor[ZF.ColorIndex]);
    }

    /// <summary>
    /// 设置当前选中对象的转缝属性
    /// </summary>
    public ZhuanFeng SetZhuanFeng(Material SurfaceMaterial)
    {
        // While closed, the material is left unchanged and ZhuanFeng(0,0,0,0,0) is returned.
        if (isClose) return new ZhuanFeng(0, 0, 0, 0, 0);

        SurfaceMaterial.SetFloat("_ZFWidth", ZFWidth);
        SurfaceMaterial.SetFloat("_TypeWidth", TypeWidth);
        SurfaceMaterial.SetFloat("_ZFType", ZFType);
        SurfaceMaterial.SetFloat("_TypeDirection", TypeDirection);
        SurfaceMaterial.SetColor("_ZFColor", ZFColor[ColorIndex]);
        return new ZhuanFeng(ZFWidth, ZFType, TypeWidth, TypeDirection, ColorIndex);
    }

    /// <summary>
    /// 设置所有打开转缝的砖缝属性
    /// </summary>
    public void SetAllZhuanFeng()
    {
        List<string> SurfaceNames = new List<string>();
        SurfaceNames.AddRange(ModeClass.HaveZhuanFeng.Keys);

        foreach (var item in SurfaceNames)
        {
            Material SurfaceMaterial = ModeClass.GetGameObject(item).GetComponent<MeshRenderer>().material;

            // Only surfaces whose material has _OpenZF equal to 1 are updated, whatever isClose
            // is.
            if (SurfaceMaterial.GetFloat("_OpenZF") == 1)
            {
                SurfaceMaterial.SetFloat("_ZFWidth", ZFWidth);
                SurfaceMaterial.SetFloat("_TypeWidth", TypeWidth);
                SurfaceMaterial.SetFloat("_ZFType", ZFType);
                SurfaceMaterial.SetFloat("_TypeDirection", TypeDirection);
                SurfaceMaterial.SetColor("_ZFColor", ZFColor[ColorIndex]);
                ModeClass.HaveZhuanFeng[item] = new ZhuanFeng(ZFWidth, ZFType, TypeWidth, TypeDirection, ColorIndex);
            }
        }
    }
}
