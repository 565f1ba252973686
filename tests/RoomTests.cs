/*
 * Drives an opened room through its editing tools: product lists, painting surfaces, grout, paving
 * templates and cuts, reflections, the QR scanner, the calculator and switching rooms. Every test
 * starts from OpenRoom and works through the room's controllers and UI handlers. Products are
 * chosen by toggling series and product entries, then running frames until the selected texture
 * matches; surfaces are painted by calling TextureController's non-public SetNewTex by reflection.
 * The tests read shared static instances such as LoadProduct.LoadProductObject and
 * TextureController.UserTexture, and wait with RunUntil or Headless.Step so that loads can finish
 * first. Every test ends with AssertNoExceptions.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using ModeStaticClass;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RoomTests : RoomTest
{
    /// <summary>
    /// Looks a room surface up by its object name; Mat and Paint both go through it.
    /// </summary>
    static GameObject Surface(string name) { return ModeClass.GetGameObject(name); }
    /// <summary>
    /// Renderer.material gives the renderer's own material instance, so the asserts see the values
    /// set on that one surface.
    /// </summary>
    static Material Mat(string name) { return Surface(name).GetComponent<MeshRenderer>().material; }
    /// <summary>
    /// Sets the entry on, then runs 10 frames so its handlers and the list rebuild they start can
    /// finish; First throws if no child has that name.
    /// </summary>
    static void Click(Transform list, string name) { list.Cast<Transform>().First(t => t.name == name).GetComponent<Toggle>().isOn = true; Headless.Step(10); }

    /// <summary>The handler a click's hit on a surface leads to.</summary>
    static void Paint(string name)
    {
        var target = Surface(name);
        // The handler is non-public, so reflection calls it on the shared TextureController with
        // the same arguments as a hit: the surface's tag, then the surface.
        typeof(TextureController).GetMethod("SetNewTex", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(TextureController.UserTexture, new object[] { target.tag, target });
    }

    /// <summary>Chooses a product from its series in the product list, as a tap on it does.</summary>
    static void Choose(string series, string id)
    {
        var lp = LoadProduct.LoadProductObject;
        // The product list fills only after the series toggle's handlers run, so the next line
        // waits for the id before clicking it.
        Click(lp.XiLie0List, series);
        RunUntil(() => Names(lp.ProductList).Contains(id));
        Click(lp.ProductList, id);
        // The texture loads over several frames, so the wait is on both a non-null SelectTexture
        // and its name.
        RunUntil(() => TextureController.UserTexture.SelectTexture != null && TextureController.UserTexture.SelectTexture.name == id);
    }

    [Fact]
    public void EnteringTheRoomSetsUpItsEditor()
    {
        var ui = OpenRoom();
        // The room replaces the scene library it was opened from.
        Assert.Equal(GlobalClass.OpenSceneName, ActiveScene());
        Assert.False(Headless.FindObject<ScenePage>().gameObject.activeInHierarchy);
        // A null waiting box means no loading dialog is left open once the room is up.
        Assert.Null(UguiWaitingBox.WaitingBox);
        Assert.NotNull(ui.Logo.sprite);
        var qr = (Texture2D)ui.QRImage.texture;
        var reader = new ZXing.BarcodeReader();
        // PureBarcode tells ZXing the image holds only the code, with nothing around it, so the
        // whole texture can be decoded directly.
        reader.Options.PureBarcode = true;
        Assert.Equal(GlobalClass.OpenSceneName, reader.Decode(qr.GetPixels32(), qr.width, qr.height).Text);
        // Before any change, the floor's shader depth equals RejectController's starting value.
        Assert.Equal(RejectController.Init.FloorReflectionDepth, Mat("Floor").GetFloat("_ReflectionDepth"));
        AssertNoExceptions();
    }

    [Fact]
    public void ChoosingAProductFromSeriesSearchAndFaces()
    {
        OpenRoom();
        var lp = LoadProduct.LoadProductObject;
        RunUntil(() => Names(lp.XiLie0List).Contains("ZDYHP"));
        // Order: the two server series, "new", the user's own product category, then the two local
        // folders ZDYHP and ZJBDX.
        Assert.Equal(new[] { "61", "62", "new", GlobalClass.UserProductPid, "ZDYHP", "ZJBDX" }, Names(lp.XiLie0List));
        Click(lp.XiLie0List, "61");
        RunUntil(() => lp.ProductList.childCount == 3);
        Assert.Equal(new[] { "101", "102", "103" }, Names(lp.ProductList));
        // The search for "msk" returns 104 and 105, which are not in series 61 (101 to 103), so
        // the search is not limited to the chosen series.
        lp.SelectProduct(new GameObject().AddComponent<InputField>().Also(f => f.text = "msk"));
        RunUntil(() => lp.ProductList.childCount == 2);
        Assert.Equal(new[] { "104", "105" }, Names(lp.ProductList));
        Click(lp.XiLie0List, "62");
        RunUntil(() => Names(lp.ProductList).Contains("104"));
        Click(lp.ProductList, "104");
        // Product 104 has faces: choosing it opens the NFace panel with two entries, and choosing
        // face 105 selects that texture.
        RunUntil(() => lp.NFaceList.childCount == 2);
        Assert.True(lp.NFace.activeSelf);
        Click(lp.NFaceList, "105");
        RunUntil(() => TextureController.UserTexture.SelectTexture != null);
        Assert.Equal("105", TextureController.UserTexture.SelectTextureName);
        Choose("61", "101");
        // A thumbnail scrolled out of view before its image has loaded stays without it.
        Entry(lp.XiLie0List, "62").isOn = true;
        RunUntil(() => lp.ProductList.GetComponentsInChildren<ImageItem>().Any(i => i.IsLoadImage));
        var item = lp.ProductList.GetComponentsInChildren<ImageItem>().First(i => i.IsLoadImage);
        // Moving the content up by 1000 scrolls the loading thumbnail out of view.
        lp.ProductList.anchoredPosition += new Vector2(0, 1000);
        // The bounded RunUntil returns false when the condition never holds; Sleep gives
        // background loading real time between frames.
        Assert.False(Headless.RunUntil(() => { System.Threading.Thread.Sleep(5); return item.ImageBase.sprite != null; }, 100));
        AssertNoExceptions();
    }

    [Fact]
    public void SavedCombinationsCornersAndOwnProductDeleted()
    {
        OpenRoom();
        var lp = LoadProduct.LoadProductObject;
        var png = new Texture2D(4, 4).EncodeToPNG();
        // A PNG written into the ZDYHP or ZJBDX folder shows up as a product named after the file.
        File.WriteAllBytes(GlobalClass.GetZDYHP_Path() + "/mine.png", png);
        File.WriteAllBytes(GlobalClass.GetZJBDX_Path() + "/corner.png", png);
        RunUntil(() => Names(lp.XiLie0List).Contains("ZDYHP"));
        Click(lp.XiLie0List, "ZDYHP");
        RunUntil(() => Names(lp.ProductList).Contains("mine.png"));
        Click(lp.ProductList, "mine.png");
        RunUntil(() => TextureController.UserTexture.SelectTexture != null);
        // A combination product is named "组合铺贴@" plus the file name without its extension.
        Assert.Equal("组合铺贴@mine", TextureController.UserTexture.SelectTextureName);
        Assert.Equal(8, TextureController.UserTexture.width);
        Click(lp.XiLie0List, "ZJBDX");
        RunUntil(() => Names(lp.ProductList).Contains("corner.png"));
        // The user's own product, listed in its category, deleted by a long press.
        Assert.True(GlobalClass.Products.ContainsKey("9001"));
        Click(lp.XiLie0List, GlobalClass.UserProductPid);
        RunUntil(() => Names(lp.ProductList).Contains("9001"));
        var item = lp.ProductList.Find("9001");
        // OnPointerDown starts the long press; the confirmation names the product by its code,
        // ZDY6001, not by its id, 9001.
        item.GetComponent<ToggleValueChange>().OnPointerDown(null);
        Assert.Equal("您确定要删除该产品ZDY6001吗", WaitForMessage());
        PressOk();
        RunUntil(() => !GlobalClass.Products.ContainsKey("9001"));
        // Exactly one delproduct request is expected, and it carries the id.
        Assert.Equal("9001", Server.PostsOf("delproduct").Single().Fields["id"]);
        Assert.False(File.Exists(GlobalClass.GetUserProduct_Path() + "/9001.png"));
        // Deleting also removes the local image and raises the version attribute of the local
        // product list to "2".
        Assert.Equal("2", System.Xml.Linq.XDocument.Load(GlobalClass.GetUserProduct_Path() + "/products_content.xml").Root.Attribute("version").Value);
        // The server refuses a product the user no longer has.
        lp.StartCoroutine((System.Collections.IEnumerator)typeof(LoadProduct).GetMethod("DeleteUserProductByNetwork", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(lp, new object[] { "9001", null }));
        Assert.Equal("该产品不存在", WaitForMessage());
        AssertNoExceptions();
    }

    [Fact]
    public void PaintingSurfacesWithTheSelectedTileAndUndoRedo()
    {
        var ui = OpenRoom();
        Choose("61", "101");
        Paint("Floor");
        Assert.Contains("@101", Mat("Floor").mainTexture.name);
        // Texture scale is 1000 divided by the tile width, compared to three decimal places; a
        // width of 500 gives a scale of 2.
        Assert.Equal(1000f / TextureController.UserTexture.width, Mat("Floor").mainTextureScale.x, 3);
        Assert.True(ui.ChexiaoBtn.interactable);
        Assert.False(ui.HuanyuanBtn.interactable);
        Choose("61", "102");
        Paint("Floor");
        Assert.Contains("@102", Mat("Floor").mainTexture.name);
        // History trace: painted 101 then 102; undo goes back to 101, undo again to Default and
        // disables undo; two redos return to 102 and disable redo at the end.
        ui.CheXiao();
        Assert.Contains("@101", Mat("Floor").mainTexture.name);
        Assert.True(ui.HuanyuanBtn.interactable);
        ui.CheXiao();
        Assert.Equal("Default", Mat("Floor").mainTexture.name);
        Assert.False(ui.ChexiaoBtn.interactable);
        ui.Huanyuan();
        ui.Huanyuan();
        Assert.Contains("@102", Mat("Floor").mainTexture.name);
        Assert.False(ui.HuanyuanBtn.interactable);
        // A product the surface does not take.
        LoadProduct.LoadProductObject.ProductType = "yaoxian";
        Paint("WallA");
        Assert.Equal("当前产品不可用于所选位置", UguiNoticeBox.Init.Message.text);
        Assert.Equal("Default", Mat("WallA").mainTexture.name);
        AssertNoExceptions();
    }

    [Fact]
    public void GroutSettingsReachThePaintedSurfaces()
    {
        var ui = OpenRoom();
        var zf = ZFController.Init;
        // Switching the bottom toggle on opens the grout panel before its settings are changed.
        ui.BottomButtonValueChange(ui.BottomList.Find("ZFButton").GetComponent<Toggle>().Also(t => t.isOn = true));
        // The slider is set to 3.7, and the material below reads 3: the width reaches the shader
        // as a whole number.
        zf.ZFWidth_ValueChange(new GameObject().AddComponent<Slider>().Also(s => { s.maxValue = 10; s.value = 3.7f; }));
        zf.TypeWidth_ValueChange(new GameObject().AddComponent<Slider>().Also(s => { s.maxValue = 10; s.value = 2; }));
        // Each toggle is named "1", and its name selects option 1, which is also why the color
        // asserted later is ZFColor[1].
        zf.Type_ValueChange(new GameObject("1").AddComponent<Toggle>().Also(t => t.isOn = true));
        zf.Direction_ValueChange(new GameObject("1").AddComponent<Toggle>().Also(t => t.isOn = true));
        zf.Color_ValueChange(new GameObject("1").AddComponent<Toggle>().Also(t => t.isOn = true));
        zf.UIApply();
        // No product chosen: the feature wall takes the grout settings and keeps its grout's tile count.
        var tiles = Mat("FeatureWall").GetVector("_ZhuanFeng");
        Paint("FeatureWall");
        Assert.Equal(3f, Mat("FeatureWall").GetFloat("_ZFWidth"));
        Assert.Equal(new Vector2(tiles.x, tiles.y), (Vector2)Mat("FeatureWall").GetVector("_ZhuanFeng"));
        Choose("61", "101");
        Paint("WallA");
        var m = Mat("WallA");
        Assert.Equal(new[] { 3f, 2, 1, 1 }, new[] { m.GetFloat("_ZFWidth"), m.GetFloat("_TypeWidth"), m.GetFloat("_ZFType"), m.GetFloat("_TypeDirection") });
        Assert.Equal(zf.ZFColor[1], m.GetColor("_ZFColor"));
        // HaveZhuanFeng records the grout settings per surface name, and the record is compared by
        // its string form.
        Assert.Equal(zf.GetZhuanFeng().ToString(), ModeClass.HaveZhuanFeng["WallA"].ToString());
        AssertNoExceptions();
    }

    [Fact]
    public void RegularPavingTemplateAndCut()
    {
        var ui = OpenRoom();
        Choose("61", "103");
        OpenPanel(ui, ui.Convention);
        RunUntil(() => ui.ConventionList.childCount == 2);
        // The order of the templates is not fixed, so the names are sorted before comparing.
        Assert.Equal(new[] { "cg01", "cg02" }, Names(ui.ConventionList).OrderBy(n => n));
        // cg01 chosen and, before its bundle arrives, cg02: only cg02 is made.
        Entry(ui.ConventionList, "cg01").isOn = true;
        Entry(ui.ConventionList, "cg02").isOn = true;
        var cv = ConventionController.UserConvention;
        RunUntil(() => cv.CvMode != null && cv.CvMode.name == "cg02");
        Headless.Step(5);
        Assert.Equal(new[] { "cg02" }, Names(PublicModeClass.UserMode.ConventionCamera));
        // Assert.Same shows the template's tile uses the selected texture object itself, not a
        // copy.
        Assert.Same(TextureController.UserTexture.SelectTexture, cv.CvMode.GetComponent<ConventionMode>().Zhuan.GetComponent<MeshRenderer>().material.mainTexture);
        var tex = cv.CreatConventionTexture();
        Assert.StartsWith("常规铺贴@cg02@103", tex.name);
        // Cut: three strips across, previewed with grout and applied.
        ui.BottomButtonValueChange(ui.BottomList.Find("CutButton").GetComponent<Toggle>().Also(t => t.isOn = true));
        var cut = CutController.UserCut;
        // Worked examples: "V2" gives ZFScale (1, 2) and "H3" gives (3, 1); the type is read from
        // the toggle's name.
        cut.TypeChange(new GameObject("V2").AddComponent<Toggle>().Also(t => t.isOn = true));
        Assert.Equal(new Vector2(1, 2), cut.ZFScale);
        cut.TypeChange(new GameObject("H3").AddComponent<Toggle>().Also(t => t.isOn = true));
        // Changing the type leaves a single CutArea preview, not one per change.
        Assert.Single(cut.UIImage.transform.Cast<Transform>(), t => t.name == "CutArea");
        Assert.Equal(new Vector2(3, 1), cut.ZFScale);
        ui.CutApply();
        Assert.Equal(new Vector2(3, 1), TextureController.UserTexture.CutZFScale);
        // CutSortName holds one entry for each of the three strips.
        Assert.Equal(3, TextureController.UserTexture.CutSortName.Length);
        // Cut, then back to None: the uncut texture goes with no order.
        ui.BottomButtonValueChange(ui.BottomList.Find("CutButton").GetComponent<Toggle>().Also(t => t.isOn = true));
        cut.TypeChange(new GameObject("V2").AddComponent<Toggle>().Also(t => t.isOn = true));
        cut.TypeChange(new GameObject("None").AddComponent<Toggle>().Also(t => t.isOn = true));
        ui.CutApply();
        Assert.Equal(string.Empty, TextureController.UserTexture.CutSortName);
        AssertNoExceptions();
    }

    [Fact]
    public void ReflectionsShadowQRAndPanels()
    {
        var ui = OpenRoom();
        var rc = RejectController.Init;
        // A new Slider has a maxValue of 1, so 0.8 is within range and reaches the floor shader
        // unchanged.
        rc.FloorReflection_ValueChange(new GameObject().AddComponent<Slider>().Also(s => s.value = 0.8f));
        rc.Shadow_ValueChange(new GameObject().AddComponent<Toggle>().Also(t => t.isOn = false));
        Assert.Equal(0.8f, Mat("Floor").GetFloat("_ReflectionDepth"));
        Assert.Equal(0f, Mat("WallB").GetFloat("_Shadow"));
        ui.SaveQRCode();
        RunUntil(() => Headless.FindObject<UguiNoticeBox>() != null);
        Assert.Equal("二维码保存成功", UguiNoticeBox.Init.Message.text);
        // The QR image is saved as a jpg named after the open scene, in the Pictures folder.
        Assert.True(File.Exists(GlobalClass.persistentDataPath + "/Pictures/" + GlobalClass.OpenSceneName + ".jpg"));
        // A scanned product QR, of a product not kept here: the camera sees its picture, the server names its image.
        string url = ServerUrl + "/front/?a=product&id=104&brandid=65";
        var kept = GlobalClass.Products["104"];
        // Removing 104 from the local products means the scanned product must be resolved through
        // the server.
        GlobalClass.Products.Remove("104");
        var png = Path.Combine(Application.temporaryCachePath, "qr.png");
        File.WriteAllBytes(png, QRTool.CreatQRTextureForString(url, 4).EncodeToPNG());
        // This variable makes the headless webcam show the QR PNG; the finally block clears it and
        // puts 104 back so later tests see the usual state.
        System.Environment.SetEnvironmentVariable("HEADLESS_WEBCAM_IMAGE", png);
        try
        {
            ui.QRShow();
            RunUntil(() => { System.Threading.Thread.Sleep(5); return TextureController.UserTexture.SelectTextureName == "104" && TextureController.UserTexture.SelectTexture != null; });
        }
        finally { System.Environment.SetEnvironmentVariable("HEADLESS_WEBCAM_IMAGE", null); GlobalClass.Products["104"] = kept; }
        ui.ShowProductImage();
        Assert.NotNull(Headless.FindObject<uguiShowProduct>());
        ui.ShowJSQ();
        var jsq = JSQController.UserJSQ;
        Assert.True(ui.JsqUI.activeSelf && jsq.gameObject == ui.JsqUI);
        jsq.floorHeight.text = "4";
        jsq.floorWidth.text = "3";
        jsq.FloorCombox_Click("600*600");
        jsq.FloorSumbit();
        // A 4 by 3 floor with 600*600 tiles gives 34, which matches 12 / 0.36 ≈ 33.3 rounded up.
        Assert.Equal("34", jsq.floorSumText.text);
        OpenAndCloseHelp(ui.Help_Click, "DIYHelp");
        // Going back to the scene library unloads the room scene and shows the library's page
        // again.
        ui.BackSceneKu();
        Headless.Step(2);
        Assert.Equal("PeiZhuan", ActiveScene());
        Assert.False(SceneManager.GetSceneByName(GlobalClass.OpenSceneName).IsValid());
        Assert.True(Headless.FindObject<ScenePage>().gameObject.activeInHierarchy);
        AssertNoExceptions();
    }

    [Fact]
    public void AnotherRoomOpenedFromTheRoomsSceneListReplacesIt()
    {
        OpenRoom();
        var diy = Headless.FindObject<DIYSceneController>();
        // The room's own scene list uses the same two-click tile flow as OpenRoom.
        diy.ShowScene();
        RunUntil(() => diy.SPage.GameObjectItems.Any(t => t.name == "1001" && t.activeSelf));
        var tile = diy.SPage.GameObjectItems.First(t => t.name == "1001");
        diy.SPage.Item_Click(tile);
        RunUntil(() => tile.transform.Find("Delete").gameObject.activeSelf);
        diy.SPage.Item_Click(tile);
        // The wait is for the first room's scene, CF1002, to unload before the new one is checked.
        RunUntil(() => !SceneManager.GetSceneByName("CF1002").IsValid());
        Headless.Step(5);
        var second = SceneManager.GetSceneByName("KT1001");
        Assert.Equal(second, SceneManager.GetActiveScene());
        // Only one UIController exists after the switch, and it is the static instance.
        Assert.Same(Headless.FindObjects<UIController>().Single(), UIController.UIObject);
        Choose("61", "101");
        Paint("Floor");
        // The floor is taken from the new scene's Room root, so the check proves painting reaches
        // the new room.
        var floor = second.GetRootGameObjects().Single(g => g.name == "Room").transform.Find("Floor");
        Assert.Contains("@101", floor.GetComponent<MeshRenderer>().material.mainTexture.name);
        AssertNoExceptions();
    }
}

static class TestExt
{
    /// <summary>
    /// Runs the action on the object and returns the object, so a new component can be set up
    /// inline as an argument.
    /// </summary>
    public static T Also<T>(this T o, System.Action<T> a) { a(o); return o; }
}
