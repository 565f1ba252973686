/*
 * Runs the room's on-screen controls. It slides and resizes the left, bottom and product panels
 * with DOTween, and opens pop-up windows from the bottom toggles. It fills the convention,
 * irregular, combination and pinhua pattern lists from image files or user-data rows. Clicking a
 * list entry sets the paving method and passes the entry's name to the matching controller,
 * usually once its window has slid into place. ShowWindows and ShowWindowsToggle remember what is
 * open, so the next bottom toggle can slide it away. The product settings window edits
 * DragMode.ModeBase, and SetValue stops the controls from echoing writes made by code.
 */
using UnityEngine;
using System.IO;
using System.Data;
using UnityEngine.UI;
using System.Collections;
using HighlightingSystem;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using DG;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using DG.Tweening.Plugins.Core;
using UnityEngine.Events;

public class UIController : MonoBehaviour {

    /// <summary>
    /// Duration in seconds for most tweens started here. Windows are closed by sliding to anchored
    /// Y 700, and any window whose Y is above 650 is treated as hidden and needs to slide in before
    /// use.
    /// </summary>
    public float AnimSpeed = 0.3f;

    public RectTransform Left;
    public RectTransform Bottom;
    public RectTransform BottomList;
    public GameObject BottomMiddle;
    public GameObject BottomBlocker;
    public RectTransform ProductPanel;
    public RectTransform NFace;
    public RectTransform ProductButtonPanel;
    public RectTransform Product;
    public RectTransform Style;
    public GameObject StyleToggle;
    /// <summary>
    /// Left bar size recorded in InitializeUI after the bar has been fitted to the screen;
    /// ControllerButton_Click tweens back to it when the controls are reopened.
    /// </summary>
    Vector2 LeftSize;
    /// <summary>
    /// Product panel size recorded at start-up; ProductShow grows the panel back to this after
    /// collapsing it to minus the canvas height.
    /// </summary>
    Vector2 ProductPanelSize;
    public RectTransform ConventionPanel;
    public RectTransform ConventionList;
    public RectTransform Convention;
    public RectTransform IrregularPanel;
    public RectTransform IrregularList;
    public RectTransform Irregular;
    public RectTransform IrregularWindows;
	public RectTransform CombinationPanel;
    public RectTransform Combination;
    public RectTransform CombinationWindows;
	public RectTransform CombinationUIList;

    [Header("拼花UI")]
    public RectTransform PinhuaPanel;
    public RectTransform Pinhua;
    public RectTransform PinhuaWindows;
    public RectTransform PinhuaUIList;
    public RectTransform PinhuaManageUIList;
    public RectTransform PinhuaCreatPanel;
    public RectTransform PinhuaManagePanel;
    public RectTransform PinhuaButtonPanel;

    [Header("切割UI")]
    public RectTransform Cut;
    public RectTransform CutWindows;

    [Header("二维码UI")]   
    public RectTransform QRWindows;
    public RawImage QRImage;

    public GameObject VRGameObject;
    /// <summary>
    /// Shared instance used by other classes to reach this controller; Awake and Start decide which
    /// instance holds it.
    /// </summary>
    public static UIController UIObject;
    /// <summary>
    /// Window currently slid up to the panel row by a bottom toggle or a list click.
    /// BottomButtonValueChange slides it back to 700, and ControllerButton_Click hides it and shows
    /// it again only when its anchored X is 0.
    /// </summary>
    private RectTransform ShowWindows;
    /// <summary>
    /// Bottom toggle that last opened a panel or window; a null call to BottomButtonValueChange
    /// turns it off.
    /// </summary>
    private Toggle ShowWindowsToggle;
    public Button ChexiaoBtn;
    public Button HuanyuanBtn;
    public GameObject SetCreatWindows;
    public Toggle QuanjingBtn;   
    [System.NonSerialized]
    public Toggle IsSelect;
    public Image Logo;
    public GameObject UIWindow;
    public GameObject ShareBtn;

    [System.NonSerialized]
    public float ShowPanelPosY;

    public GameObject JsqUI;
    

    /// <summary>
    /// Asset bundles loaded by the list coroutines, keyed by file name so each bundle file is
    /// loaded once per controller. ClearAssets unloads them when leaving the room.
    /// </summary>
    public Dictionary<string, AssetBundle> TextureAssetBundles = new Dictionary<string, AssetBundle>();

    void Awake()
    {
        // The first instance is kept as the shared instance, and later instances do not replace
        // it, but for a room opened in place of another, which takes it at Start.
        if (UIObject == null)
        {
            UIObject = gameObject.GetComponent<UIController>();
        }

        // The floating control is hidden while the room is open; UnloadSceneComplete shows it
        // again after the return to the hidden scene.
        FloatingController.Hide();
        // A brand logo image is used only if the file exists; otherwise the logo keeps the sprite
        // set in the scene.
        string LogoPath = GlobalClass.GetBrand_FilePath() + "/DIYLogo.png";
        if (File.Exists(LogoPath))
        {
            Logo.sprite = ImageTool.LoadSpritByPath(LogoPath, 110, 40, true);
        }

        // Cached once here, so a canvas height change later in the session does not move windows
        // that compare against this value.
        ShowPanelPosY = GetPanelPosY();
    }

    /// <summary>
    /// Gives the anchored Y at which pop-up windows rest. The result is zero when half the scaled
    /// canvas height is at least 315 (120 plus 195); otherwise it is the shortfall. With a height
    /// of 1080, 540 - 315 = 225 gives 0. With a height of 500, 250 - 315 = -65 gives 65.
    /// </summary>
    public static float GetPanelPosY()
    {
        float PanelPostion = UICanvesScaler.GetScaleHeight() / 2 - 120 - 195;
        if (PanelPostion >= 0)
        {
            return 0;
        }
        else
        {
            return -PanelPostion;
        }
    }

    void Start ()
	{
        // The room takes the place of the scene it was opened from (hidden until BackSceneKu) and of a room left for it.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(GlobalClass.OpenSceneName));
        // GetSceneByName returns an invalid scene when nothing of that name is loaded, so the
        // empty array makes the loop skip it.
        Scene hidden = SceneManager.GetSceneByName(GlobalClass.HideSceneName);
        foreach (GameObject root in hidden.IsValid() ? hidden.GetRootGameObjects() : new GameObject[0])
            root.SetActive(false);
        UguiWaitingBox.Close();
        // A non-empty name here means this room was opened in place of another room. That room is
        // unloaded, and this instance becomes the shared one.
        if (GlobalClass.ProOpenSceneName != string.Empty)
        {
            SceneManager.UnloadSceneAsync(SceneManager.GetSceneByName(GlobalClass.ProOpenSceneName));
            UIObject = this;
        }
        StartCoroutine(InitializeUI());
    }

    /// <summary>
    /// Sets up the controls once the room starts. It shows or hides the panoramic toggle, fits the
    /// left bar to the screen and records the panel sizes. It then hides the style toggle unless in
    /// PSB mode, draws the QR code, and waits one frame before sizing the bottom bar.
    /// </summary>
    IEnumerator InitializeUI()
    {
        if (ModeStaticClass.ModeClass.IsPanoramic)
        {
            // In panoramic mode the toggle starts on, so the camera can orbit from the start; in
            // other modes the toggle is removed.
            QuanjingBtn.isOn = true;
        }
        else
        {
            QuanjingBtn.gameObject.SetActive(false);
        }
        RejectController.Init.InitializeReject();

        // The left bar gets the canvas height minus 180. If the button list is shorter, the bar
        // shrinks to the list plus 30 and the More button is hidden. Example: a canvas of 1080
        // gives 900, and a 600-high list makes the bar 630 high with no More button.
        float LeftHeight = UICanvesScaler.GetScaleHeight() - 180;
        float ListHeight = Left.transform.Find("ScrollView/Viewport/ButtonList").GetComponent<RectTransform>().sizeDelta.y;

        if (LeftHeight > ListHeight)
        {
            LeftHeight = ListHeight + 30;
            Left.transform.Find("More").gameObject.SetActive(false);
            Left.sizeDelta = new Vector2(60, LeftHeight);
        }
        else
        {
            Left.transform.Find("More").gameObject.SetActive(true);
            Left.sizeDelta = new Vector2(60, LeftHeight);
        }

        // Undo and redo start disabled; CheXiao and Huanyuan enable them from the undo object's
        // Frist and Last flags after each step.
        ChexiaoBtn.interactable = false;
        HuanyuanBtn.interactable = false;

        // Recorded after the fit above, so collapsing and reopening the panels returns to the
        // fitted sizes rather than to the scene defaults.
        LeftSize = Left.sizeDelta;
        ProductPanelSize = ProductPanel.sizeDelta;

        if (PeiZhuanController.SceneTemp != null)
        {
            // Unload(false) releases the bundle while keeping objects already loaded from it,
            // which this room may still use.
            PeiZhuanController.SceneTemp.Unload(false);
        }

        StyleToggle.SetActive(ModeStaticClass.ModeClass.IsPSB);

        // The QR code encodes the open scene's name; SaveQRCode builds the same code again when
        // saving.
        QRImage.texture = QRTool.CreatQRTextureForString(GlobalClass.OpenSceneName, 1);

        // Waits one frame so the layout has sized BottomList; the bottom bar is then set to that
        // width plus 10, the width ControllerButton_Click restores later.
        yield return null;

        Bottom.sizeDelta = new Vector2(BottomList.sizeDelta.x + 10, 60);
    }
    /// <summary>
    /// Pages the left list down by one view per click. The view is the bar height minus 30. If more
    /// than a full view remains below the current offset, the list moves down one view; otherwise
    /// it snaps to the end. Example: list 1000, bar 430 gives a view of 400. At offset 0, 1000 -
    /// 400 - 0 = 600 &gt; 400, so it moves to 400. At 400, 200 remains, so it moves to 600.
    /// </summary>
    public void LeftMore_Click(RectTransform List)
    {
        // Any leftover scroll inertia is stopped, so the ScrollRect does not move the list while
        // the tween runs.
        Left.transform.Find("ScrollView").GetComponent<ScrollRect>().velocity = Vector2.zero;
        float ViewHeight = Left.sizeDelta.y - 30;
        if (List.sizeDelta.y - ViewHeight - List.anchoredPosition.y > ViewHeight)
        {
            List.DOAnchorPosY(List.anchoredPosition.y + ViewHeight, 0.3f, true);
        }
        else
        {
            List.DOAnchorPosY(List.sizeDelta.y - ViewHeight, 0.3f, true);
        }
    }
    /// <summary>
    /// Acts only in panoramic mode. Turning it on switches off the selected right tool and lets the
    /// camera orbit. Turning it off gives control back to that tool and stops orbiting.
    /// </summary>
    public void QuanJing_ValueChange(Toggle Tog)
    {
        if (ModeStaticClass.ModeClass.IsPanoramic)
        {
            if (Tog.isOn)
            {
                if (IsSelect!=null)
                {
                    IsSelect.isOn = false;
                }
                ModeStaticClass.ModeClass.CameraOrbitController.IsMove = true;
                // The Mark and BackGround children are swapped, and targetGraphic follows the
                // visible one so the toggle's colour transitions apply to what is shown.
                Tog.targetGraphic = Tog.transform.Find("Mark").GetComponent<Graphic>();
                QuanjingBtn.transform.Find("Mark").gameObject.SetActive(true);
                QuanjingBtn.transform.Find("BackGround").gameObject.SetActive(false);
            }
            else
            {
                if (IsSelect != null)
                {
                    IsSelect.isOn = true;
                }
                ModeStaticClass.ModeClass.CameraOrbitController.IsMove = false;
                Tog.targetGraphic = Tog.transform.Find("BackGround").GetComponent<Graphic>();
                QuanjingBtn.transform.Find("BackGround").gameObject.SetActive(true);
                QuanjingBtn.transform.Find("Mark").gameObject.SetActive(false);
            }
        }
    }
	/// <summary>
	/// On selects the Creat product model and off selects Paving. ParsingURL only opens the
	/// irregular window after a scan when the model is Paving.
	/// </summary>
	public void ChangeModel_Value(Toggle Tog)
	{
		if (Tog.isOn)
		{
			TextureController.UserTexture.PM = ProductModel.Creat;
            Tog.targetGraphic = Tog.transform.Find("Mark").GetComponent<Graphic>();
            Tog.transform.Find("Mark").gameObject.SetActive(true);
            Tog.transform.Find("BackGround").gameObject.SetActive(false);
        }
        else
		{
			TextureController.UserTexture.PM = ProductModel.Paving;
            Tog.targetGraphic = Tog.transform.Find("BackGround").GetComponent<Graphic>();
            Tog.transform.Find("BackGround").gameObject.SetActive(true);
            Tog.transform.Find("Mark").gameObject.SetActive(false);
        }
	}

