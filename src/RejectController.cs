/*
 * Holds the floor reflection, wall reflection and shadow settings and writes them to every surface
 * of the current room. Values come in three ways: InitializeReject when the room opens,
 * SetReflectionAndShadow when a plan is restored, and the three control handlers. Each path stores
 * the values and then calls Apply. UpdateUI copies the values into the controls while SetValue is
 * raised, so the change callbacks from those writes return early.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 反射和阴影面板：地面和墙面的反射强度，以及是否显示阴影，作用到房间的所有面上。
/// The floor surfaces (tag floor) take the floor depth and the other surfaces the wall depth, as
/// the shader values _ReflectionDepth and _Shadow.
/// </summary>
public class RejectController : MonoBehaviour
{
    public static RejectController Init;

    [Header("功能面板")]
    public RectTransform UIWindow;
    public Toggle RejectBtn;
    public Slider FloorSlider;
    public Slider WallSlider;
    public Toggle ShadowToggle;

    //地面反射强度
    public float FloorReflectionDepth = 0.3f;
    //墙面反射强度
    public float WallReflectionDepth = 0f;
    //是否显示阴影
    public bool IsEnableShadow = true;

    // Set while the values are written into the controls, so those writes are not taken as edits.
    bool SetValue = false;

    void Awake()
    {
        Init = this;
    }

    /// <summary>
    /// 房间打开时：把当前设置显示在面板上并作用到房间
    /// </summary>
    public void InitializeReject()
    {
        UpdateUI();
        Apply();
    }

    public RectTransform ShowWindow()
    {
        UIWindow.gameObject.SetActive(true);
        // The panel slides to the height given by UIController, and UIClose slides it back to 700.
        UIWindow.DOAnchorPosY(UIController.GetPanelPosY(), UIController.UIObject.AnimSpeed);
        return UIWindow;
    }

    public void UIClose()
    {
        UIWindow.DOAnchorPosY(700, UIController.UIObject.AnimSpeed).OnComplete(() =>
        {
            UIWindow.gameObject.SetActive(false);
            // The button is unchecked only after the panel has slid away and been hidden.
            RejectBtn.isOn = false;
        });
    }

    /// <summary>
    /// 设置反射和阴影（还原方案时）
    /// </summary>
    public void SetReflectionAndShadow(float FloorDepth, float WallDepth, bool Shadow)
    {
        FloorReflectionDepth = FloorDepth;
        WallReflectionDepth = WallDepth;
        IsEnableShadow = Shadow;
        UpdateUI();
        Apply();
    }

    public void FloorReflection_ValueChange(Slider sld)
    {
        if (SetValue)
            return;
        FloorReflectionDepth = sld.value;
        Apply();
    }

    public void WallReflection_ValueChange(Slider sld)
    {
        if (SetValue)
            return;
        WallReflectionDepth = sld.value;
        Apply();
    }

    public void Shadow_ValueChange(Toggle Tog)
    {
        if (SetValue)
            return;
        IsEnableShadow = Tog.isOn;
        Apply();
    }

    void UpdateUI()
    {
        // Without the guard, setting the floor slider would call its handler and Apply the old
        // wall value before WallSlider is updated.
        SetValue = true;
        FloorSlider.value = FloorReflectionDepth;
        WallSlider.value = WallReflectionDepth;
        ShadowToggle.isOn = IsEnableShadow;
        SetValue = false;
    }

    void Apply()
    {
        // Only direct children of the room's parent object are checked, and only those on the
        // House layer are changed.
        Transform Room = ModeStaticClass.ModeClass.transform.parent;
        for (int i = 0; i < Room.childCount; i++)
        {
            GameObject Surface = Room.GetChild(i).gameObject;
            if (Surface.layer == LayerMask.NameToLayer("House"))
            {
                Material material = Surface.GetComponent<MeshRenderer>().material;
                // Surfaces tagged floor take the floor depth, and all other House surfaces take
                // the wall depth.
                material.SetFloat("_ReflectionDepth", Surface.tag == "floor" ? FloorReflectionDepth : WallReflectionDepth);
                // The shader receives 1 for shadows on and 0 for off.
                material.SetFloat("_Shadow", IsEnableShadow ? 1 : 0);
            }
        }
    }
}
