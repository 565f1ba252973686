/*
 * Places, sizes and moves one product tile on a wall or floor. SetUp for a new tile, or Start with
 * IsLoadPlan for a restored one, records the picture's pixel size in OriginalScale, and until then
 * ApplyScale does nothing. The width and height setters, the two resets and IsLockUV all end in
 * ApplyScale, which turns the millimetre size into the transform's scale and the picture's tiling.
 * Update follows one left-button press at a time and tells a click from a drag by a one-pixel
 * move.
 */
using UnityEngine;

/// <summary>
/// 创意铺贴：贴在墙面或地面上的一块产品（子物体 Zhuan 显示产品图片）。
/// DefaultScale holds its size in mm (x width, z height); a tile starts at its picture's size,
/// 1 px = 1 mm. Without IsLockUV the picture keeps its real size and repeats over the tile; with it
/// the picture stretches with the tile. A click selects it (ModeBase) and opens its settings; a drag
/// moves it over the surfaces unless IsLockPosition.
/// </summary>
public class DragMode : MonoBehaviour
{
    /// <summary>
    /// 选中的创意铺贴
    /// </summary>
    public static DragMode ModeBase;

    /// <summary>
    /// 由方案还原：Start 时用下面存下的值，砖缝由 ZFIndex、ZFColorIndex 和 ChamferId 得出
    /// </summary>
    [System.NonSerialized]
    public bool IsLoadPlan = false;
    /// <summary>
    /// Read only in Start of a restored tile: 1 to 5 pick a grout width, and any other value leaves
    /// the width at 0.
    /// </summary>
    [System.NonSerialized]
    public int ZFIndex;
    [System.NonSerialized]
    public int ZFColorIndex;
    [System.NonSerialized]
    public string ChamferId = string.Empty;
    /// <summary>
    /// SetWidth and SetHeight keep y as it is, and ApplyScale ignores it and keeps the transform's
    /// own y scale.
    /// </summary>
    [System.NonSerialized]
    public Vector3 DefaultScale = Vector3.one;
    /// <summary>
    /// Written to the material's _Angle only in Start, when a plan is restored.
    /// </summary>
    [System.NonSerialized]
    public float Angle;
    /// <summary>
    /// Stops only dragging; a click still selects the tile and opens its settings.
    /// </summary>
    [System.NonSerialized]
    public bool IsLockPosition = false;

    //产品图片本身的大小（mm）
    private Vector3 OriginalScale = Vector3.zero;
    private bool _isLockUV = false;
    private bool _isZhuanFeng = false;
    //按下时是否点在这块上，以及是否拖动了
    private bool IsPress = false;
    private bool IsDragged = false;
    private Vector3 DownPosition;

    /// <summary>
    /// The setter reapplies the scale at once, so the picture switches between repeating and
    /// stretched right away.
    /// </summary>
    public bool IsLockUV
    {
        get { return _isLockUV; }
        set
        {
            _isLockUV = value;
            ApplyScale();
        }
    }

    /// <summary>
    /// 是否显示砖缝（用砖缝面板当前的设置）
    /// </summary>
    public bool IsZhuanFeng
    {
        get { return _isZhuanFeng; }
        set
        {
            _isZhuanFeng = value;
            // Renderer.material gives this renderer its own material instance, so the grout switch
            // changes only this tile.
            Material material = Zhuan.GetComponent<MeshRenderer>().material;
            material.SetFloat("_OpenZF", value ? 1 : 0);
            if (value)
            {
                // Only turning grout on pushes the panel's current settings; turning it off just
                // sets _OpenZF to 0.
                ZFController.Init.SetZhuanFeng(Zhuan.gameObject, false);
            }
        }
    }

    Transform Zhuan
    {
        // Looked up by name on every use and not cached.
        get { return transform.Find("Zhuan"); }
    }

    void Start()
    {
        if (IsLoadPlan)
        {
            Texture tex = Zhuan.GetComponent<MeshRenderer>().material.mainTexture;
            // The picture's pixel size becomes the size in mm, with y held at 1.
            OriginalScale = new Vector3(tex.width, 1, tex.height);
            Material material = Zhuan.GetComponent<MeshRenderer>().material;
            material.SetFloat("_Angle", Angle);
            // The same index mapping as the surfaces of a 4.0 plan.
            int ZhuanFengWidth = 0;
            int ZhuanFengType = 0;
            int ZFTypewidth = 10;
            int ZFTypedirection = 2;
            // For example ZFIndex 3 gives width 10, while 0 or 6 falls through and keeps 0.
            switch (ZFIndex)
            {
                case 1:
                    ZhuanFengWidth = 3;
                    break;
                case 2:
                    ZhuanFengWidth = 6;
                    break;
                case 3:
                    ZhuanFengWidth = 10;
                    break;
                case 4:
                    ZhuanFengWidth = 15;
                    break;
                case 5:
                    ZhuanFengWidth = 1;
                    break;
            }
            // Id "1" sets type 1 and keeps direction 2; "2" sets type 1 and direction 0; any other
            // id keeps type 0 and direction 2.
            switch (ChamferId)
            {
                case "1":
                    ZhuanFengType = 1;
                    break;
                case "2":
                    ZhuanFengType = 1;
                    ZFTypedirection = 0;
                    break;
            }
            ZFController.Init.SetZhuanFeng(material, new ZhuanFeng(ZhuanFengWidth, ZhuanFengType, ZFTypewidth, ZFTypedirection, ZFColorIndex));
            // DefaultScale came from the plan before Start, and OriginalScale is now set, so this
            // call sizes the tile.
            ApplyScale();
        }
    }