	public void ButtonListBlocker_Click()
	{
        UguiNoticeBox.Show("当前产品不允许使用这个功能");
    }

    /// <summary>
    /// Opens the settings window for the selected DragMode.ModeBase and does nothing when none is
    /// selected. BottomButtonValueChange(null) first closes any open list panel and window. The
    /// ProductSet panel then slides to Y 0, and only after it arrives are its controls filled from
    /// the object.
    /// </summary>
    public void ShowSetCreatWindows()
    {
        if (DragMode.ModeBase != null)
        {
            BottomButtonValueChange(null);
            SetCreatWindows.SetActive(true);
            SetCreatWindows.transform.Find("ProductSet").GetComponent<RectTransform>().DOLocalMoveY(0, AnimSpeed, true).OnComplete(() =>
            {
                // SetValue stays true while the controls are filled, so their change handlers
                // return instead of writing the same values back to the object.
                SetValue = true;
                // The preview uses the main texture of the object's Zhuan child, made into a
                // sprite covering the whole texture with its pivot at the bottom-left corner.
                Texture2D TileTexture = DragMode.ModeBase.transform.Find("Zhuan").GetComponent<MeshRenderer>().material.mainTexture as Texture2D;
                SetCreatWindows.transform.Find("ProductSet/ProductImage").GetComponent<Image>().sprite = Sprite.Create(TileTexture, new Rect(0, 0, TileTexture.width, TileTexture.height), new Vector2(0, 0));

                SetCreatWindows.transform.Find("ProductSet/IsZhuanFeng").GetComponent<Toggle>().isOn = DragMode.ModeBase.IsZhuanFeng;

                SetCreatWindows.transform.Find("ProductSet/IsLockUV").GetComponent<Toggle>().isOn = DragMode.ModeBase.IsLockUV;

                // Width and height come from the X and Z of DefaultScale, so the object's depth
                // axis is shown as its height.
                SetCreatWindows.transform.Find("ProductSet/WidthSlider").GetComponent<Slider>().value = DragMode.ModeBase.DefaultScale.x;
                SetCreatWindows.transform.Find("ProductSet/HeightSlider").GetComponent<Slider>().value = DragMode.ModeBase.DefaultScale.z;

                SetCreatWindows.transform.Find("ProductSet/WidthInputField").GetComponent<InputField>().text = DragMode.ModeBase.DefaultScale.x.ToString();
                SetCreatWindows.transform.Find("ProductSet/HeightInputField").GetComponent<InputField>().text = DragMode.ModeBase.DefaultScale.z.ToString();

                SetCreatWindows.transform.Find("ProductSet/IsLockPosition").GetComponent<Toggle>().isOn = DragMode.ModeBase.IsLockPosition;

                SetValue = false;
            });
        }
    }
    /// <summary>
    /// Slides ProductSet up to 700, then clears the preview sprite and deactivates the window.
    /// Unused assets are unloaded last, so the preview no longer holds the sprite made in
    /// ShowSetCreatWindows at that point.
    /// </summary>
    public void ColoseSetCreatWindows()
    {
        SetCreatWindows.transform.Find("ProductSet").GetComponent<RectTransform>().DOLocalMoveY(700, AnimSpeed, true).OnComplete(() =>
        {
            SetCreatWindows.transform.Find("ProductSet/ProductImage").GetComponent<Image>().sprite = null;
            SetCreatWindows.SetActive(false);
            Resources.UnloadUnusedAssets();
        });
    }
    /// <summary>
    /// The selected object is destroyed and the window closed only when the user answers OK; any
    /// other answer leaves both as they are.
    /// </summary>
    public void DeleteCreatBase()
    {
        UguiMessageBox.Show("提示", "是否要删除该产品？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
        {
            if (Ubtn == UguiMessageButton.Ok)
            {
                Destroy(DragMode.ModeBase.gameObject);
                ColoseSetCreatWindows();
            }
        });
    }

    /// <summary>
    /// Guard raised while code writes to the settings controls itself. Each Set handler below
    /// returns at once while it is true, so code-driven slider and text changes do not resize the
    /// object.
    /// </summary>
    bool SetValue = false;
    public void SetZhuanFeng(Toggle Tog)
    {
        if (SetValue)
            return;

        // The flag is written only when it differs, so a toggle event that repeats the current
        // state leaves the object untouched.
        if (DragMode.ModeBase.IsZhuanFeng != Tog.isOn)
        {
            DragMode.ModeBase.IsZhuanFeng = Tog.isOn;
        }
    }
    /// <summary>
    /// A slider edit resizes the object and copies the value into the text box, keeping both
    /// controls in step.
    /// </summary>
    public void SetModeWidth(Slider WidthSlider)
    {
        if (SetValue)
            return;

        if (DragMode.ModeBase != null)
        {
            DragMode.ModeBase.SetWidth(WidthSlider.value);
            SetCreatWindows.transform.Find("ProductSet/WidthInputField").GetComponent<InputField>().text = WidthSlider.value.ToString();
        }
    }
    /// <summary>
    /// Typed text is clamped to the width slider's range, and the box is rewritten with the bound
    /// it hit. The object and slider then take the value. Example with a range of 0.5 to 3: typing
    /// 5 puts 3 in the box, on the slider and on the object.
    /// </summary>
    public void SetModeWidthInputFiled(InputField TextBox)
    {
        if (SetValue)
            return;

        if (DragMode.ModeBase != null)
        {
            Slider WidthSlider = SetCreatWindows.transform.Find("ProductSet/WidthSlider").GetComponent<Slider>();

            float Value = float.Parse(TextBox.text);
            if (Value > WidthSlider.maxValue)
            {
                TextBox.text = WidthSlider.maxValue.ToString();
                Value = WidthSlider.maxValue;
            }
            if (Value < WidthSlider.minValue)
            {
                TextBox.text = WidthSlider.minValue.ToString();
                Value = WidthSlider.minValue;
            }

            DragMode.ModeBase.SetWidth(Value);
            WidthSlider.value = Value;
        }
    }
    /// <summary>
    /// Same as SetModeWidth for the Z size: the object is resized and the height text box mirrors
    /// the slider.
    /// </summary>
    public void SetModeHeight(Slider HeightSlider)
    {
        if (SetValue)
            return;

        if (DragMode.ModeBase != null)
        {
            DragMode.ModeBase.SetHeight(HeightSlider.value);
            SetCreatWindows.transform.Find("ProductSet/HeightInputField").GetComponent<InputField>().text = HeightSlider.value.ToString();
        }
    }
    /// <summary>
    /// Height counterpart of SetModeWidthInputFiled, clamping typed text to the height slider's
    /// minimum and maximum before applying it.
    /// </summary>
    public void SetModeHeightInputFiled(InputField TextBox)
    {
        if (SetValue)
            return;

        if (DragMode.ModeBase != null)
        {
            Slider HeightSlider = SetCreatWindows.transform.Find("ProductSet/HeightSlider").GetComponent<Slider>();

            float Value = float.Parse(TextBox.text);
            if (Value > HeightSlider.maxValue)
            {
                TextBox.text = HeightSlider.maxValue.ToString();
                Value = HeightSlider.maxValue;
            }
            if (Value < HeightSlider.minValue)
            {
                TextBox.text = HeightSlider.minValue.ToString();
                Value = HeightSlider.minValue;
            }

            DragMode.ModeBase.SetHeight(Value);
            HeightSlider.value = Value;
        }
    }
    /// <summary>
    /// Asks the object to reset its width and shows the returned value in both controls. SetValue
    /// is raised meanwhile, so the slider and box handlers do not apply the value a second time.
    /// </summary>
    public void ResetWidth()
    {
        if (DragMode.ModeBase != null)
        {
            SetValue = true;

            float Value = DragMode.ModeBase.ResetWidth();
            Slider WidthSlider = SetCreatWindows.transform.Find("ProductSet/WidthSlider").GetComponent<Slider>();

            SetCreatWindows.transform.Find("ProductSet/WidthInputField").GetComponent<InputField>().text = Value.ToString();
            WidthSlider.value = Value;

            SetValue = false;
        }
    }
    /// <summary>
    /// Height counterpart of ResetWidth: the object supplies the reset value, and the controls are
    /// updated under the SetValue guard.
    /// </summary>
    public void ResetHeight()
    {
        if (DragMode.ModeBase != null)
        {
            SetValue = true;

            float Value = DragMode.ModeBase.ResetHeight();
            Slider HeightSlider = SetCreatWindows.transform.Find("ProductSet/HeightSlider").GetComponent<Slider>();

            SetCreatWindows.transform.Find("ProductSet/HeightInputField").GetComponent<InputField>().text = Value.ToString();
            HeightSlider.value = Value;

            SetValue = false;
        }
    }
    /// <summary>
    /// Copies the toggle into the object's IsLockUV only when it differs and an object is selected.
    /// </summary>
    public void SetLockUV(Toggle Tog)
    {
        if (SetValue)
            return;

        if (DragMode.ModeBase != null)
        {
            if (DragMode.ModeBase.IsLockUV != Tog.isOn)
            {
                DragMode.ModeBase.IsLockUV = Tog.isOn;
            }
        }
    }
    /// <summary>
    /// Copies the toggle into the object's IsLockPosition under the same guard and change check as
    /// the other settings toggles.
    /// </summary>
    public void SetModeLockPosition(Toggle Tog)
    {
        if (SetValue)
            return;

        if (DragMode.ModeBase != null)
        {
            if (DragMode.ModeBase.IsLockPosition != Tog.isOn)
            {
                DragMode.ModeBase.IsLockPosition = Tog.isOn;
            }
        }
    }


