/*
 * Handles left-mouse interaction with a Unity room scene, in three phases per frame. On press it
 * raycasts to pick an object on the "Pinhua" or "House" layer, and may turn a pinhua object or
 * step a material's "_Angle". While the button is held it drags pinhua objects, slides a surface's
 * texture offset, or highlights the surface under a product being dragged. On a release without
 * movement it applies the selected texture to the picked surface, or in Creat mode spawns a
 * product prefab there. SetSelectTexture stores the chosen texture and sizes the convention
 * camera's render texture. SetNewTex then derives tiling and grout values and records before/after
 * snapshots through RecordModePaving into Redo, which UndoModePaving and ReductionModePaving
 * replay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class TextureController : MonoBehaviour
{

    /// <summary>
    /// Created in Awake and fed one before/after snapshot pair per applied change; after each
    /// change its Frist and Last flags set whether the two history buttons can be pressed.
    /// </summary>
    public RedoController Redo;
    /// <summary>
    /// Chooses between the Convention and Irregular branches in both SetSelectTexture and
    /// SetNewTex; any other value leaves SetNewTex with no texture for public products.
    /// </summary>
    public PavingMethod PavingType;

    /// <summary>
    /// Copied onto SelectTexture.name in SetSelectTexture; the text before its first '@' is
    /// compared with a fixed combined-paving label to refuse Irregular paving.
    /// </summary>
    public string SelectTextureName = string.Empty;
    public Texture2D SelectTexture;
    /// <summary>
    /// Pixel size passed to SetSelectTexture; it sizes the convention render texture and serves as
    /// the tile size in Convention paving, where tiling is 1000 divided by size times scale.
    /// </summary>
    public int width;
    public int height;
    public Hashtable ZFScaleList = new Hashtable();
    /// <summary>
    /// Reset to one for each new texture; it multiplies the convention grout scale and is appended
    /// to every signature, so changing it forces a texture to be applied again.
    /// </summary>
    public Vector2 CutZFScale = Vector2.one;
    /// <summary>
    /// Reset to empty for each new texture and appended to every signature, so a different value
    /// makes SetNewTex apply the texture again.
    /// </summary>
    public string CutSortName = string.Empty;

    /// <summary>
    /// Kept between frames; on release in Creat mode the hit left by the press raycast is what
    /// DragMode.SetUp receives.
    /// </summary>
    private Ray ray;
    private RaycastHit hit;

    /// <summary>
    /// Set in Awake to the instance that woke last; other code reaches the controller through it.
    /// </summary>
    public static TextureController UserTexture;

    /// <summary>
    /// Not serialized by Unity, so both mode flags start false each run and are switched only by
    /// code.
    /// </summary>
    [System.NonSerialized]
    public bool IsMove = false;
    [System.NonSerialized]
    public bool IsRotate = false;

    /// <summary>
    /// Vector3.zero means no sample has been taken yet; ClearState restores it. It holds a world
    /// point for pinhua drags, a point in the parent's local space for floors, and a rotated world
    /// point for other surfaces.
    /// </summary>
    private Vector3 OldMovePosition = Vector3.zero;             //上一帧鼠标射线碰到模型的位置

    /// <summary>
    /// Accumulated wall-drag texture offset over one drag; each frame adds to it and ClearState
    /// zeroes it.
    /// </summary>
    private float offsetX = 0;
    private float offsetY = 0;
    public float speed = 2f;
    private string TexName;
    private Vector2 offset;
    /// <summary>
    /// Paving makes a release apply the texture to the picked surface; Creat makes it spawn a new
    /// product model instead.
    /// </summary>
    public ProductModel PM;

    /// <summary>
    /// ClearState does not reset this, but the wall branch also treats a zero OldMovePosition as
    /// the first sample, so every new drag still starts fresh.
    /// </summary>
    private Vector2 OldMoveScreenPosition = Vector2.zero;       //上一帧鼠标屏幕坐标
    private Vector2 TempScale;
    /// <summary>
    /// Maps an object's name to the signature of the last texture settings applied to it. SetNewTex
    /// adds an empty entry before any snapshot, because RecordModePaving reads the entry with the
    /// indexer.
    /// </summary>
    private Dictionary<string, string> PavingProperties = new Dictionary<string, string>();
    /// <summary>
    /// Appended to the names of created products and raised after each one, giving Product0,
    /// Product1 and so on.
    /// </summary>
    [System.NonSerialized]
    public int Index;

    /// <summary>
    /// Offset captured on press. Drags add their displacement to this start value rather than to
    /// the current offset, so the result does not build on itself frame after frame.
    /// </summary>
    private Vector2 oldMainTextureOffset;
    /// <summary>
    /// Position of the pinhua object at press; each drag frame sets the object to this plus the
    /// total pointer displacement since the press.
    /// </summary>
    private Vector3 MoveGOPosition;
    /// <summary>
    /// The object picked by the current press or drag; ResetGOColor clears it for objects not on
    /// the Pinhua layer.
    /// </summary>
    private GameObject MoveGO;

    /// <summary>
    /// Becomes true once the pointer has moved more than one pixel from downPosition. A release
    /// after that only clears state, so a drag never applies a texture.
    /// </summary>
    private bool mouseMove;
    private Vector3 downPosition;

    /// <summary>
    /// Publishes this instance through UserTexture and gives it a new RedoController before any
    /// other method uses Redo.
    /// </summary>
    void Awake()
    {
        UserTexture = this;
        Redo = new RedoController();
    }

    /// <summary>
    /// Drops only the reference; the texture object itself is not destroyed here.
    /// </summary>
    void OnDestroy()
    {
        SelectTexture = null;
    }

    /// <summary>
    /// Clears the old reference and the cut settings before UnloadUnusedAssets, so the previous
    /// texture can be unloaded if nothing else still refers to it.
    /// </summary>
    public void SetSelectTexture(Texture2D Tex, int w, int h)
    {
        SelectTexture = null;
        CutZFScale = Vector2.one;
        CutSortName = string.Empty;

        Resources.UnloadUnusedAssets();
        SelectTexture = Tex;
        SelectTexture.name = SelectTextureName;
        // Only "public" products resize the convention camera target and run the Irregular flow;
        // other product types just keep the texture for SetNewTex.
        if (LoadProduct.LoadProductObject.ProductType == "public")
        {
            // With DynamicZF the render texture is rebuilt on every selection; otherwise it is
            // rebuilt only when the pixel size differs from the stored one.
            if (ConventionController.UserConvention.CvMode.GetComponent<ConventionMode>().DynamicZF)
            {
                this.width = w;
                this.height = h;
                CreatConventionRT(true);
            }
            else
            {
                if (width != w || height != h)
                {
                    this.width = w;
                    this.height = h;
                    CreatConventionRT(false);
                }
            }

            // Runs after the render texture is in place, so the convention mode renders into a
            // target of the right size.
            ConventionController.UserConvention.setModeTexture();
            if (PavingType == PavingMethod.Irregular)
            {
                if (PM == ProductModel.Paving)
                {
                    // Split('@')[0] yields the whole name when it has no '@'. Combined-paving
                    // textures and the ZJBDX series are refused, and the Irregular panel is
                    // cancelled unless a pinhua texture change is under way.
                    if (SelectTextureName.Split('@')[0] != "组合铺贴" && LoadProduct.LoadProductObject.XilieName != "ZJBDX")
                    {
                        // The Irregular panel opens only when no cut, combination or pinhua
                        // texture change is in progress; SetTexture runs in either case.
                        if (!CutController.UserCut.IsCut && !CombinationClass.CmbObject.IsChangeTexture && !PinhuaController.UserController.IsChangeTexture)
                        {
                            UIController.UIObject.Irregular_Show();
                        }
                        IrregularController.UserIrregular.SetTexture();
                    }
                    else
                    {
                        UguiNoticeBox.Show("组合及转角波打线自定义产品不能应用于不规则铺贴");
                        if (!PinhuaController.UserController.IsChangeTexture)
                        {
                            UIController.UIObject.Irregular_Canel();
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a new square render texture and makes it the target of the convention camera; width
    /// and height must already be set.
    /// </summary>
    public void CreatConventionRT(bool DynamicZF)
    {
        if (DynamicZF)
        {
            // Each scale is floored before multiplying, so a scale below 1 contributes 0. For
            // example 600x400 with scales 2.7 and 1.5 gives max(600*2, 400*1) = 1200, which lies
            // inside the 300..2000 clamp.
            int size = Mathf.Max(width * Mathf.FloorToInt(ConventionController.UserConvention.WidthScale), height * Mathf.FloorToInt(ConventionController.UserConvention.HeightScale));
            size = Mathf.Clamp(size, 300, 2000);
            Debug.Log(width + "x" + height + ":" + ConventionController.UserConvention.WidthScale + "x" + ConventionController.UserConvention.HeightScale + ":" + size);
            RenderTexture rt = new RenderTexture(size, size, 0);
            rt.anisoLevel = 16;
            rt.filterMode = FilterMode.Trilinear;
            PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture = rt;
        }
        else
        {
            int size = 0;
            // The screen height is compared with 768. At 1080 the ratio is about 1.41, so the
            // scaled branch runs; at 768 or less the scales are ignored.
            float ratio = Screen.height / 768.0f;
            if (ratio > 1) //如果大于768的标准清晰度
            {
                // For example 600x300 with scales 1 and 1 gives max(300, 150) = 300; results are
                // clamped to 300..2000.
                int scaledWidth = Mathf.FloorToInt(width * ConventionController.UserConvention.WidthScale * 0.5f);
                int scaledHeight = Mathf.FloorToInt(height * ConventionController.UserConvention.HeightScale * 0.5f);
                size = Mathf.Max(scaledWidth, scaledHeight);
                size = Mathf.Clamp(size, 300, 2000);
            }
            else
            {
                // Halves the pixel size without scales, for example 600x300 gives 300, clamped to
                // 200..1000 so low screens get a smaller target.
                int halfWidth = Mathf.FloorToInt(width * 0.5f);
                int halfHeight = Mathf.FloorToInt(height * 0.5f);
                size = Mathf.Max(halfWidth, halfHeight);
                size = Mathf.Clamp(size, 200, 1000);
            }
            RenderTexture rt = new RenderTexture(size, size, 0);
            rt.anisoLevel = 16;
            rt.filterMode = FilterMode.Trilinear;
            PublicModeClass.UserMode.ConventionCamera.GetComponent<Camera>().targetTexture = rt;
        }
    }

    /// <summary>
    /// The press, hold and release branches form one else-if chain, so the frame that reports a
    /// press never runs the hold branch.
    /// </summary>
    void Update()
    {
        #region 鼠标按下 获取当前操作对象
        if (Input.GetMouseButtonDown(0))
        {
            mouseMove = false;
            downPosition = Input.mousePosition;
            // While a pinhua is being created, or the pointer is over UI, the press picks nothing,
            // but mouseMove and downPosition are already reset.
            if (PinhuaController.UserController.CreatPinhua || IPointerOverUI.Instance.IsPointerOverUIObject())
            {
                return;
            }
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Ray length is 100 units, and the mask covers only the Pinhua layer here.
            if (Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("Pinhua")))  //鼠标左键点击 对Pinhua层的操作
            {
                // A tagged pinhua toggles its y rotation, setting it to 0 when it is at least 90
                // and to 90 otherwise, with z zeroed. The return skips the House raycast, so the
                // pinhua stays picked.
                if (hit.collider.tag == "pinhua")
                {
                    MoveGO = hit.collider.gameObject;
                    if (IsRotate)
                    {
                        if (hit.transform.rotation.eulerAngles.y >= 90)
                        {
                            hit.collider.transform.rotation = Quaternion.Euler(hit.collider.transform.eulerAngles.x, 0, 0);
                        }
                        else
                        {
                            hit.collider.transform.rotation = Quaternion.Euler(hit.collider.transform.eulerAngles.x, 90, 0);
                        }
                    }
                    if (IsMove)
                    {
                        MoveGOPosition = MoveGO.transform.position;
                    }
                    return;
                }
                // In move mode, hitting a Pinhua-layer collider without the pinhua tag picks
                // nothing. Outside move mode the press falls through to the House raycast.
                if (IsMove)
                {
                    MoveGO = null;
                    return;
                }
            }
            // Bodaxian surfaces are still picked, with no move or rotate, so a release in Paving
            // mode passes them to SetNewTex, which hands them to BodaxianController.
            if (Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("House")))
            {
                MoveGO = hit.collider.gameObject;
                if (MoveGO.tag != "bodaxian")
                {
                    if (MoveGO.layer != LayerMask.NameToLayer("Pinhua"))
                    {
                        if (IsMove)
                        {
                            // Stores the start offset that the hold branch adds drag displacement
                            // to.
                            oldMainTextureOffset = MoveGO.GetComponent<Renderer>().material.mainTextureOffset;
                            MouseMoveClass.Initialize();
                        }
                        else if (IsRotate)
                        {
                            // Steps the shader angle in radians through 0, pi/4, pi/2, 3pi/4 and
                            // back to 0. Any stored value outside this cycle becomes 0, because
                            // newAngle starts at 0.
                            float angle = MoveGO.GetComponent<Renderer>().material.GetFloat("_Angle");
                            float newAngle = 0;
                            if (angle == 0)
                            {
                                newAngle = 0.7854f;
                            }
                            // These ifs are not chained with else, so each branch tests the
                            // original angle. A single click therefore moves the angle on by only one
                            // step.
                            if (angle == 0.7854f)
                            {
                                newAngle = 1.571f;
                            }
                            if (angle == 1.571f)
                            {
                                newAngle = 2.356f;
                            }
                            if (angle == 2.356f)
                            {
                                newAngle = 0;
                            }
                            MoveGO.GetComponent<Renderer>().material.SetFloat("_Angle", newAngle);
                        }
                    }
                }
            }
        }
        #endregion
        #region 鼠标按住 获取当前移动范围
        else if (Input.GetMouseButton(0))
        {
            if (!mouseMove)
            {
                // The threshold is in screen pixels; once it is passed, mouseMove stays true until
                // the next press.
                if (Vector3.Distance(Input.mousePosition, downPosition) > 1)
                {
                    mouseMove = true;
                }
            }
            // During a product drag the House surface under the pointer is highlighted. Moving
            // onto another surface whitens the old one first, and MoveGO ends up as the drop
            // target for EndProductDrag.
            if (ProductDrag.IsDrag)
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("House")))
                {
                    if (hit.collider != null)
                    {
                        if (MoveGO != null)
                        {
                            if (hit.collider.gameObject != MoveGO)
                            {
                                this.ResetGOColor(MoveGO);
                                MoveGO = hit.collider.gameObject;
                            }
                            this.SelectGOColor(MoveGO);
                        }
                        else
                        {
                            MoveGO = hit.collider.gameObject;
                            this.SelectGOColor(MoveGO);
                        }
                    }
                    else
                    {
                        this.ResetGOColor(MoveGO);
                    }
                }
                else
                {
                    // The pointer left every House surface, so the highlight and the selection are
                    // cleared and EndProductDrag will do nothing.
                    this.ResetGOColor(MoveGO);
                }
            }
            else
            {
                // The same guards as on press; when nothing was picked, holding the button does
                // nothing.
                if (PinhuaController.UserController.CreatPinhua || IPointerOverUI.Instance.IsPointerOverUIObject())
                {
                    return;
                }
                if (MoveGO == null)
                {
                    return;
                }
                if (IsMove)
                {
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // Pinhua objects are also moved by where the ray meets House surfaces, so they
                    // slide along the room's surfaces rather than following the camera plane.
                    if (Physics.Raycast(ray, out hit, 100f, 1 << LayerMask.NameToLayer("House")))
                    {
                        if (MoveGO.layer == LayerMask.NameToLayer("Pinhua"))
                        {
                            // The first frame records the start point; later frames never update
                            // it, so the offset is the total displacement. For example a start hit
                            // (1,0,1), a current hit (1.5,0,0.8) and a start position (2,0,3) give
                            // (2.5, y, 2.8), with y kept.
                            if (OldMovePosition == Vector3.zero)
                            {
                                OldMovePosition = hit.point;
                            }
                            else
                            {
                                Vector3 mousePosition = hit.point;
                                Vector3 offset = mousePosition - OldMovePosition;
                                Vector3 moveGOPos = offset + MoveGOPosition;
                                Rect screenRect = new Rect(0, 0, Screen.width, Screen.height);
                                Vector3 screenPos = Camera.main.WorldToScreenPoint(moveGOPos);
                                // Rect.Contains uses only x and y, so the move is refused only
                                // when the target position would project outside the screen.
                                if (screenRect.Contains(screenPos))
                                {
                                    MoveGO.transform.position = new Vector3(moveGOPos.x, MoveGO.transform.position.y, moveGOPos.z);
                                }
                            }
                        }
                        else
                        {
                            //小范围内移动时计算纹理处理不会出现错乱 但是大范围就会出现问题，现在的计算方式是根据上一帧射线碰到的位置计算偏移量 分解偏移量到正交面
                            if (PM == ProductModel.Paving)
                            {
                                // The drag delta is rotated by the tile angle so the offset
                                // follows the rotated texture axes.
                                float angle = MoveGO.GetComponent<Renderer>().material.GetFloat("_Angle");
                                if (MoveGO.tag == "floor")
                                {
                                    if (OldMovePosition == Vector3.zero)
                                    {
                                        // Points are taken in the parent's local space, so the
                                        // parent's transform does not distort the delta. The first
                                        // sample is kept for the whole drag.
                                        OldMovePosition = MoveGO.transform.parent.InverseTransformPoint(hit.point);
                                    }
                                    else
                                    {
                                        Vector3 localPoint = MoveGO.transform.parent.InverseTransformPoint(hit.point);
                                        Vector3 localDelta = localPoint - OldMovePosition;
                                        // Rotates (x, z) by the angle. At angle 0, a delta of
                                        // (0.2, 0, -0.1) with texture scale (2, 3) gives an offset
                                        // of (0.4, -0.3). At pi/2 the same delta rotates to (0.1,
                                        // 0.2) before scaling.
                                        Vector2 texOffset = new Vector2(localDelta.x * Mathf.Cos(angle) - localDelta.z * Mathf.Sin(angle), localDelta.x * Mathf.Sin(angle) + localDelta.z * Mathf.Cos(angle));
                                        Vector2 scale = MoveGO.GetComponent<Renderer>().material.mainTextureScale;
                                        texOffset = new Vector2(texOffset.x * scale.x, texOffset.y * scale.y);
                                        MoveGO.GetComponent<Renderer>().material.mainTextureOffset = oldMainTextureOffset + texOffset;
                                    }
                                }
                                else
                                {
                                    Vector3 normal = hit.normal;
                                    Vector2 newpos = Input.mousePosition;
                                    if (OldMovePosition == Vector3.zero || OldMoveScreenPosition == Vector2.zero)
                                    {
                                        // Rotates the hit point by the rotation taking
                                        // Vector3.back onto the wall normal; only x and y of the
                                        // result are used below.
                                        OldMovePosition = Quaternion.FromToRotation(Vector3.back, normal) * hit.point;
                                        OldMoveScreenPosition = Input.mousePosition;
                                    }
                                    else
                                    {
                                        Vector2 direction = newpos - OldMoveScreenPosition;
                                        // Magnitude comes from the world displacement and sign
                                        // from the screen motion. Mathf.Sign returns 1 for 0, so
                                        // an axis with no screen movement counts as positive.
                                        direction = new Vector2(Mathf.Sign(direction.x), Mathf.Sign(direction.y));
                                        Vector3 wallPoint = Quaternion.FromToRotation(Vector3.back, normal) * hit.point;
                                        Vector2 offset = wallPoint - OldMovePosition;
                                        // Subtracting accumulates across frames. For example a
                                        // displacement of (0.05, 0.02) with direction (1, -1)
                                        // moves offsetX by -0.05 and offsetY by +0.02.
                                        offsetX -= Mathf.Abs(offset.x) * direction.x;
                                        offsetY -= Mathf.Abs(offset.y) * direction.y;
                                        Vector2 rotated = new Vector2(offsetX * Mathf.Cos(angle) - offsetY * Mathf.Sin(angle), offsetX * Mathf.Sin(angle) + offsetY * Mathf.Cos(angle));
                                        Vector2 mainTextureScale = MoveGO.GetComponent<Renderer>().material.mainTextureScale;
                                        if (MoveGO.tag == "beijingqiang")
                                        {
                                            // Turns the tiling into repeats per unit of wall size,
                                            // scale divided by size. For example an x extent of 3
                                            // with tiling 6 gives 2. The z extent is used when x
                                            // is 1 or less, as in SetNewTex.
                                            if (hit.collider.GetComponent<MeshRenderer>().bounds.size.x > 1.0f)
                                            {
                                                mainTextureScale.x = 1 / (hit.collider.GetComponent<MeshRenderer>().bounds.size.x / mainTextureScale.x);
                                            }
                                            else
                                            {
                                                mainTextureScale.x = 1 / (hit.collider.GetComponent<MeshRenderer>().bounds.size.z / mainTextureScale.x);
                                            }
                                            mainTextureScale.y = 1 / (hit.collider.GetComponent<MeshRenderer>().bounds.size.y / mainTextureScale.y);
                                        }
                                        rotated = new Vector2(rotated.x * mainTextureScale.x, rotated.y * mainTextureScale.y);
                                        MoveGO.GetComponent<Renderer>().material.mainTextureOffset = oldMainTextureOffset + rotated;
                                        // Unlike the floor branch, this one replaces the previous
                                        // sample every frame, so each frame adds only its own step
                                        // to offsetX and offsetY.
                                        OldMoveScreenPosition = newpos;
                                        OldMovePosition = wallPoint;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region 鼠标抬起 选择需要的纹理
        else if (Input.GetMouseButtonUp(0))
        {
            // A drag ends here without applying anything.
            if (mouseMove)
            {
                ClearState();
                return;
            }
            // An active wave-line drawing also blocks the release, as do pinhua creation and a
            // pointer over UI.
            if (PinhuaController.UserController.CreatPinhua || IPointerOverUI.Instance.IsPointerOverUIObject() || DrawWaveLineController.Init != null)
            {
                ClearState();
                return;
            }
            if (MoveGO == null)
            {
                ClearState();
                return;
            }
            if (PM == ProductModel.Paving)
            {
                // Textures are applied only when neither move nor rotate mode is on, and never to
                // pinhua objects.
                if (!IsMove && !IsRotate && MoveGO.tag != "pinhua")
                {
                    SetNewTex(MoveGO.tag, MoveGO);
                }
            }
            else if (PM == ProductModel.Creat)
            {
                if (!IsMove && !IsRotate)
                {
                    // With no selected texture the release is ignored.
                    if (SelectTexture == null)
                    {
                        return;
                    }
                    // Products can be created only on these three surface kinds.
                    if (MoveGO.tag == "wall" || MoveGO.tag == "floor" || MoveGO.tag == "beijingqiang")
                    {
                        // The prefab is loaded and placed under the same parent as the surfaces,
                        // where UndoModePaving looks objects up by name. Its "Zhuan" child gets
                        // the selected texture, and DragMode.SetUp receives the press hit.
                        GameObject product = Instantiate(Resources.Load("Prefabs/ProductModeBase")) as GameObject;
                        //已全局变量的方式指定模型的容器
                        product.transform.SetParent(ModeStaticClass.ModeClass.transform.parent);
                        //“转”现在就是新模型
                        product.transform.Find("Zhuan").GetComponent<MeshRenderer>().material.SetTexture("_MainTex", SelectTexture);
                        product.name = "Product" + Index;
                        Index++;
                        //身后的语句用于应用新模型的位置、旋转、大小属性到正在创建的新模型上
                        product.GetComponent<DragMode>().SetUp(this.hit);
                    }
                }
                else
                {
                    // Creat mode refuses to create while move or rotate is on and tells the user
                    // so.
                    UguiNoticeBox.Show("要创建创意铺贴，请先关闭移动和旋转功能");
                }
            }
            ClearState();
        }
        #endregion
    }

    /// <summary>
    /// Ends one press cycle by zeroing the drag accumulators and whitening and deselecting MoveGO;
    /// a Pinhua-layer MoveGO stays selected.
    /// </summary>
    void ClearState()
    {
        OldMovePosition = Vector3.zero;
        offsetX = 0;
        offsetY = 0;
        this.ResetGOColor(MoveGO);
    }

    //对箭头影响的模型变色
    void SelectGOColor(GameObject GO)
    {
        // Compares before assigning, so an already highlighted surface is not written again on
        // each drag frame.
        if (GO != null)
        {
            if (GO.GetComponent<MeshRenderer>().material.color != GlobalClass.SelectModeColor)
            {
                GO.GetComponent<MeshRenderer>().material.color = GlobalClass.SelectModeColor;
            }
        }
    }

    /// <summary>
    /// Objects on the Pinhua layer keep neither colour change nor deselection here. Any other
    /// object is whitened and MoveGO is cleared, even when GO is not MoveGO.
    /// </summary>
    void ResetGOColor(GameObject GO)
    {
        if (GO != null)
        {
            if (GO.layer != LayerMask.NameToLayer("Pinhua"))
            {
                GO.GetComponent<MeshRenderer>().material.color = Color.white;
                MoveGO = null;
            }
        }
    }

    /// <summary>
    /// Called when a product drag is dropped. It applies the selected texture to the highlighted
    /// surface through the same path as a click, and does nothing if the pointer was on no House
    /// surface.
    /// </summary>
    public void EndProductDrag()
    {
        if (MoveGO != null)
        {
            MoveGO.GetComponent<MeshRenderer>().material.color = Color.white;
            this.SetNewTex(MoveGO.tag, MoveGO);
        }
    }

    /// <summary>
    /// Chooses a texture and tiling from the product type and PavingType, then writes the material
    /// for the tag. For each tag it writes only when the new signature differs from the one cached
    /// for the object, so a repeated click adds no history entry.
    /// </summary>
    private void SetNewTex(string _tag, GameObject _target)
    {
        // Bodaxian surfaces are handed over before any PavingProperties entry is made or history
        // is recorded.
        if (_tag == "bodaxian")
        {
            BodaxianController.Init.ChangeTexture(_target, SelectTexture);
            return;
        }
        Texture2D UseTex = null;
        float widthscale = 1;
        float heightscale = 1;
        int tileWidth = 0;
        int tileHeight = 0;
        float openZF = 0;
        Vector2 ZFScale = Vector2.one;
        string signature = string.Empty;
        // The entry must exist before RecordModePaving reads it, and the empty string never
        // matches a built signature, so the first application always goes through.
        if (!PavingProperties.ContainsKey(_target.name))
        {
            PavingProperties.Add(_target.name, string.Empty);
        }
        // For other product types UseTex stays null and the tile sizes stay 0; only the yaoxian
        // and beijingqiang cases with their own product type use SelectTexture directly.
        if (LoadProduct.LoadProductObject.ProductType == "public")
        {
            if (PavingType == PavingMethod.Convention)
            {
                // Reuses the convention texture already built, or creates one when there is none.
                if (SelectTexture)
                {
                    if (ConventionController.UserConvention.ConventionTexture != null)
                    {
                        UseTex = ConventionController.UserConvention.ConventionTexture;
                    }
                    else
                    {       
                        UseTex = ConventionController.UserConvention.CreatConventionTexture();
                    }
                }
                else
                {
                    // Without a selected texture an existing convention texture is reused; if
                    // there is none, only the grout of objects that have grout is refreshed.
                    if (ConventionController.UserConvention.ConventionTexture != null)
                    {
                        UseTex = ConventionController.UserConvention.ConventionTexture;
                    }
                    else
                    {
                        if (ModeStaticClass.ModeClass.HaveZhuanFeng.ContainsKey(_target.name))
                        {
                            // Snapshots before and after the grout refresh so the change can be
                            // undone; the method returns before UnloadUnusedAssets.
                            PavingStruct oldps = RecordModePaving(_target, GetTempZF(_target));
                            ZFController.Init.SetZhuanFeng(_target, false);
                            if (_tag == "beijingqiang")
                            {
                                float rawWidth = 0;
                                float rawHeight = 0;
                                if (_target.GetComponent<MeshRenderer>().bounds.size.x > 1.0f)
                                {
                                    rawWidth = _target.GetComponent<MeshRenderer>().bounds.size.x * 1000;
                                    rawHeight = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
                                }
                                else
                                {
                                    rawWidth = _target.GetComponent<MeshRenderer>().bounds.size.z * 1000;
                                    rawHeight = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
                                }
                                // No tile is chosen here (tileWidth and tileHeight are 0), so the wall keeps the
                                // tile count its grout already has; only the settings and size change.
                                float qzWidth = _target.GetComponent<MeshRenderer>().material.GetVector("_ZhuanFeng").x;
                                float qzHeight = _target.GetComponent<MeshRenderer>().material.GetVector("_ZhuanFeng").y;
                                float zfWidth = qzWidth * ZFScale.x;
                                float zfHeight = qzHeight * ZFScale.y;
                                _target.GetComponent<MeshRenderer>().material.SetVector("_ZhuanFeng", new Vector4(zfWidth, zfHeight, rawWidth, rawHeight));
                            }
                            PavingStruct newps = RecordModePaving(_target, GetTempZF(_target));
                            Redo.AddRedo(oldps, newps);
                            UIController.UIObject.ChexiaoBtn.interactable = !Redo.Frist;
                            UIController.UIObject.HuanyuanBtn.interactable = !Redo.Last;
                        }
                        return;
                    }
                }
                // A null texture, for example when CreatConventionTexture returns none, ends the
                // method with nothing changed.
                if (UseTex != null)
                {
                    widthscale = ConventionController.UserConvention.WidthScale;
                    heightscale = ConventionController.UserConvention.HeightScale;
                    // For example scales of 2 and 1 with CutZFScale (1, 0.5) give a ZFScale of (2,
                    // 0.5).
                    ZFScale = new Vector2(widthscale * CutZFScale.x, heightscale * CutZFScale.y);
                    tileWidth = width;
                    tileHeight = height;
                    if (ModeStaticClass.ModeClass.HaveZhuanFeng.ContainsKey(_target.name))
                    {
                        // openZF mirrors the shader flag and decides whether the grout settings
                        // string joins the signature below.
                        if (!ConventionController.UserConvention.ModeNoZhuanFeng)
                        {
                            _target.GetComponent<Renderer>().material.SetFloat("_OpenZF", 0);
                            openZF = 0;
                        }
                        else
                        {
                            _target.GetComponent<Renderer>().material.SetFloat("_OpenZF", 1);
                            openZF = 1;
                        }
                        ZFController.Init.SetZhuanFeng(_target, false);
                    }
                }
                else
                {
                    return;
                }
            }
            else if (PavingType == PavingMethod.Irregular)
            {
                // The signature starts with the irregular layout code, so switching layouts counts
                // as a change even when the texture name matches.
                UseTex = IrregularController.UserIrregular.IrregularTexture;
                signature = IrregularController.UserIrregular.IrregularCN;
                if (UseTex != null)
                {
                    // A zero ModeScale turns grout off. Otherwise objects with grout turn it on
                    // and use ModeScale; objects without grout keep openZF 0 and their shader flag
                    // untouched.
                    if (IrregularController.UserIrregular.ModeScale == Vector2.zero)
                    {
                        _target.GetComponent<Renderer>().material.SetFloat("_OpenZF", 0);
                        openZF = 0;
                    }
                    else if (ModeStaticClass.ModeClass.HaveZhuanFeng.ContainsKey(_target.name))
                    {
                        _target.GetComponent<Renderer>().material.SetFloat("_OpenZF", 1);
                        openZF = 1;
                        ZFScale = IrregularController.UserIrregular.ModeScale;
                        ZFController.Init.SetZhuanFeng(_target, false);
                    }

                    // Irregular paving scales both axes by the same value.
                    widthscale = IrregularController.UserIrregular.SizeScaleValue;
                    heightscale = IrregularController.UserIrregular.SizeScaleValue;
                    tileWidth = IrregularController.UserIrregular.Width;
                    tileHeight = IrregularController.UserIrregular.Height;
                }
                else
                {
                    return;
                }
            }
        }
        // Tags other than these three change nothing, but unused assets are still unloaded.
        switch (_tag)
        {
            case "wall":
            case "floor":   //添加 地面  墙面
                if (LoadProduct.LoadProductObject.ProductType == "public")
                {
                    // Gives repeats as 1000 over the scaled tile size. For example a 600-pixel
                    // tile at scale 1 gives about 1.667, and a 500-pixel tile at scale 2 gives 1.
                    float scaleX = 1000 / (tileWidth * widthscale);
                    float scaleY = 1000 / (tileHeight * heightscale);
                    // Joins every input that affects the result into one string; it must include
                    // anything new that changes the output, or a changed setting will be skipped
                    // as already applied.
                    signature = signature + _target.name + ConventionController.UserConvention.CvMode.name + UseTex.name + new Vector2(scaleX, scaleY).ToString() + (openZF == 1 ? ZFController.Init.GetZFString() : string.Empty) + CutZFScale.ToString() + CutSortName;
                    if (signature != PavingProperties[_target.name])
                    {
                        PavingStruct OldPS = RecordModePaving(_target, GetTempZF(_target));
                        PavingProperties[_target.name] = signature;
                        // Repeat wrapping is needed because tiling above 1 samples outside the
                        // 0..1 UV range.
                        UseTex.wrapMode = TextureWrapMode.Repeat;
                        _target.GetComponent<Renderer>().material.mainTexture = UseTex;
                        _target.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, scaleY);
                        if (ModeStaticClass.ModeClass.HaveZhuanFeng.ContainsKey(_target.name))
                        {
                            float zfScaleX = scaleX * ZFScale.x;
                            float zfScaleY = scaleY * ZFScale.y;
                            // The grout tiling is the texture tiling times ZFScale, for example
                            // 1.667 * 2 = 3.333; z and w are set to 0 here.
                            _target.GetComponent<Renderer>().material.SetVector("_ZhuanFeng", new Vector4(zfScaleX, zfScaleY));
                        }
                        PavingStruct NewPS = RecordModePaving(_target, GetTempZF(_target));
                        Redo.AddRedo(OldPS, NewPS);
                        UIController.UIObject.ChexiaoBtn.interactable = !Redo.Frist;
                        UIController.UIObject.HuanyuanBtn.interactable = !Redo.Last;
                    }
                }
                else
                {
                    UguiNoticeBox.Show("当前产品不可用于所选位置");
                }
                break;
            case "yaoxian":
                // Only yaoxian products can go on yaoxian surfaces, and they use the selected
                // texture after ImageTool.ZoomPinHuaTexture rather than a convention texture.
                if (LoadProduct.LoadProductObject.ProductType == "yaoxian")
                {
                    signature = signature + _target.name + SelectTexture.name + new Vector2(SelectTexture.width, SelectTexture.height).ToString() + (openZF == 1 ? ZFController.Init.GetZFString() : string.Empty) + CutZFScale.ToString() + CutSortName;
                    if (signature != PavingProperties[_target.name])
                    {
                        PavingStruct OldPS = RecordModePaving(_target, GetTempZF(_target));
                        PavingProperties[_target.name] = signature;
                        // Repeats along the length are 1000 over the texture width, so a
                        // 500-pixel-wide texture repeats twice.
                        float scaleX = 1000f / SelectTexture.width;
                        _target.GetComponent<Renderer>().material.mainTexture = ImageTool.ZoomPinHuaTexture(SelectTexture);
                        // A non-empty name gets a fixed label and "@@" in front; an empty name is
                        // left as it is.
                        if (_target.GetComponent<Renderer>().material.mainTexture.name != string.Empty)
                        {
                            _target.GetComponent<Renderer>().material.mainTexture.name = "腰线@@" + _target.GetComponent<Renderer>().material.mainTexture.name;
                        }
                        _target.GetComponent<Renderer>().material.mainTextureScale = new Vector2(scaleX, 1);
                        if (ModeStaticClass.ModeClass.HaveZhuanFeng.ContainsKey(_target.name))
                        {
                            float zfScaleX = 1000f / SelectTexture.width;
                            // Here the grout is set through the texture scale of "_ZhuanFeng", not
                            // through the vector the other cases write.
                            _target.GetComponent<Renderer>().material.SetTextureScale("_ZhuanFeng", new Vector2(zfScaleX, 1));
                        }
                        // The object's height follows the texture height, so a 250-pixel texture
                        // gives a local y scale of 2.5 while x and z are kept.
                        float heightScale = SelectTexture.height / 100f;
                        _target.GetComponent<Transform>().localScale = new Vector3(_target.GetComponent<Transform>().localScale.x, heightScale, _target.GetComponent<Transform>().localScale.z);
                        PavingStruct NewPS = RecordModePaving(_target, GetTempZF(_target));
                        Redo.AddRedo(OldPS, NewPS);
                        UIController.UIObject.ChexiaoBtn.interactable = !Redo.Frist;
                        UIController.UIObject.HuanyuanBtn.interactable = !Redo.Last;
                    }
                }
                else
                {
                    UguiNoticeBox.Show("当前产品不可用于所选位置");
                }
                break;
            case "beijingqiang":        //添加背景墙模块
                if (LoadProduct.LoadProductObject.ProductType == "public")
                {
                    float rawWidth = 0;
                    float rawHeight = 0;
                    // Bounds size times 1000 gives the raw size; when the x extent is 1 or less
                    // the z extent is used.
                    if (_target.GetComponent<MeshRenderer>().bounds.size.x > 1.0f)
                    {
                        rawWidth = _target.GetComponent<MeshRenderer>().bounds.size.x * 1000;
                        rawHeight = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
                    }
                    else
                    {
                        rawWidth = _target.GetComponent<MeshRenderer>().bounds.size.z * 1000;
                        rawHeight = _target.GetComponent<MeshRenderer>().bounds.size.y * 1000;
                    }
                    // For example bounds of (3, 2.4, 0.1) with a 600-pixel tile at scale 1 give
                    // raw sizes 3000 and 2400 and tiling of 5 by 4.
                    float qzWidth = rawWidth / (tileWidth * widthscale);
                    float qzHeight = rawHeight / (tileHeight * heightscale);
                    UseTex.wrapMode = TextureWrapMode.Repeat;
                    // The computed tiling is part of the signature, so resizing the wall makes the
                    // same texture count as a change.
                    signature = signature + _target.name + ConventionController.UserConvention.CvMode.name + UseTex.name + new Vector2(qzWidth, qzHeight).ToString() + (openZF == 1 ? ZFController.Init.GetZFString() : string.Empty) + CutZFScale.ToString() + CutSortName;
                    if (signature != PavingProperties[_target.name])
                    {
                        PavingStruct OldPS = RecordModePaving(_target, GetTempZF(_target));
                        PavingProperties[_target.name] = signature;
                        _target.GetComponent<Renderer>().material.mainTexture = UseTex;
                        _target.GetComponent<Renderer>().material.mainTextureScale = new Vector2(qzWidth, qzHeight);
                        if (ModeStaticClass.ModeClass.HaveZhuanFeng.ContainsKey(_target.name))
                        {
                            float zfWidth = qzWidth * ZFScale.x;
                            float zfHeight = qzHeight * ZFScale.y;
                            // Unlike wall and floor, the grout vector also carries the raw wall
                            // size in z and w.
                            _target.GetComponent<Renderer>().material.SetVector("_ZhuanFeng", new Vector4(zfWidth, zfHeight, rawWidth, rawHeight));
                        }
                        PavingStruct NewPS = RecordModePaving(_target, GetTempZF(_target));
                        Redo.AddRedo(OldPS, NewPS);
                        UIController.UIObject.ChexiaoBtn.interactable = !Redo.Frist;
                        UIController.UIObject.HuanyuanBtn.interactable = !Redo.Last;
                    }
                }
                else if (LoadProduct.LoadProductObject.ProductType == "beijingqiang")
                {
                    // Here the signature is the object name, texture name, width and height run
                    // together without separators.
                    signature = signature + _target.name + SelectTexture.name + SelectTexture.width.ToString() + SelectTexture.height.ToString();
                    if (signature != PavingProperties[_target.name])
                    {
                        PavingStruct OldPS = RecordModePaving(_target, GetTempZF(_target));
                        PavingProperties[_target.name] = signature;
                        // The whole texture is stretched once over the wall (scale 1, 1) and any
                        // grout is switched off.
                        _target.GetComponent<Renderer>().material.mainTexture = SelectTexture;
                        if (_target.GetComponent<Renderer>().material.mainTexture.name != string.Empty)
                        {
                            _target.GetComponent<Renderer>().material.mainTexture.name = "背景墙@@" + _target.GetComponent<Renderer>().material.mainTexture.name;
                        }
                        _target.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1, 1);
                        if (ModeStaticClass.ModeClass.HaveZhuanFeng.ContainsKey(_target.name))
                        {
                            _target.GetComponent<Renderer>().material.SetFloat("_OpenZF", 0);
                        }
                        PavingStruct NewPS = RecordModePaving(_target, GetTempZF(_target));
                        Redo.AddRedo(OldPS, NewPS);
                        UIController.UIObject.ChexiaoBtn.interactable = !Redo.Frist;
                        UIController.UIObject.HuanyuanBtn.interactable = !Redo.Last;
                    }
                }
                else
                {
                    UguiNoticeBox.Show("当前产品不可用于所选位置");
                }
                break;
        }
        // Runs after the material update so textures it replaced can be freed if nothing else
        // refers to them.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Reads the grout shader properties of the object's material into a TempZF; the callers pass
    /// it straight to RecordModePaving.
    /// </summary>
    public TempZF GetTempZF(GameObject mode)
    {
        TempZF tzf;
        tzf = new TempZF();
        // Renderer.material gives this renderer its own material instance, so the values belong to
        // this object alone.
        Material tmat = mode.GetComponent<MeshRenderer>().material;
        tzf.OpenZF = tmat.GetFloat("_OpenZF");
        tzf.ZFWidth = tmat.GetFloat("_ZFWidth");
        tzf.ZFType = tmat.GetFloat("_ZFType");
        tzf.TypeWidth = tmat.GetFloat("_TypeWidth");
        tzf.TypeDirection = tmat.GetFloat("_TypeDirection");
        tzf.ZFColor = tmat.GetColor("_ZFColor");
        tzf.ZhuanFeng = tmat.GetVector("_ZhuanFeng");
        return tzf;
    }

    /// <summary>
    /// Builds a history snapshot of one object. Scale, offset, colour and vectors are stored as
    /// strings with five decimals and parsed back by GlobalClass on restore.
    /// </summary>
    public PavingStruct RecordModePaving(GameObject mode, TempZF tzf)
    {
        PavingStruct ps = new PavingStruct();
        Material mat = mode.GetComponent<MeshRenderer>().material;

        ps.ModeName = mode.name;
        ps.ModeLocalScale = mode.transform.localScale.ToString("0.00000");
        // The image is stored as full-quality JPG bytes so the texture can be rebuilt later even
        // after its object has been replaced.
        try
        {
            // EncodeToJPG throws for textures that cannot be read, such as the render-texture
            // output. The snapshot then keeps only the name and properties.
            // A material with no texture yet keeps no image and an empty name.
            ps.MainTexture = mat.mainTexture != null ? ((Texture2D)mat.mainTexture).EncodeToJPG(100) : null;
        }
        catch (UnityException e)
        {
            Debug.Log(e.Message);
            ps.MainTexture = null;
        }
        ps.MainTextureName = mat.mainTexture != null ? mat.mainTexture.name : string.Empty;
        // Storing the signature lets undo and redo restore the cache too, so a later click with
        // matching settings is judged against the restored state.
        ps.PavingPropertie = this.PavingProperties[mode.name];
        ps.OpenZF = tzf.OpenZF;
        ps.MainTextureScale = mat.mainTextureScale.ToString("0.00000");
        ps.MainTextureOffset = mat.mainTextureOffset.ToString("0.00000");
        ps.ZFWidth = tzf.ZFWidth;
        ps.ZFType = tzf.ZFType;
        ps.TypeWidth = tzf.TypeWidth;
        ps.TypeDirection = tzf.TypeDirection;
        ps.ZFColor = tzf.ZFColor.ToString("0.00000");
        ps.ZhuanFeng = tzf.ZhuanFeng.ToString("0.00000");
        return ps;
    }

    /// <summary>
    /// Redo.Undo yields a snapshot or null; with null nothing changes. The object is found by name
    /// under the surfaces' parent and every recorded property is written back.
    /// </summary>
    public void UndoModePaving()
    {
        PavingStruct ps = Redo.Undo();
        if (ps == null)
        {
            return;
        }
        GameObject mode = ModeStaticClass.ModeClass.transform.parent.Find(ps.ModeName).gameObject;
        mode.transform.localScale = GlobalClass.StringToVector3(ps.ModeLocalScale);
        Material mat = mode.GetComponent<MeshRenderer>().material;
        if (ps.MainTexture != null)
        {
            // LoadImage resizes the 1x1 placeholder to the decoded image size. When a snapshot has
            // no image bytes the current texture is kept and only renamed.
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(ps.MainTexture);
            tex.Apply();
            mat.mainTexture = tex;
        }
        mat.mainTexture.name = ps.MainTextureName;
        mat.mainTextureOffset = GlobalClass.StringToVector2(ps.MainTextureOffset);
        mat.mainTextureScale = GlobalClass.StringToVector2(ps.MainTextureScale);
        mat.SetFloat("_ZFWidth", ps.ZFWidth);
        mat.SetVector("_ZhuanFeng", GlobalClass.StringToVector4(ps.ZhuanFeng));
        mat.SetFloat("_ZFType", ps.ZFType);
        mat.SetFloat("_TypeWidth", ps.TypeWidth);
        mat.SetFloat("_TypeDirection", ps.TypeDirection);
        mat.SetColor("_ZFColor", GlobalClass.StringToColor(ps.ZFColor));
        mat.SetFloat("_OpenZF", ps.OpenZF);
        // Restores the cached signature so SetNewTex compares against the restored state.
        PavingProperties[ps.ModeName] = ps.PavingPropertie;
    }

    /// <summary>
    /// Replays a snapshot from Redo.Redo with the same steps as UndoModePaving; any property added
    /// to the snapshot must be restored in both methods.
    /// </summary>
    public void ReductionModePaving()
    {
        PavingStruct ps = Redo.Redo();
        if (ps == null)
        {
            return;
        }
        GameObject mode = ModeStaticClass.ModeClass.transform.parent.Find(ps.ModeName).gameObject;
        mode.transform.localScale = GlobalClass.StringToVector3(ps.ModeLocalScale);
        Material mat = mode.GetComponent<MeshRenderer>().material;
        if (ps.MainTexture != null)
        {
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(ps.MainTexture);
            tex.Apply();
            mat.mainTexture = tex;
        }
        mat.mainTexture.name = ps.MainTextureName;
        mat.mainTextureOffset = GlobalClass.StringToVector2(ps.MainTextureOffset);
        mat.mainTextureScale = GlobalClass.StringToVector2(ps.MainTextureScale);
        mat.SetFloat("_ZFWidth", ps.ZFWidth);
        mat.SetVector("_ZhuanFeng", GlobalClass.StringToVector4(ps.ZhuanFeng));
        mat.SetFloat("_ZFType", ps.ZFType);
        mat.SetFloat("_TypeWidth", ps.TypeWidth);
        mat.SetFloat("_TypeDirection", ps.TypeDirection);
        mat.SetColor("_ZFColor", GlobalClass.StringToColor(ps.ZFColor));
        mat.SetFloat("_OpenZF", ps.OpenZF);
        PavingProperties[ps.ModeName] = ps.PavingPropertie;
    }
}