    /// <summary>
    /// 放到点中的面上：贴着面，大小为产品图片的大小
    /// </summary>
    public void SetUp(RaycastHit hit)
    {
        gameObject.layer = LayerMask.NameToLayer("Pinhua");
        // The small lift along the normal keeps the tile just off the surface; setting up to the
        // normal makes local x and z lie along the surface.
        transform.position = hit.point + hit.normal * 0.001f;
        transform.up = hit.normal;
        Texture tex = Zhuan.GetComponent<MeshRenderer>().material.mainTexture;
        OriginalScale = new Vector3(tex.width, 1, tex.height);
        // A new tile starts at the picture's size: a picture 600 px wide gives DefaultScale.x 600
        // and a local x scale of 0.6.
        DefaultScale = OriginalScale;
        ApplyScale();
    }

    public void SetWidth(float width)
    {
        DefaultScale = new Vector3(width, DefaultScale.y, DefaultScale.z);
        ApplyScale();
    }

    public void SetHeight(float height)
    {
        DefaultScale = new Vector3(DefaultScale.x, DefaultScale.y, height);
        ApplyScale();
    }

    /// <summary>
    /// 宽度恢复为产品图片的宽度
    /// </summary>
    public float ResetWidth()
    {
        SetWidth(OriginalScale.x);
        // Returns the new width so the caller can show it.
        return DefaultScale.x;
    }

    public float ResetHeight()
    {
        SetHeight(OriginalScale.z);
        return DefaultScale.z;
    }

    void ApplyScale()
    {
        // Nothing to size before the picture's own size is known (SetUp or Start).
        if (OriginalScale == Vector3.zero)
            return;
        // Example: size (1200, 1, 600) with a 600 x 600 picture gives local scale (1.2, y, 0.6);
        // unlocked the texture scale is (2, 1), so the picture repeats twice across, while locked
        // it is (1, 1) and the picture stretches.
        transform.localScale = new Vector3(DefaultScale.x / 1000f, transform.localScale.y, DefaultScale.z / 1000f);
        Zhuan.GetComponent<MeshRenderer>().material.mainTextureScale = IsLockUV ? Vector2.one : new Vector2(DefaultScale.x / OriginalScale.x, DefaultScale.z / OriginalScale.z);
    }

    void Update()
    {
        RaycastHit hit;
        if (Input.GetMouseButtonDown(0))
        {
            // Cleared on every press, so a press over UI or off this tile leaves IsPress false and
            // the following frames ignore it.
            IsPress = false;
            IsDragged = false;
            if (IPointerOverUI.Instance.IsPointerOverUIObject())
                return;
            DownPosition = Input.mousePosition;
            // The ray hits only Pinhua-layer objects within 100 units; every tile runs this and
            // decides for itself whether the hit is its own.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, 1 << LayerMask.NameToLayer("Pinhua")))
            {
                // Comparing the parent too counts a hit on the Zhuan child as a hit on this tile.
                IsPress = hit.transform == transform || hit.transform.parent == transform;
            }
        }
        else if (Input.GetMouseButton(0) && IsPress)
        {
            // A move of more than one pixel from the press point makes the press a drag until
            // release, even if the mouse comes back.
            if (Vector3.Distance(Input.mousePosition, DownPosition) > 1)
            {
                IsDragged = true;
            }
            // Only the House layer is hit, so the tile follows walls and floors and not other
            // tiles; a miss leaves it where it is.
            if (IsDragged && !IsLockPosition && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, 1 << LayerMask.NameToLayer("House")))
            {
                transform.position = hit.point + hit.normal * 0.001f;
                transform.up = hit.normal;
            }
        }
        else if (Input.GetMouseButtonUp(0) && IsPress)
        {
            IsPress = false;
            // Only a release without a drag selects this tile and opens its settings.
            if (!IsDragged)
            {
                ModeBase = this;
                UIController.UIObject.ShowSetCreatWindows();
            }
        }
    }
}