    //控制板
    public void ControllerButton_Click(Toggle Tog)
    {
        // Collapses or restores the left and bottom bars. The toggle stays non-interactable until
        // the last tween finishes, so a second click cannot start opposing tweens.
        Tog.interactable = false;
        if (Tog.isOn)
        {
            Tog.transform.Find("Background").gameObject.SetActive(false);
            Tog.transform.Find("CheckMark").gameObject.SetActive(true);
            Tog.targetGraphic = Tog.transform.Find("CheckMark").GetComponent<Graphic>();
            Left.DOSizeDelta(LeftSize, AnimSpeed);
            // On opening, BottomMiddle and any window resting at anchored X 0 are shown only after
            // the bottom bar has grown back to the list width plus 10.
            Bottom.DOSizeDelta(new Vector2(BottomList.sizeDelta.x + 10, 60), AnimSpeed).OnComplete(() =>
            {
                BottomMiddle.SetActive(true);
                Tog.interactable = true;
                if (ShowWindows != null)
                {
                    if (ShowWindows.anchoredPosition.x == 0)
                    {
                        ShowWindows.gameObject.SetActive(true);
                    }
                }
            });
        }
        else
        {
            Tog.transform.Find("Background").gameObject.SetActive(true);
            Tog.transform.Find("CheckMark").gameObject.SetActive(false);
            Tog.targetGraphic = Tog.transform.Find("Background").GetComponent<Graphic>();
            // On closing, a visible window at X 0 and BottomMiddle are hidden first; then the left
            // bar's height and the bottom bar's width tween to zero.
            if (ShowWindows != null)
            {
                if (ShowWindows.anchoredPosition.x == 0 && ShowWindows.gameObject.activeSelf)
                {
                    ShowWindows.gameObject.SetActive(false);
                }
            }
            BottomMiddle.SetActive(false);
            Left.DOSizeDelta(new Vector2(Left.sizeDelta.x, 0), AnimSpeed);
            Bottom.DOSizeDelta(new Vector2(0, Bottom.sizeDelta.y), AnimSpeed).OnComplete(() =>
            {
                Tog.interactable = true;
            });
        }
    }

