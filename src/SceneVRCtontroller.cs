/*
 * Drives a VR viewer prefab loaded from Resources. One static Show lists several products with
 * paging, and the other opens a single scene at once. For a product, ILoadData fills the left
 * panel and builds buttons for its scenes, effect images and videos, then opens the default scene
 * or clicks the first button. A scene loads its images into the skybox faces, reading each from a
 * temp cache or downloading and caching it. Effects and videos appear in the right panel instead.
 * Back shows the hidden object again and destroys the viewer.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//VR展示管理者，VR界面上按钮控制控制器
public class SceneVRCtontroller : MonoBehaviour {
    #region 变量
    /// <summary>
    /// Object hidden while the viewer is open; Back sets it active again.
    /// </summary>
    private GameObject HideUI;
    /// <summary>
    /// Set only by the multi-product Show; paging indexes into it with Index, which starts at 0.
    /// </summary>
    private string[] Pids;//产品id
    public RectTransform Left;
    public Image ProductImage;//产品位图
    public Text InformationText;//资料
    public RectTransform ButtonList;//按钮列表
    /// <summary>
    /// Set when ILoadData begins for a product and read by ShowProductContent.
    /// </summary>
    private string ShowProductId;//当前选中的产品数据
    public Skybox SkyBox;//六面体材质球
    public GameObject RightPanel;//右方产品展示区面板（VR展示模式模式下隐藏）
    public Advertising Adv;//广告
    public VideoPlayer VPlayer;//播放器
    public Button ProBtn;
    public Button NextBtn;
    public Text PageText;
    public Slider FovSlider;
    public UICanvesScaler UICanvas;
    public GameObject CloseBtn;
    private int Index;
    /// <summary>
    /// True only while ReceiveFov writes the slider, so SetCameraFov does not send the camera's own
    /// value back to it.
    /// </summary>
    private bool isReceiveFov;
    #endregion
    #region 显示场景 不显示UI
    /// <summary>
    /// 多个产品VR示范 from产品介绍
    /// </summary>
    /// <param name="productIds">产品ids</param>
    /// <param name="hideUI">隐藏摄影机 隐藏的场景对象</param>
    public static void Show(string[] productIds, GameObject hideUI) {
        // Both overloads set HideUI before calling the method that deactivates it.
        var obj = Instantiate(Resources.Load("SceneVR")) as GameObject;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.GetComponent<SceneVRCtontroller>().HideUI = hideUI;
        obj.GetComponent<SceneVRCtontroller>().Pids = productIds;
        // Initialize reads Pids[0], so productIds needs at least one id.
        obj.GetComponent<SceneVRCtontroller>().Initialize();
    }
    /// <summary>
    /// 显示单个产品VR  from 产品列表 from 产品菜单
    /// </summary>
    /// <param name="vrid"></param>
    /// <param name="hideUI">隐藏摄影机 隐藏的场景对象</param>
    public static void Show(string vrid, GameObject hideUI) {
        var obj = Instantiate(Resources.Load("SceneVR")) as GameObject;
        obj.transform.localScale = new Vector3(1, 1, 1);
        obj.GetComponent<SceneVRCtontroller>().HideUI = hideUI; 
        // This path skips Initialize, so Pids stays null and the FOV callback is not hooked; the
        // product panel is hidden and the close button shown.
        obj.GetComponent<SceneVRCtontroller>().ShowVR(vrid);
    }
    private void Initialize() {
        HideUI.SetActive(false);
        // Hooking the camera's FOV change lets camera-driven zoom move the slider through
        // ReceiveFov.
        SkyBox.GetComponent<CameraRotation>().ChangeFov = ReceiveFov;
        GlobalClass.SetProductMenuAndContent();
        GlobalClass.SetSceneATContent();
        GlobalClass.SetEffectContent();
        GlobalClass.SetVideoContent();
        ProBtn.interactable = false;
        // On page one, previous starts disabled and next is enabled only if there is a second
        // product; with 3 ids the label reads 1/3.
        NextBtn.interactable = Pids.Length>1;
        PageText.text = "1/" + Pids.Length;
        SetData(Pids[0]);
    }
    private void ShowVR(string id) {
        HideUI.SetActive(false);
        Left.gameObject.SetActive(false);
        CloseBtn.SetActive(true);
        StartCoroutine(ILoadVRImage(id));
    }
    #endregion
    #region 按钮事件
    public void Pro_Click() {
        ProBtn.interactable = false;
        NextBtn.interactable=false;
        // Both buttons are disabled first and then re-enabled from the new Index; with 3 products,
        // going from 1 to 0 leaves previous off and next on.
        Index--;
        if(Index>0) {
            ProBtn.interactable = true;
        }
        if(Index<Pids.Length-1) {
            NextBtn.interactable = true; ;
        }
        PageText.text = (Index + 1) + "/" + Pids.Length;
        SetData(Pids[Index]);
    }
    public void Next_Click() {
        ProBtn.interactable = false;
        NextBtn.interactable = false;
        // With 3 products, going from index 1 to 2 turns next off and previous on, and the label
        // shows 3/3.
        Index++;
        if(Index>0) {
            ProBtn.interactable = true;
        }
        if(Index<Pids.Length-1) {
            NextBtn.interactable = true;;
        }
        PageText.text = (Index + 1) + "/" + Pids.Length;
        SetData(Pids[Index]);
    }
    #endregion
    #region 加载产品信息
    private void SetData(string pid) {
        // Unknown ids are ignored and the previous product's buttons and data stay on screen.
        // Otherwise the previous product's loads stop, so its buttons and faces do not follow.
        if(GlobalClass.Products.ContainsKey(pid)) {
            StopAllCoroutines();
            GlobalClass.ClearList(ButtonList);
            StartCoroutine(ILoadData(pid));
        }
    }
    private IEnumerator ILoadData(string pid) {
        yield return null;
        ShowProductId = pid;
        ProductData data = GlobalClass.Products[pid];
        ProductImage.sprite = ImageTool.LoadSpritByPath(data.MinPath, true);
        InformationText.text = "品名：" + data.Name + "\n型号：" + data.Title + "\n系列：" + data.Ptitle + "\n规格：" + data.Size + "\n版面：" + data.Page;
        // Buttons are added only for ids found in the matching GlobalClass dictionary. Each one
        // waits a frame, which spreads their creation over several frames.
        if(data.Scene!=null) {
              foreach(string vrid in data.Scene) {
                if(GlobalClass.Scenes.ContainsKey(vrid)) {
                    SceneAtData sdata = GlobalClass.Scenes[vrid];
                    var vrbase = Instantiate(Resources.Load("VRButton")) as GameObject;
                    vrbase.name = sdata.Id;
                    vrbase.transform.Find("Text").GetComponent<Text>().text = sdata.Title;
                    vrbase.transform.Find("Rect/Image").GetComponent<Image>().sprite = ImageTool.LoadSpritByPath(sdata.ImagePath, true);
                    // The lambda reads vrbase.name at click time, and that name is the scene id
                    // set above. A scene still loading stops, so its faces do not follow.
                    vrbase.GetComponent<Button>().onClick.AddListener(() => { StopCoroutine("ILoadVRImage"); StartCoroutine("ILoadVRImage", vrbase.name); });
                    vrbase.transform.SetParent(ButtonList, false);
                    yield return null;
                }
            }
        }
        if(data.Effect != null) {
            foreach (string effectid in data.Effect) {
                if(GlobalClass.Effects.ContainsKey(effectid)) {
                    EffectData edata = GlobalClass.Effects[effectid];
                    var ebase = Instantiate(Resources.Load("XGTButton")) as GameObject;
                    ebase.name = edata.Id;
                    ebase.transform.Find("Text").GetComponent<Text>().text = edata.Name;
                    ebase.transform.Find("Rect/Image").GetComponent<Image>().sprite = ImageTool.LoadSpritByPath(edata.Image, true);
                    // As with scene buttons, the handler reads the button name, which holds the
                    // effect id.
                    ebase.GetComponent<Button>().onClick.AddListener(() => { LoadEffect(ebase.name); });
                    ebase.transform.SetParent(ButtonList, false);
                    yield return null;
                }
            }
        }
        if(data.Video != null) {
            foreach (string videoid in data.Video) {
                if(GlobalClass.Videos.ContainsKey(videoid)) {
                    var vdata = GlobalClass.Videos[videoid];
                    var vbase = Instantiate(Resources.Load("VideoButton")) as GameObject;
                    vbase.name = vdata.Id;
                    vbase.transform.Find("Text").GetComponent<Text>().text = vdata.Name;
                    vbase.transform.Find("Rect/Image").GetComponent<Image>().sprite = ImageTool.LoadSpritByPath(vdata.Image, true);
                    // The handler reads the button name, which holds the video id.
                    vbase.GetComponent<Button>().onClick.AddListener(() => { LoadVideo(vbase.name); });
                    vbase.transform.SetParent(ButtonList, false);
                    yield return null;
                }
            }
        }
        if(!string.IsNullOrEmpty(data.DefaultVR)) {
            // Starting by name lets the scene buttons' StopCoroutine("ILoadVRImage") stop this
            // load. Waiting on it keeps ILoadData alive until the faces are set.
            yield return StartCoroutine("ILoadVRImage", data.DefaultVR);
        }
        else {
            if(ButtonList.childCount > 0) {
                // Without a default scene, the first button opens whichever item came first:
                // scenes, then effects, then videos.
                ButtonList.GetChild(0).GetComponent<Button>().onClick.Invoke();
            }
        }
    }
    #endregion
    #region 加载VR展示图（一些写死的代码，尽量不要大改）
    private IEnumerator ILoadVRImage(string Id) {
        // An unknown id does nothing and leaves the current view as it is.
        if(GlobalClass.Scenes.ContainsKey(Id)) {
            HideAdv();
            HideVPlayer();
            ClearSkybox();
            // Each scene opens at a field of view of 80, with the skybox and FOV slider shown and
            // the right panel hidden.
            SkyBox.GetComponent<CameraRotation>().SetFov(80);
            SkyBox.gameObject.SetActive(true);
            FovSlider.gameObject.SetActive(true);
            RightPanel.SetActive(false);
            SceneAtData data = GlobalClass.Scenes[Id];
            // Image i fills a fixed face: 0 front, 1 left, 2 back, 3 right, 4 up, 5 down. Images
            // past the sixth are still loaded but are assigned nowhere.
            for (int i=0;i<data.VRImages.Length;i++) {
                string FileName = data.VRImages[i];
                Debug.Log(FileName);
                string TempFilePath = GlobalClass.GetApp_Temp() + "/" + FileName;
                WWW NetWorkObject = null;
                Texture2D Tex = null;
                // A file missing from the cache is downloaded from data.Host plus the file name
                // and written to the temp folder, so the next load of the same name reads it from
                // disk.
                if(!File.Exists(TempFilePath)) {
                    NetWorkObject = new WWW(data.Host+ FileName);
                    yield return NetWorkObject;
                    if(string.IsNullOrEmpty(NetWorkObject.error)) {
                        File.WriteAllBytes(TempFilePath, NetWorkObject.bytes);
                        Tex = NetWorkObject.textureNonReadable;
                    }
                    else {
                        Debug.Log(NetWorkObject.error);
                    }
                }
                else {
                    NetWorkObject = new WWW("file://" + GlobalClass.EscapeURL(TempFilePath));//读取发生错误可能路径有%之类的特殊字符

                    yield return NetWorkObject;
                    if(string.IsNullOrEmpty(NetWorkObject.error)) {
                        Tex = NetWorkObject.textureNonReadable;
                    }
                }
                NetWorkObject.Dispose();
                // A failed load leaves Tex null, and that face keeps the empty texture set by
                // ClearSkybox.
                if(Tex != null) {
                    Tex.wrapMode = TextureWrapMode.Repeat;
                    switch(i) {
                        case 0:
                            SkyBox.material.SetTexture("_FrontTex", Tex);
                            break;
                        case 1:
                            SkyBox.material.SetTexture("_LeftTex", Tex);
                            break;
                        case 2:
                            SkyBox.material.SetTexture("_BackTex", Tex);
                            break;
                        case 3:
                            SkyBox.material.SetTexture("_RightTex", Tex);
                            break;
                        case 4:
                            SkyBox.material.SetTexture("_UpTex", Tex);
                            break;
                        case 5:
                            SkyBox.material.SetTexture("_DownTex", Tex);
                            break;
                    }
                }
            }
        }
    }
    #endregion
    #region 加载效果图、视频
    /// <summary>
    /// 加载效果图
    /// </summary>
    /// <param name="Id"></param>
    private void LoadEffect(string Id) {
        if(GlobalClass.Effects.ContainsKey(Id)) {
            // An effect hides and clears the skybox, stops the video player, and shows the
            // advertising view filled with the effect's large images.
            HideVR();
            RightPanel.SetActive(true);
            Adv.gameObject.SetActive(true);
            HideVPlayer();
            EffectData data = GlobalClass.Effects[Id];
            Adv.Clear();
            Adv.TexturePaths = data.BigImages;
            Adv.SetImages();
        }
    }
    /// <summary>
    /// 加载视频
    /// </summary>
    /// <param name="Id"></param>
    private void LoadVideo(string Id) {
       // A video shows the right panel with only the player active, after hiding the skybox and
       // advertising view.
       if(GlobalClass.Videos.ContainsKey(Id)) {
            HideVR();
            RightPanel.SetActive(true);
            HideAdv();
            VPlayer.gameObject.SetActive(true);
            VideoData data = GlobalClass.Videos[Id];
            VPlayer.Play(data.VideoFile);
        }
    }
    #endregion
    #region 隐藏VR展示图、广告、视频
    private void HideVR() {
        SkyBox.gameObject.SetActive(false);
        ClearSkybox();
        FovSlider.gameObject.SetActive(false);
    }
    private void HideAdv() {
        Adv.Clear();
        Adv.gameObject.SetActive(false);
    }
    private void HideVPlayer() {
        VPlayer.Stop();
        VPlayer.Clear();
        VPlayer.gameObject.SetActive(false);
    }
    #endregion
    #region FOV
    /// <summary>
    /// 接收摄影机Fov并同步到滑动条
    /// </summary>
    private void ReceiveFov(float fov) {
        isReceiveFov = true;
        FovSlider.value = fov;
        isReceiveFov = false;
    }
    /// <summary>
    /// 拖动Fov设置内容的Fov
    /// </summary>
    public void SetCameraFov(Slider sld) {
        if(isReceiveFov) {
            return;
        }
        SkyBox.GetComponent<CameraRotation>().SetFov(sld.value);
    }
    /// <summary>
    /// 展示产品内容
    /// </summary>
    public void ShowProductContent() {
        // Uses the id of the product whose data was last loaded; the callback does nothing.
        ProductContent.Show(ShowProductId,()=> { });
    }
    #endregion
    #region 退出
    /// <summary>
    /// 退出（恢复摄影机和场景显示）
    /// </summary>
    public void Back() {
        // The hidden object is restored before the viewer is destroyed, and unused assets such as
        // released skybox textures are unloaded.
        HideUI.SetActive(true);
        ClearSkybox();
        Destroy(gameObject);
        Resources.UnloadUnusedAssets();
    }
    #endregion
    #region 清空天空盒贴图
    private void ClearSkybox() {
        SkyBox.material.SetTexture("_FrontTex", null);
        SkyBox.material.SetTexture("_LeftTex", null);
        SkyBox.material.SetTexture("_BackTex", null);
        SkyBox.material.SetTexture("_RightTex", null);
        SkyBox.material.SetTexture("_UpTex", null);
        SkyBox.material.SetTexture("_DownTex", null);
        // Clearing all six slots drops this material's references, so UnloadUnusedAssets can free
        // those textures unless something else holds them.
        Resources.UnloadUnusedAssets();
    }
    #endregion
    #region 产品栏隐藏
    /// <summary>
    /// 产品栏显示/隐藏
    /// </summary>
    /// <param name="Tog"></param>
    public void HideLeft(Toggle Tog) {
        if(Tog.isOn) {
            // Showing slides the panel to x 0 over 0.3 s, then insets the video and advertising
            // views by the panel width and resizes the advertising view.
            Left.DOAnchorPosX(0f, 0.3f).OnComplete(() => {
                Tog.transform.Find("Hide").gameObject.SetActive(true);
                Tog.transform.Find("Open").gameObject.SetActive(false);
                VPlayer.GetComponent<RectTransform>().offsetMin = new Vector2(Left.sizeDelta.x, 0);
                Adv.GetComponent<RectTransform>().offsetMin = new Vector2(Left.sizeDelta.x, 0);
                Adv.UpdateSize();
            });
        }
        else {
            // Hiding moves the panel left by its width plus half of UICanvas.WPoor; a width of 300
            // and a WPoor of 100 give x -350. The views then span the full width.
            float posx = Left.sizeDelta.x + UICanvas.WPoor / 2;
            Left.DOAnchorPosX(-posx, 0.3f).OnComplete(() => {
                Tog.transform.Find("Hide").gameObject.SetActive(false);
                Tog.transform.Find("Open").gameObject.SetActive(true);
                VPlayer.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                Adv.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                Adv.UpdateSize();
            });
        }

    }
    #endregion
}