    //产品和款式状态设置
    public void ProductShow(Toggle Tog)
    {
        // Shows or hides the product panel in two chained steps, with the toggle re-enabled only
        // at the end of each chain. On opening, the button strip widens to 200 and then the panel
        // grows to its recorded size. On closing, the panel shrinks to minus the canvas height and
        // then the strip narrows to 0.
        Tog.interactable = false;
        if (Tog.isOn)
        {
            Tog.transform.Find("Background").gameObject.SetActive(false);
            Tog.transform.Find("CheckMark").gameObject.SetActive(true);
            ProductButtonPanel.DOSizeDelta(new Vector2(200, 50), AnimSpeed, true).OnComplete(() =>
            {
                ProductPanel.DOSizeDelta(ProductPanelSize, AnimSpeed).OnComplete(() =>
                {
                    Tog.interactable = true;
					// The NFace button is shown only once the panel is fully open, and only when
					// the loaded product reports IsNFace.
					NFace.gameObject.SetActive(LoadProduct.LoadProductObject.IsNFace);
                });
            });
        }
        else
        {
            Tog.transform.Find("Background").gameObject.SetActive(true);
            Tog.transform.Find("CheckMark").gameObject.SetActive(false);
            NFace.gameObject.SetActive(false);
            ProductPanel.DOSizeDelta(new Vector2(ProductPanelSize.x, -UICanvesScaler.GetScaleHeight()), AnimSpeed).OnComplete(() =>
            {
                ProductButtonPanel.DOSizeDelta(new Vector2(0, 50), AnimSpeed, true).OnComplete(() =>
                {
                    Tog.interactable = true;
                });
            });
        }
    }
    /// <summary>
    /// Switches between the Product and Style pages by toggle name. The chosen page is activated
    /// and slides to X 0, while the other slides out (Style to 150, Product to -160) and is
    /// deactivated when its tween ends. The toggle that is on is made non-interactable so it cannot
    /// be clicked off; it is re-enabled once it turns off.
    /// </summary>
    public void ChangeProductAndStyle(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;

            switch (Tog.name)
            {
                case "Product":
                    Product.gameObject.SetActive(true);
                    this.Product.DOLocalMoveX(0, AnimSpeed);
                    Style.DOLocalMoveX(150, AnimSpeed).OnComplete(()=> 
                    {
                        Style.gameObject.SetActive(false);
						NFace.gameObject.SetActive(LoadProduct.LoadProductObject.IsNFace);
					});
                    break;
                case "Style":
                    Style.gameObject.SetActive(true);
                    this.Style.DOLocalMoveX(0, AnimSpeed);
					NFace.gameObject.SetActive(false);
					this.Product.DOLocalMoveX(-160, AnimSpeed).OnComplete(()=> 
                    {
                        Product.gameObject.SetActive(false);
                    });
                    break;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }

    public void Help_Click()
    {
        HelpController.HelpShow("DIYHelp");
    }

    //窗口的控制面板
    public void BottomButtonValueChange(Toggle Tog)
    {
        // Runs for each bottom toggle change, and with null to close everything. All four list
        // panels and BottomMiddle are hidden before anything else.
        ConventionPanel.gameObject.SetActive(false);
        IrregularPanel.gameObject.SetActive(false);
		CombinationPanel.gameObject.SetActive(false);
        PinhuaPanel.gameObject.SetActive(false);

        BottomMiddle.SetActive(false);

        if (ShowWindows != null)
        {
            // The current window is slid out only if it sits near the panel row (Y below
            // ShowPanelPosY plus 10), so a window that is already leaving is not tweened again.
            if (ShowWindows.anchoredPosition.y < (ShowPanelPosY + 10))
            {
                // Copied to a local, so the completion callback deactivates this window even if
                // ShowWindows is reassigned below before the tween ends.
                RectTransform ClosingWindows = ShowWindows;
                ClosingWindows.DOAnchorPosY(700, AnimSpeed).OnComplete(() =>
                {
                    ClosingWindows.gameObject.SetActive(false);
                });
            }
        }

        // A null call only turns off the remembered toggle and returns; no panel or window is
        // opened.
        if (Tog == null)
        {
            if (ShowWindowsToggle != null)
            {
                ShowWindowsToggle.isOn = false;
            }
            return;
        }

        // Turning a toggle on closes the product settings window and remembers the toggle, then
        // opens by name. The four list toggles show their panel and build their list. The window
        // toggles disable themselves and slide their window up to the panel row.
        if (Tog.isOn)
        {
            ColoseSetCreatWindows();
            ShowWindowsToggle = Tog;
            switch (Tog.name)
            {
                case "Convention":
                    BottomMiddle.SetActive(true);
                    ConventionPanel.gameObject.SetActive(true);
                    CreatConventionList();
                    break;

                case "Irregular":
                    BottomMiddle.SetActive(true);
                    IrregularPanel.gameObject.SetActive(true);
                    CreatIrregularList();
                    break;

                case "Combination":
                    BottomMiddle.SetActive(true);
					// Texture changes are enabled for combination, and the list is built only when
					// empty; ChangeCombinationType and DIYModeShow rebuild it later.
					CombinationClass.CmbObject.IsChangeTexture = true;
                    CombinationPanel.gameObject.SetActive(true);
					if (CombinationUIList.childCount == 0)
					{
						CreatCombinationList();
					}
					break;

                case "Pinhua":
                    BottomMiddle.SetActive(true);
                    PinhuaPanel.gameObject.SetActive(true);
                    break;

                case "RejectButton":
                    Tog.interactable = false;
                    // The reject controller shows its own window and returns it, so this
                    // controller can slide it away later like the others.
                    ShowWindows = RejectController.Init.ShowWindow();
                    break;

                case "CutButton":
                    Tog.interactable = false;
                    CutWindows.gameObject.SetActive(true);
                    CutWindows.DOAnchorPosY(GetPanelPosY(), AnimSpeed);
                    ShowWindows = CutWindows;
                    // Cutting is enabled and the original texture is recorded before the user
                    // starts cutting; CutCanel and the off branch below end it.
                    CutController.UserCut.IsCut = true;
                    CutController.UserCut.SetOriginalTexture();
                    break;
                case "ZFButton":
                    Tog.interactable = false;
                    ShowWindows = ZFController.Init.Show();
                    // Opening this window turns off the product's selected toggle, if there is
                    // one.
                    if (LoadProduct.LoadProductObject.SelectProductTog)
                    {
                        LoadProduct.LoadProductObject.SelectProductTog.isOn = false;
                    }
                    break;

                case "QRCode":
                    Tog.interactable = false;
                    QRWindows.gameObject.SetActive(true);
                    QRWindows.DOAnchorPosY(GetPanelPosY(), AnimSpeed);
                    ShowWindows = QRWindows;
                    break;
            }
        }
        else
        {
            // The off branch re-enables the toggle and undoes per-mode state. For most toggles,
            // the window itself was already slid away by the ShowWindows check at the top.
            Tog.interactable = true;

            switch (Tog.name)
            {

                case "CutButton":
                    CutController.UserCut.IsCut = false;
                    break;

				case "Combination":
					CombinationClass.CmbObject.IsChangeTexture = false;
					break;

                case "Pinhua":
                    PinhuaController.UserController.IsChangeTexture = false;
                    break;

                case "QRCode":
                    QRWindows.DOAnchorPosY(700, AnimSpeed).OnComplete(() =>
                    {
                        QRWindows.gameObject.SetActive(false);
                    });
                    break;
            }
        }
    }

    /// <summary>
    /// The toggle is made interactable before being turned off, because its on branch disabled it.
    /// </summary>
    public void CloseQRCode(Toggle QRToggle)
    {
        QRToggle.interactable = true;
        QRToggle.isOn = false;
    }
    /// <summary>
    /// Rebuilds the QR texture for the open scene's name and passes it through CreateImageView. The
    /// returned texture is saved as a quality-100 JPEG under the scene name, with a notice on
    /// success and a message box on failure.
    /// </summary>
    public void SaveQRCode()
    {
        if (GlobalClass.OpenSceneName!=null)
        {
            string SceneName = GlobalClass.OpenSceneName;
            CreateImageView.Creat(QRTool.CreatQRTextureForString(SceneName, 1), SceneName, (Texture2D texture) =>
            {
                byte[] Image = texture.EncodeToJPG(100);
                if (ImageViewer.SaveImage(Image, SceneName))
                {
                    UguiNoticeBox.Show("二维码保存成功");
                    
                }
                else
                {
                    UguiMessageBox.Show("提示", "二维码保存失败");

                }
            });   
        }
    }

    //贴图定位
    public void Location(Toggle Tog)
    {
        // Acts only when the mode has a location object. It shows or hides that object with the
        // toggle and swaps the toggle's Background and Checkmark children to match.
        if (ModeStaticClass.ModeClass.LocationObject != null)
        {
            if (Tog.isOn)
            {
                Tog.transform.Find("Background").gameObject.SetActive(false);
                Tog.transform.Find("Checkmark").gameObject.SetActive(true);
                ModeStaticClass.ModeClass.LocationObject.SetActive(true);
            }
            else
            {
                Tog.transform.Find("Background").gameObject.SetActive(true);
                Tog.transform.Find("Checkmark").gameObject.SetActive(false);
                ModeStaticClass.ModeClass.LocationObject.SetActive(false);
            }
        }
    }

    //二维码扫描
    public void QRShow()
    {
        // Opens the scanner; the scanned text is handled in the ParsingURL coroutine so downloads
        // can be waited on.
        QRViewer.Show((Result) =>
        {
            StartCoroutine(ParsingURL(Result));
        });
    }
    /// <summary>
    /// Handles scanned text. Only text containing the login network URL is used: with an id
    /// parameter the product texture is loaded, and without one the URL is opened in the browser.
    /// Any other text is only logged. A known product loads from its local paving path; an unknown
    /// one is fetched through the server.
    /// </summary>
    IEnumerator ParsingURL(string ResultText)
    {
        yield return null;
        Debug.Log(ResultText);
        if (ResultText.Contains(LoginController.NetWorkUrl))
        {
            string product_id = GlobalClass.GetUrlParameter(ResultText, "id");
            Debug.Log(product_id);
            if (product_id != string.Empty)
            {
                string ImagePath = string.Empty;
                if (GlobalClass.Products.ContainsKey(product_id))
                {
                    ProductData data = GlobalClass.Products[product_id];
                    ImagePath = "file://" + GlobalClass.EscapeURL(data.PavPath);
                }
                if (ImagePath == string.Empty)
                {
                    // Two chained requests run under a waiting box. The first, with
                    // type=peizhuanbao appended, returns the image URL as text; the second
                    // downloads that image.
                    UguiWaitingBox.Show("下载中...", new WWW(ResultText + "&type=peizhuanbao"), (WWW WWWResult) =>
                      {
                          if (string.IsNullOrEmpty(WWWResult.error))
                          {
                              ImagePath = WWWResult.text;
                              UguiWaitingBox.Show("下载中...", new WWW(ImagePath), (WWW Result) =>
                                  {
                                      UguiWaitingBox.Close();
                                      if (string.IsNullOrEmpty(Result.error))
                                      {
                                          // Width and height are read from the downloaded texture
                                          // and passed with a copy made by ApplyTextureByTexture
                                          // from its non-readable texture.
                                          int TextureWidth = Result.texture.width;
                                          int TextureHeight = Result.texture.height;

                                          TextureController.UserTexture.SelectTextureName = product_id;
                                          TextureController.UserTexture.SetSelectTexture(GlobalClass.ApplyTextureByTexture(Result.textureNonReadable), TextureWidth, TextureHeight);
                                          // With irregular paving in Paving mode, the irregular
                                          // window is opened for public products only; in any
                                          // other case a notice tells the user the product is
                                          // ready to pave.
                                          if (TextureController.UserTexture.PavingType == PavingMethod.Irregular && TextureController.UserTexture.PM == ProductModel.Paving)
                                          {
                                              if (LoadProduct.LoadProductObject.ProductType == "public")
                                              {
                                                  Irregular_Show();
                                              }
                                          }
                                          else
                                          {
                                              UguiNoticeBox.Show("产品加载完毕，您可以直接点击铺贴位置进行铺贴！");
                                          }
                                      }
                                      else
                                      {
                                          UguiMessageBox.Show("提示", "产品加载失败");
                                      }
                                  });
                          }
                          else
                          {
                              UguiMessageBox.Show("提示", "下载失败，文件可能不存在");
                          }
                      });
                }
                else
                {
                    // The using block disposes the request once its texture has been applied or
                    // its error reported.
                    using (WWW LoadTexture = new WWW(ImagePath))
                    {
                        yield return LoadTexture;
                        UguiWaitingBox.Close();
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            int TextureWidth = LoadTexture.texture.width;
                            int TextureHeight = LoadTexture.texture.height;

                            TextureController.UserTexture.SelectTextureName = product_id;
                            // Only this local-file path sends the product id to the server; the
                            // download path above does not.
                            SendMessageToServer.SendProductMessage(product_id);
                            TextureController.UserTexture.SetSelectTexture(GlobalClass.ApplyTextureByTexture(LoadTexture.textureNonReadable), TextureWidth, TextureHeight);
                            if (TextureController.UserTexture.PavingType == PavingMethod.Irregular && TextureController.UserTexture.PM == ProductModel.Paving)
                            {
                                if (LoadProduct.LoadProductObject.ProductType == "public")
                                {
                                    Irregular_Show();
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "产品加载完毕，您可以直接点击铺贴位置进行铺贴！", UguiMessageButtonStyle.Ok);
                            }
                        }
                        else
                        {
                            Debug.Log(LoadTexture.error);
                            UguiMessageBox.Show("提示", "产品加载失败");
                        }
                    }
                }
            }
            else
            {
                Application.OpenURL(ResultText);
            }
        }
    }



    /////////////////////////////////////////////////////////////////////////////贴图切割
    public void CutCanel()
    {
        // Shared by cancel and apply. The cut window slides to (-100, 700) and is deactivated when
        // it gets there, the Cut toggle is turned off, and the cut controller's DisMemory is
        // called.
        CutWindows.DOAnchorPos(new Vector2(-100, 700), AnimSpeed).OnComplete(()=> 
        {
            CutWindows.gameObject.SetActive(false);
        });
        Cut.GetComponent<Toggle>().isOn = false;
        CutController.UserCut.DisMemory();
    }
    public void CutApply()
    {
        // The cut is applied before CutCanel runs, so DisMemory is called only after Apply.
        CutController.UserCut.Apply();
        CutCanel();
    }

    //二维码窗口的关闭按钮
    public void CloseVRWindow(Toggle Tog)
    {
        // Turning the toggle off makes its own change handler close the window.
        Tog.isOn = false;
    }

    //规则铺贴
    void CreatConventionList()
    {
        StartCoroutine(GetConvention());
    }
    /// <summary>
    /// Builds the convention list once. Each bundle file in the asset-bundle path's Irregular
    /// folder that is not yet cached is loaded and cached by file name; failed loads are not
    /// cached, so later calls try again. If the list is empty, entries are added and the first one
    /// added is switched on.
    /// </summary>
    IEnumerator GetConvention()
    {
        FileInfo[] BundleFiles = new DirectoryInfo(GlobalClass.GetAssetBunlde_Path() + "/Irregular").GetFiles();
        foreach (FileInfo BundleFile in BundleFiles)
        {
            if (!TextureAssetBundles.ContainsKey(BundleFile.Name))
            {
                WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(BundleFile.FullName));
                yield return LoadAsset;
                if (string.IsNullOrEmpty(LoadAsset.error))
                {
                    TextureAssetBundles.Add(BundleFile.Name, LoadAsset.assetBundle);
                }
            }
        }
        yield return null;
        if (ConventionList.childCount==0)
        {
            // Up to 11 jpg files from the convention image folder are used when the user has no
            // Convention modes or the permission string's third character is 0. Otherwise, each
            // user-data row of that type supplies an image named mode_name.jpg.
            if (UserDataHelper.GetModeSumByType("Convention") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
            {
                FileInfo[] Files = new DirectoryInfo(GlobalClass.GetConventionImage_Path()).GetFiles("*.jpg");
                for (int i = 0; i < Files.Length; i++)
                {
                    // The check is i > 10, so indexes 0 to 10 are loaded, at most 11 entries.
                    if (i > 10)
                    {
                        break;
                    }
                    WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(Files[i].FullName));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        GameObject go = Instantiate(Resources.Load("Convention/ConventionUIBase")) as GameObject;
                        // The entry name is the second underscore-separated part of the file name
                        // without its extension. For a_cg1.jpg it is cg1.
                        go.name = Files[i].Name.Replace(Files[i].Extension, string.Empty).Split('_')[1];
                        go.transform.SetParent(ConventionList, false);
                        go.transform.localScale = new Vector3(1, 1, 1);
                        go.transform.Find("ConventionImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                        go.GetComponent<Toggle>().group = ConventionList.GetComponent<ToggleGroup>();
                        // Names containing cg pave by convention; all others open the irregular
                        // window through Irregular_Click.
                        if (go.name.Contains("cg"))
                        {
                            go.GetComponent<ToggleValueChange>().ValueChange += Convention_Click;
                        }
                        else
                        {
                            go.GetComponent<ToggleValueChange>().ValueChange += Irregular_Click;
                        }
                        // The first entry added is switched on, so a pattern is selected as soon
                        // as the list appears.
                        if (ConventionList.childCount == 1)
                        {
                            ConventionList.GetChild(0).GetComponent<Toggle>().isOn = true;
                        }
                    }
                }
            }
            else
            {
                DataTable table = UserDataHelper.SelectModeByType("Convention");
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // Row mode is used here: the image path is built from the row's mode_name
                    // rather than from a directory listing, and rows whose image fails to load are
                    // skipped.
                    WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetConventionImage_Path() + "/" + table.Rows[i]["mode_name"].ToString() + ".jpg"));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        GameObject go = Instantiate(Resources.Load("Convention/ConventionUIBase")) as GameObject;
                        // As with files, only the second underscore-separated part of mode_name
                        // names the entry.
                        go.name = table.Rows[i]["mode_name"].ToString().Split('_')[1];
                        go.transform.SetParent(ConventionList, false);
                        go.transform.localScale = new Vector3(1, 1, 1);
                        go.transform.Find("ConventionImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                        go.GetComponent<Toggle>().group = ConventionList.GetComponent<ToggleGroup>();
                        if (go.name.Contains("cg"))
                        {
                            go.GetComponent<ToggleValueChange>().ValueChange += Convention_Click;
                        }
                        else
                        {
                            go.GetComponent<ToggleValueChange>().ValueChange += Irregular_Click;
                        }
                        if (ConventionList.childCount == 1)
                        {
                            ConventionList.GetChild(0).GetComponent<Toggle>().isOn = true;
                        }
                    }
                }
            }
        }      
    }
    /// <summary>
    /// Selecting a convention entry sets convention paving and passes the name to the convention
    /// controller. It then cancels any irregular session, which also closes the irregular panel and
    /// turns the Irregular toggle off.
    /// </summary>
    private void Convention_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            TextureController.UserTexture.PavingType = PavingMethod.Convention;
            ConventionController.UserConvention.SetConvention(Tog.name);
            Irregular_Canel();
        }
    }

    //异形铺贴
    void CreatIrregularList()
    {
        StartCoroutine(GetIrregular());
    }
    /// <summary>
    /// Same two-stage load as GetConvention for the irregular list. Bundles from the Irregular
    /// folder are cached; then, if the list is empty, up to 11 image files or the user's Irregular
    /// rows become entries.
    /// </summary>
    IEnumerator GetIrregular()
    {
        FileInfo[] BundleFiles = new DirectoryInfo(GlobalClass.GetAssetBunlde_Path() + "/Irregular").GetFiles();
        foreach (FileInfo BundleFile in BundleFiles)
        {
            if (!TextureAssetBundles.ContainsKey(BundleFile.Name))
            {
                WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(BundleFile.FullName));
                yield return LoadAsset;
                if (string.IsNullOrEmpty(LoadAsset.error))
                {
                    TextureAssetBundles.Add(BundleFile.Name, LoadAsset.assetBundle);
                }
            }
        }

        yield return null;

        if (IrregularList.childCount == 0)
        {
            if (UserDataHelper.GetModeSumByType("Irregular") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
            {
                FileInfo[] Files = new DirectoryInfo(GlobalClass.GetIrregularImage_Path()).GetFiles("*.jpg");
                for (int i = 0; i < Files.Length; i++)
                {
                    if (i > 10)
                    {
                        break;
                    }
                    WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(Files[i].FullName));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        GameObject go = Instantiate(Resources.Load("Irregular/IrregularUIBase")) as GameObject;
                        // Irregular entries keep the whole file name without its extension, unlike
                        // convention entries, which keep only the second underscore part.
                        go.name = Files[i].Name.Replace(Files[i].Extension, string.Empty);
                        go.transform.SetParent(IrregularList, false);
                        go.transform.localScale = new Vector3(1, 1, 1);
                        go.transform.Find("IrregularImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                        go.GetComponent<Toggle>().group = IrregularList.GetComponent<ToggleGroup>();
                        // No entry is switched on automatically here; the irregular window opens
                        // only when the user picks one.
                        go.GetComponent<ToggleValueChange>().ValueChange += Irregular_Click;
                    }
                }
            }

            else
            {
                DataTable table = UserDataHelper.SelectModeByType("Irregular");
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetIrregularImage_Path() + "/" + table.Rows[i]["mode_name"].ToString() + ".jpg"));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        GameObject go = Instantiate(Resources.Load("Irregular/IrregularUIBase")) as GameObject;
                        go.name = table.Rows[i]["mode_name"].ToString();
                        go.transform.SetParent(IrregularList, false);
                        go.transform.localScale = new Vector3(1, 1, 1);
                        go.transform.Find("IrregularImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                        go.GetComponent<Toggle>().group = IrregularList.GetComponent<ToggleGroup>();
                        go.GetComponent<ToggleValueChange>().ValueChange += Irregular_Click;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Sets irregular paving. If the irregular window is hidden (Y above 650), it is shown with the
    /// irregular camera, and the mode is created once it has slid into place. Otherwise the mode is
    /// created at once.
    /// </summary>
    void Irregular_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            TextureController.UserTexture.PavingType = PavingMethod.Irregular;
            if (IrregularWindows.anchoredPosition.y > 650)
            {
                ShowWindows = IrregularWindows;
                IrregularWindows.gameObject.SetActive(true);
                PublicModeClass.UserMode.IrregularCamera.gameObject.SetActive(true);
                IrregularWindows.DOAnchorPosY(GetPanelPosY(), AnimSpeed).OnComplete(() =>
                  {
                      IrregularController.UserIrregular.CreatMode(Tog.name);
                  });
            }
            else
            {
                IrregularController.UserIrregular.CreatMode(Tog.name);
            }
        }
    }
    /// <summary>
    /// Shows the irregular window and camera without creating a mode; used after a scanned product
    /// needs irregular paving.
    /// </summary>
    public void Irregular_Show()
    {
        if (IrregularWindows.anchoredPosition.y > 650)
        {
            ShowWindows = IrregularWindows;
            IrregularWindows.gameObject.SetActive(true);
            PublicModeClass.UserMode.IrregularCamera.gameObject.SetActive(true);
            IrregularWindows.DOAnchorPosY(GetPanelPosY(), AnimSpeed);
        }
    }
    /// <summary>
    /// Returns to convention paving, clears the irregular work, and turns the Irregular toggle off.
    /// The window and the irregular camera are hidden only after the window has slid to 700.
    /// </summary>
    public void Irregular_Canel()
    {
        IrregularPanel.gameObject.SetActive(false);
        TextureController.UserTexture.PavingType = PavingMethod.Convention;
        IrregularController.UserIrregular.ClearIrregular();
        IrregularWindows.DOAnchorPosY(700, AnimSpeed).OnComplete(() =>
        {
            IrregularWindows.gameObject.SetActive(false);
			PublicModeClass.UserMode.IrregularCamera.gameObject.SetActive(false);
		});
        Irregular.GetComponent<Toggle>().isOn = false;

    }
    /// <summary>
    /// Reads the irregular texture from the controller and keeps irregular paving, then hides the
    /// window and camera. Unlike Irregular_Canel, it does not clear the irregular work or change
    /// the toggle.
    /// </summary>
    public void Irregular_Apply()
    {
        IrregularController.UserIrregular.GetIrregularTexture();
        TextureController.UserTexture.PavingType = PavingMethod.Irregular;
        IrregularWindows.DOAnchorPosY(700, AnimSpeed).OnComplete(() =>
        {
            IrregularWindows.gameObject.SetActive(false);
            PublicModeClass.UserMode.IrregularCamera.gameObject.SetActive(false);
        });
    }

	//组合铺贴
	public void CreatCombinationList()
	{
		// Builds the list for the type stored in CmbObject.Type; for a type other than these two,
		// nothing is started.
		switch (CombinationClass.CmbObject.Type)
		{
			case CombinationType.huapian:
				StartCoroutine(GetCombination("huapian", false));
				break;
            case CombinationType.zjbdx:
                StartCoroutine(GetCombination("zjbdx", false));
                break;
        }
		

	}
	/// <summary>
	/// The toggle's name must be huapian or zjbdx for GetCombination to fill the list. The toggle
	/// that is on is disabled so it cannot be clicked off, and re-enabled when another type turns
	/// it off.
	/// </summary>
	public void ChangeCombinationType(Toggle Tog)
	{
		if (Tog.isOn)
		{
			Tog.interactable = false;
			StartCoroutine(GetCombination(Tog.name, true));
		}
		else
		{
			Tog.interactable = true;
		}
	}
	/// <summary>
	/// Rebuilds the combination list for one type. Bundles from the Combination folder are cached
	/// first. The type is then stored, the list is cleared and its cells resized, and entries are
	/// added from up to 11 files or the user's rows. For a name other than the two types, nothing
	/// but the asset unload at the end runs.
	/// </summary>
	IEnumerator GetCombination(string type, bool IsClick)
	{
		FileInfo[] BundleFiles = new DirectoryInfo(GlobalClass.GetAssetBunlde_Path() + "/Combination").GetFiles();
		foreach (FileInfo BundleFile in BundleFiles)
		{
			if (!TextureAssetBundles.ContainsKey(BundleFile.Name))
			{
				WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(BundleFile.FullName));
				yield return LoadAsset;
				if (string.IsNullOrEmpty(LoadAsset.error))
				{
					TextureAssetBundles.Add(BundleFile.Name, LoadAsset.assetBundle);
				}
			}
		}
		FileInfo[] Files = null;
		WWW LoadTexture = null;
        switch (type)
        {
            case "huapian":
                CombinationClass.CmbObject.Type = CombinationType.huapian;
                ClearList(CombinationUIList);
                // Huapian entries are 40 by 40 cells; zjbdx entries use 200 by 40 below.
                CombinationUIList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(40, 40);
                CombinationUIList.anchoredPosition = new Vector2(0, 0);
                // Waits a frame after clearing, so the destroyed entries are gone before new ones
                // are created.
                yield return null;

                if (UserDataHelper.GetModeSumByType("Combination-huapian") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
                {
                    Files = new DirectoryInfo(GlobalClass.GetHuapianImage_Path()).GetFiles("*.jpg");
                    for (int i = 0; i < Files.Length; i++)
                    {
                        if (i > 10)
                        {
                            break;
                        }
                        LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(Files[i].FullName));
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            // If the type changed while this image loaded, this coroutine stops
                            // adding entries, leaving the list to the call for the new type.
                            if (CombinationClass.CmbObject.Type == CombinationType.huapian)
                            {
                                GameObject go = Instantiate(Resources.Load("Huapian/CombinationUIBase")) as GameObject;
                                go.name = Files[i].Name.Replace(Files[i].Extension, string.Empty);
                                go.GetComponent<RectTransform>().Find("CombinationImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                                go.GetComponent<RectTransform>().SetParent(CombinationUIList, false);
                                go.GetComponent<Toggle>().group = CombinationUIList.GetComponent<ToggleGroup>();
                                go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                                go.GetComponent<ToggleValueChange>().ValueChange += Huapian_Click;
                                // Only when IsClick is true is the first entry switched on; a type
                                // change from the user therefore selects a pattern immediately,
                                // while the initial build does not.
                                if (CombinationUIList.childCount == 1)
                                {
                                    if (IsClick)
                                    {
                                        go.GetComponent<Toggle>().isOn = true;
                                    }
                                }
                                else
                                {
                                    go.GetComponent<Toggle>().isOn = false;
                                }

                                // One frame passes between entries, which gives the type check
                                // above a chance to see a switch made meanwhile.
                                yield return null;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Row mode for huapian: images are loaded from the huapian folder by each
                    // row's mode_name, with the same type check and selection rules.
                    DataTable table = UserDataHelper.SelectModeByType("Combination-huapian");
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetHuapianImage_Path() + "/" + table.Rows[i]["mode_name"].ToString() + ".jpg"));
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            if (CombinationClass.CmbObject.Type == CombinationType.huapian)
                            {
                                GameObject go = Instantiate(Resources.Load("Huapian/CombinationUIBase")) as GameObject;
                                go.name = table.Rows[i]["mode_name"].ToString();
                                go.GetComponent<RectTransform>().Find("CombinationImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                                go.GetComponent<RectTransform>().SetParent(CombinationUIList, false);
                                go.GetComponent<Toggle>().group = CombinationUIList.GetComponent<ToggleGroup>();
                                go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                                go.GetComponent<ToggleValueChange>().ValueChange += Huapian_Click;
                                if (CombinationUIList.childCount == 1)
                                {
                                    if (IsClick)
                                    {
                                        go.GetComponent<Toggle>().isOn = true;
                                    }
                                }
                                else
                                {
                                    go.GetComponent<Toggle>().isOn = false;
                                }
                                yield return null;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }



                break;
            case "zjbdx":
                // The zjbdx branch mirrors huapian with its own image folder, prefab and wider
                // cells, and hooks entries to ZjBdx_Click.
                CombinationClass.CmbObject.Type = CombinationType.zjbdx;
                ClearList(CombinationUIList);
                CombinationUIList.anchoredPosition = new Vector2(0, 0);
                CombinationUIList.GetComponent<GridLayoutGroup>().cellSize = new Vector2(200, 40);
                yield return null;

                if (UserDataHelper.GetModeSumByType("Combination-zjbdx") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
                {
                    Files = new DirectoryInfo(GlobalClass.GetZjbdxImage_Path()).GetFiles("*.jpg");
                    for (int i = 0; i < Files.Length; i++)
                    {
                        if (i > 10)
                        {
                            break;
                        }
                        LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(Files[i].FullName));
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            if (CombinationClass.CmbObject.Type == CombinationType.zjbdx)
                            {
                                GameObject go = Instantiate(Resources.Load("ZjBdx/CombinationUIBase")) as GameObject;
                                go.name = Files[i].Name.Replace(Files[i].Extension, string.Empty);
                                go.GetComponent<RectTransform>().Find("CombinationImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                                go.GetComponent<RectTransform>().SetParent(CombinationUIList, false);
                                go.GetComponent<Toggle>().group = CombinationUIList.GetComponent<ToggleGroup>();
                                go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                                go.GetComponent<ToggleValueChange>().ValueChange += ZjBdx_Click;
                                if (CombinationUIList.childCount == 1)
                                {
                                    if (IsClick)
                                    {
                                        go.GetComponent<Toggle>().isOn = true;
                                    }
                                }
                                else
                                {
                                    go.GetComponent<Toggle>().isOn = false;
                                }
                                yield return null;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    DataTable table = UserDataHelper.SelectModeByType("Combination-zjbdx");
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetZjbdxImage_Path() + "/" + table.Rows[i]["mode_name"].ToString() + ".jpg"));
                        yield return LoadTexture;
                        if (string.IsNullOrEmpty(LoadTexture.error))
                        {
                            if (CombinationClass.CmbObject.Type == CombinationType.zjbdx)
                            {
                                GameObject go = Instantiate(Resources.Load("ZjBdx/CombinationUIBase")) as GameObject;
                                go.name = table.Rows[i]["mode_name"].ToString();
                                go.GetComponent<RectTransform>().Find("CombinationImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                                go.GetComponent<RectTransform>().SetParent(CombinationUIList, false);
                                go.GetComponent<Toggle>().group = CombinationUIList.GetComponent<ToggleGroup>();
                                go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                                go.GetComponent<ToggleValueChange>().ValueChange += ZjBdx_Click;
                                if (CombinationUIList.childCount == 1)
                                {
                                    if (IsClick)
                                    {
                                        go.GetComponent<Toggle>().isOn = true;
                                    }
                                }
                                else
                                {
                                    go.GetComponent<Toggle>().isOn = false;
                                }
                                yield return null;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                
               
                break;
        }
		
		// Runs after either branch, so textures from the cleared entries can be released.
		Resources.UnloadUnusedAssets();
    }

	/// <summary>
	/// Selecting a huapian entry turns on the combination camera. The window slides up first if it
	/// is hidden (Y above 650), and the combination mode is created with the entry's name once it
	/// is in place.
	/// </summary>
	void Huapian_Click(Toggle Tog)
	{
		if (Tog.isOn)
		{
			PublicModeClass.UserMode.CombinationCamera.gameObject.SetActive(true);
			if (CombinationWindows.anchoredPosition.y > 650)
			{
				ShowWindows = CombinationWindows;
				CombinationWindows.gameObject.SetActive(true);
				CombinationWindows.DOAnchorPosY(GetPanelPosY(), AnimSpeed).OnComplete(() =>
				{
					CombinationClass.CmbObject.CreatCombinationMode(Tog.name);
				});
			}
			else
			{
				CombinationClass.CmbObject.CreatCombinationMode(Tog.name);
			}
		}
	}
    /// <summary>
    /// Same as Huapian_Click, but turns on the zhuanjiao and bodaxian cameras instead of the
    /// combination camera.
    /// </summary>
    void ZjBdx_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            PublicModeClass.UserMode.ZhuanjiaoCamera.gameObject.SetActive(true);
            PublicModeClass.UserMode.BodaxianCamera.gameObject.SetActive(true);
            if (CombinationWindows.anchoredPosition.y > 650)
            {
                ShowWindows = CombinationWindows;
                CombinationWindows.gameObject.SetActive(true);
                CombinationWindows.DOAnchorPosY(GetPanelPosY(), AnimSpeed).OnComplete(() =>
                {
                    CombinationClass.CmbObject.CreatCombinationMode(Tog.name);
                });
            }
            else
            {
                CombinationClass.CmbObject.CreatCombinationMode(Tog.name);
            }
        }
    }
    /// <summary>
    /// Clears the combination and stops texture changes, then turns the Combination toggle off. The
    /// window and all three cameras used by the combination clicks are hidden once the window has
    /// slid to 700.
    /// </summary>
    public void Combination_Canel()
	{
		CombinationClass.CmbObject.ClearCombination();
		CombinationClass.CmbObject.IsChangeTexture = false;
        CombinationWindows.DOAnchorPosY(700, AnimSpeed).OnComplete(() =>
        {
            CombinationWindows.gameObject.SetActive(false);
            PublicModeClass.UserMode.ZhuanjiaoCamera.gameObject.SetActive(false);
            PublicModeClass.UserMode.BodaxianCamera.gameObject.SetActive(false);
            PublicModeClass.UserMode.CombinationCamera.gameObject.SetActive(false);
        });
		Combination.GetComponent<Toggle>().isOn = false;
    }

    /// <summary>
    /// Destroy only takes effect at the end of the frame, so DetachChildren empties the list at
    /// once. A caller that checks childCount right afterwards sees 0.
    /// </summary>
    void ClearList(RectTransform List)
	{
		for (int i = 0; i < List.childCount; i++)
		{
			Destroy(List.GetChild(i).gameObject);
		}
		List.DetachChildren();
		Resources.UnloadUnusedAssets();
	}

	//拼花贴图功能
	public void PinhuaBackButton(RectTransform BackPanel)
	{
		// Slides the given sub-panel out to X 260 and the pinhua button panel back to 0. It then
		// closes the pinhua window and camera and stops texture changes.
		BackPanel.DOAnchorPosX(260, AnimSpeed);
		PinhuaButtonPanel.DOAnchorPosX(0, AnimSpeed);
		PinhuaWindows.DOAnchorPosY(700, AnimSpeed).OnComplete(()=> 
		{
			PinhuaWindows.gameObject.SetActive(false);
			PublicModeClass.UserMode.PinhuaCamera.gameObject.SetActive(false);
		});
		PinhuaController.UserController.IsChangeTexture = false;
	}
	public void CreatPinhua()
    {
        // The creation page slides in, and its list is loaded only the first time, when it has no
        // entries.
        PinhuaButtonPanel.DOAnchorPosX(-260, AnimSpeed);
        PinhuaCreatPanel.DOAnchorPosX(0, AnimSpeed).OnComplete(() =>
        {
            if (PinhuaUIList.childCount == 0)
            {
                StartCoroutine(GetPinhua());
            }
        });

    }

    /// <summary>
    /// Loads the pinhua list like the other loaders. Bundles are cached from the Combination
    /// folder, entries keep their full names and are added switched off, and one frame passes
    /// between entries. It does not check whether the list is empty; CreatPinhua and DIYModeShow
    /// see to that.
    /// </summary>
    IEnumerator GetPinhua()
    {
        FileInfo[] BundleFiles = new DirectoryInfo(GlobalClass.GetAssetBunlde_Path() + "/Combination").GetFiles();
        foreach (FileInfo BundleFile in BundleFiles)
        {
            if (!TextureAssetBundles.ContainsKey(BundleFile.Name))
            {
                WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(BundleFile.FullName));
                yield return LoadAsset;
                if (string.IsNullOrEmpty(LoadAsset.error))
                {
                    TextureAssetBundles.Add(BundleFile.Name, LoadAsset.assetBundle);
                }
            }
        }
        // Same choice as the other lists: files when the user has no Pinhua modes or the third
        // permission character is 0, user-data rows otherwise.
        if (UserDataHelper.GetModeSumByType("Pinhua") == 0 || UserDataHelper.Permissions.Substring(2, 1) == "0")
        {
            FileInfo[] Files = new DirectoryInfo(GlobalClass.GetPinhuaImage_Path()).GetFiles("*.jpg");
            for (int i = 0; i < Files.Length; i++)
            {
                if (i > 10)
                {
                    break;
                }
                WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(Files[i].FullName));
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    GameObject go = Instantiate(Resources.Load("Pinhua/PinhuaUIBase")) as GameObject;
                    go.name = Files[i].Name.Replace(Files[i].Extension, string.Empty);
                    go.GetComponent<RectTransform>().Find("PinhuaImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                    go.GetComponent<RectTransform>().SetParent(PinhuaUIList, false);
                    go.GetComponent<Toggle>().group = PinhuaUIList.GetComponent<ToggleGroup>();
                    go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    go.GetComponent<ToggleValueChange>().ValueChange += Pinhua_Click;
                    go.GetComponent<Toggle>().isOn = false;

                    yield return null;

                }
            }
            Files = null;
        }
        else
        {
            DataTable table = UserDataHelper.SelectModeByType("Pinhua");
            for (int i = 0; i < table.Rows.Count; i++)
            {
                WWW LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetPinhuaImage_Path() + "/" + table.Rows[i]["mode_name"].ToString() + ".jpg"));
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    GameObject go = Instantiate(Resources.Load("Pinhua/PinhuaUIBase")) as GameObject;
                    go.name = table.Rows[i]["mode_name"].ToString();
                    go.GetComponent<RectTransform>().Find("PinhuaImage").GetComponent<RawImage>().texture = GlobalClass.ApplyTextureByTexture(LoadTexture.texture);
                    go.GetComponent<RectTransform>().SetParent(PinhuaUIList, false);
                    go.GetComponent<Toggle>().group = PinhuaUIList.GetComponent<ToggleGroup>();
                    go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                    go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    go.GetComponent<ToggleValueChange>().ValueChange += Pinhua_Click;
                    go.GetComponent<Toggle>().isOn = false;

                    yield return null;

                }
            }
        }
        Resources.UnloadUnusedAssets();
    }

    public void ManagePinhua()
    {
        // Unlike the creation list, the manage list is rebuilt each time this page opens, so it
        // reflects the controller's current pinhua list.
        PinhuaButtonPanel.DOAnchorPosX(-260, AnimSpeed);
        PinhuaManagePanel.DOAnchorPosX(0, AnimSpeed).OnComplete(()=> 
        {
            LoadManageUIList();
        });


    }
    /// <summary>
    /// Clears the manage list and adds one entry per item in the controller's PinhuaList. Each
    /// entry is named after the item's object, shows its stored image and starts off.
    /// </summary>
    void LoadManageUIList()
    {
        ClearList(PinhuaManageUIList);
        for (int i = 0; i < PinhuaController.UserController.PinhuaList.Count; i++)
        {
            GameObject go = Instantiate(Resources.Load("Pinhua/PinhuaUIBase")) as GameObject;
            go.name = PinhuaController.UserController.PinhuaList[i].PinhuaObject.name;
            go.GetComponent<RectTransform>().Find("PinhuaImage").GetComponent<RawImage>().texture = PinhuaController.UserController.PinhuaList[i].Image;
            go.GetComponent<RectTransform>().SetParent(PinhuaManageUIList, false);
            go.GetComponent<Toggle>().group = PinhuaManageUIList.GetComponent<ToggleGroup>();
            go.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            go.GetComponent<ToggleValueChange>().ValueChange += ManagePinhua_Click;
            go.GetComponent<Toggle>().isOn = false;
        }
    }
    /// <summary>
    /// Replaces the image of the first manage entry with that name; names not in the list are
    /// ignored.
    /// </summary>
    public void UpdateManagePinhuaImage(string Name, Texture2D Tex)
    {
        for (int i = 0; i < PinhuaManageUIList.childCount; i++)
        {
            if (PinhuaManageUIList.GetChild(i).name == Name)
            {
                PinhuaManageUIList.GetChild(i).Find("PinhuaImage").GetComponent<RawImage>().texture = Tex;
                break;
            }
        }
    }
    /// <summary>
    /// Destroys the first manage entry with that name. It stays a child until the end of the frame,
    /// so childCount does not drop at once.
    /// </summary>
    public void DeletePinhua(string Name)
    {
        for (int i = 0; i < PinhuaManageUIList.childCount; i++)
        {
            if (PinhuaManageUIList.GetChild(i).name == Name)
            {
                Destroy(PinhuaManageUIList.GetChild(i).gameObject);
                break;
            }
        }
    }
    /// <summary>
    /// Selecting a creation entry enables texture changes, and shows the pinhua window and camera
    /// when the window is hidden. The pinhua is created from the entry's name after the slide, or
    /// at once if the window is already up.
    /// </summary>
    void Pinhua_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            PinhuaController.UserController.IsChangeTexture = true;
            if (PinhuaWindows.anchoredPosition.y > 650)
            {
                ShowWindows = PinhuaWindows;
                PinhuaWindows.gameObject.SetActive(true);
                PublicModeClass.UserMode.PinhuaCamera.gameObject.SetActive(true);
                PinhuaWindows.DOAnchorPosY(GetPanelPosY(), AnimSpeed).OnComplete(() =>
                {
                    PinhuaController.UserController.CreatPinHua(Tog.name);
                });
            }
            else
            {
                PinhuaController.UserController.CreatPinHua(Tog.name);
            }
        }
    }
    /// <summary>
    /// Same flow as Pinhua_Click, but for a saved pinhua, which the controller opens through
    /// ManagePinhuaUI.
    /// </summary>
    void ManagePinhua_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            PinhuaController.UserController.IsChangeTexture = true;
            if (PinhuaWindows.anchoredPosition.y > 650)
            {
                ShowWindows = PinhuaWindows;
                PinhuaWindows.gameObject.SetActive(true);
                PublicModeClass.UserMode.PinhuaCamera.gameObject.SetActive(true);
                PinhuaWindows.DOAnchorPosY(GetPanelPosY(), AnimSpeed).OnComplete(() =>
                {
                    PinhuaController.UserController.ManagePinhuaUI(Tog.name);
                });
            }
            else
            {
                PinhuaController.UserController.ManagePinhuaUI(Tog.name);
            }
        }
    }
    /// <summary>
    /// Jumps straight to the manage page for a named pinhua. It turns the Pinhua toggle on and
    /// places the panels without tweening: creation out at 260, buttons at -260, manage at 0. It
    /// then rebuilds the list and switches on the first entry with that name.
    /// </summary>
    public void ShowPinhuaWidows(string Name)
    {
        Pinhua.GetComponent<Toggle>().isOn = true;
        PinhuaCreatPanel.anchoredPosition = new Vector2(260, 0);
        PinhuaButtonPanel.anchoredPosition = new Vector2(-260, 0);
        PinhuaManagePanel.anchoredPosition = Vector2.zero;
        LoadManageUIList();
        for (int i = 0; i < PinhuaManageUIList.childCount; i++)
        {
            if (PinhuaManageUIList.GetChild(i).name == Name)
            {
                PinhuaManageUIList.GetChild(i).GetComponent<Toggle>().isOn = true;
                break;
            }
        }
    }
    /// <summary>
    /// Stops texture changes and turns the Pinhua toggle off at once; the window and camera are
    /// hidden only after the window has slid to 700.
    /// </summary>
    public void Pinhua_Canel()
    {
        PinhuaWindows.DOAnchorPosY(700, AnimSpeed).OnComplete(() =>
        {
            PinhuaWindows.gameObject.SetActive(false);
			PublicModeClass.UserMode.PinhuaCamera.gameObject.SetActive(false);
		});
		PinhuaController.UserController.IsChangeTexture = false;
		Pinhua.GetComponent<Toggle>().isOn = false;

    }
    /// <summary>
    /// The window is closed first, then the controller saves the pinhua.
    /// </summary>
    public void Pinhua_Apply()
    {
        Pinhua_Canel();
        PinhuaController.UserController.SavePinhua();
    }
    /// <summary>
    /// Closes the window, then destroys the pinhua's UI object and clears the reference before the
    /// controller deletes the pinhua itself.
    /// </summary>
    public void Pinhua_Delete()
    {
        Pinhua_Canel();
        Destroy(PinhuaController.UserController.UIPinhua);
        PinhuaController.UserController.UIPinhua = null;
        PinhuaController.UserController.DeletePinhua();
        Resources.UnloadUnusedAssets();
    }

	//右边按钮
	public void RightButton_Click(Toggle Tog)
	{
		// Keeps the rotate and move tools exclusive. Turning one on turns off the previous
		// selection and the panoramic toggle. Turning the selected one off clears IsSelect and
		// turns panoramic back on. The toggle's name decides whether IsRotate or IsMove is set;
		// other names change only the selection and visuals.
		if (Tog.isOn)
		{
            if (IsSelect!=null && IsSelect!=Tog)
            {
                IsSelect.isOn = false;
            }
            IsSelect = Tog;
            QuanjingBtn.isOn = false;
			Tog.transform.Find("Checkmark").gameObject.SetActive(true);
			Tog.transform.Find("Background").gameObject.SetActive(false);
			switch (Tog.name)
			{
				case "RotateButton":
					TextureController.UserTexture.IsRotate = true;
					break;
				case "MoveButton":
					TextureController.UserTexture.IsMove = true;
                    break;

            }
        }
		else
		{
            if (IsSelect != null && IsSelect == Tog)
            {
                IsSelect = null;
            }
            Tog.transform.Find("Background").gameObject.SetActive(true);
			Tog.transform.Find("Checkmark").gameObject.SetActive(false);
			switch (Tog.name)
			{
				case "RotateButton":
					TextureController.UserTexture.IsRotate = false;
					break;
				case "MoveButton":
					TextureController.UserTexture.IsMove = false;
                    break;
                
            }
            QuanjingBtn.isOn = true;
        }
    }

  




    /// <summary>
    /// Unloads the cached bundles, then returns to the hidden scene. If that scene is loaded, it
    /// becomes active, this scene unloads, and UnloadSceneComplete reactivates the hidden scene's
    /// roots. Otherwise the PeiZhuan scene is loaded, replacing every loaded scene.
    /// </summary>
    public void BackSceneKu()
    {
        ClearAssets();
        Scene LoadScene = SceneManager.GetSceneByName(GlobalClass.HideSceneName);
        if (LoadScene.IsValid())
        {
            Scene CurrentScene=SceneManager.GetActiveScene();
            SceneManager.SetActiveScene(LoadScene);
            SceneManager.UnloadSceneAsync(CurrentScene);
            // The unload is asynchronous, so the handler subscribed here still receives the unload
            // event when it finishes.
            SceneManager.sceneUnloaded += UnloadSceneComplete;
        }
        else
        {
            SceneManager.LoadScene("PeiZhuan");
        }
    }
    /// <summary>
    /// Unsubscribes first so it runs for one unload only. It then reactivates each root of the
    /// hidden scene, shows the floating control again and frees unused assets.
    /// </summary>
    private void UnloadSceneComplete(Scene unScene)
    {
        SceneManager.sceneUnloaded -= UnloadSceneComplete;

        Scene LoadScene = SceneManager.GetSceneByName(GlobalClass.HideSceneName);

        GameObject[] objs = LoadScene.GetRootGameObjects();


        for (int i = 0; i < objs.Length; i++)
        {
            objs[i].SetActive(true);
        }

        FloatingController.Show();

        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Unload(false) keeps assets already taken from each bundle. The dictionary itself is not
    /// emptied.
    /// </summary>
    void ClearAssets()
    {
        foreach (KeyValuePair<string, AssetBundle> Bundle in TextureAssetBundles)
        {
            Bundle.Value.Unload(false);
        }
    }

    //贴图的撤消和还原
    public void CheXiao()
    {
        // After stepping back, undo stays enabled unless the undo object reports Frist, and redo
        // unless it reports Last.
        TextureController.UserTexture.UndoModePaving();
        ChexiaoBtn.interactable = !TextureController.UserTexture.Redo.Frist;
        HuanyuanBtn.interactable = !TextureController.UserTexture.Redo.Last;
    }
    public void Huanyuan()
    {
        // Steps forward and updates both buttons from the same Frist and Last flags as CheXiao.
        TextureController.UserTexture.ReductionModePaving();
        ChexiaoBtn.interactable = !TextureController.UserTexture.Redo.Frist;
        HuanyuanBtn.interactable = !TextureController.UserTexture.Redo.Last;
    }
    //显示产品图片
    public void ShowProductImage()
    {
        // Builds a caption from the selected product's code, name and size, leaving out empty
        // fields. It shows the caption with a sprite of the selected texture. Nothing is shown
        // when the product id is unknown or no texture is selected.
        string message = string.Empty;
        string ProductID = TextureController.UserTexture.SelectTextureName;

        if (GlobalClass.Products.ContainsKey(ProductID))
        {
            ProductData data = GlobalClass.Products[ProductID];

            string ProductCode = data.Title;
            string ProductName = data.Name;
            string ProductSize = data.Size;

            if (!string.IsNullOrEmpty(ProductCode))
            {
                message = "产品型号：" + ProductCode + "        ";
            }
            if (!string.IsNullOrEmpty(ProductName))
            {
                message = message + "产品名称：" + ProductName + "        ";
            }
            if (!string.IsNullOrEmpty(ProductSize))
            {
                message = message + "产品尺寸：" + ProductSize;
            }

            if (TextureController.UserTexture.SelectTexture != null)
            {
                uguiShowProduct.Show(Sprite.Create(TextureController.UserTexture.SelectTexture, new Rect(0, 0, TextureController.UserTexture.SelectTexture.width, TextureController.UserTexture.SelectTexture.height), new Vector2(0, 0)), message);
            }

        }
    }
    public void ShowJSQ()
    {
        JsqUI.SetActive(true);
    }
    public void CloseJSQ()
    {
        JsqUI.SetActive(false);
    }

    /// <summary>
    /// Clears all four lists once the DIY mode view calls back, then reloads only the list named by
    /// the given object. The other lists refill when they are next opened, because their builders
    /// run whenever a list is empty.
    /// </summary>
    public void DIYModeShow(GameObject go)
    {
        DIYModeView.Show(() =>
        {
            GlobalClass.ClearList(ConventionList);
            GlobalClass.ClearList(IrregularList);
            GlobalClass.ClearList(CombinationUIList);
            GlobalClass.ClearList(PinhuaUIList);

            switch (go.name)
            {
                case "Convention":
                    StartCoroutine(GetConvention());
                    break;
                case "Irregular":
                    StartCoroutine(GetIrregular());
                    break;
                case "Combination":
                    // The combination list reloads for the type already stored, not for a toggle,
                    // so no entry is switched on.
                    switch (CombinationClass.CmbObject.Type)
                    {
                        case CombinationType.huapian:
                            StartCoroutine(GetCombination("huapian", false));
                            break;
                        case CombinationType.zjbdx:
                            StartCoroutine(GetCombination("zjbdx", false));
                            break;
                    }
                    break;
                case "Pinhua":
                    StartCoroutine(GetPinhua());
                    break;

                default:
                    break;
            }


        });
    }
    /// <summary>
    /// The bodaxian window opens only once a product texture has been selected; otherwise a message
    /// asks the user to choose a product first.
    /// </summary>
    public void Bodaxian()
    {
        if (TextureController.UserTexture.SelectTexture!=null)
        {
            BodaxianController.Init.Show();
        }
        else
        {
            UguiMessageBox.Show("提示","请先选择一款产品");
        }
    }

    /// <summary>
    /// Multi-face paving needs an open irregular window with a created mode. Otherwise the
    /// Convention toggle is turned on so the paving list shows, and a notice asks the user to pick
    /// a multi-face template and try again.
    /// </summary>
    public void NFace_Paving()
    {
		if (IrregularWindows.gameObject.activeSelf && IrregularController.UserIrregular.UIMode != null)
        {
            LoadProduct.LoadProductObject.SetFaceTexturesToIrregular();
        }
        else
        {
            Convention.GetComponent<Toggle>().isOn = true;
            UguiNoticeBox.Show("请在下方铺贴列表中选择一个多铺模板，然后再次点击多铺模式");
        }        
    }
}
