/*
 * Exercises the room editor's pattern tools through their UI handlers and static controller
 * singletons. Each test switches a toggle or calls a handler, steps the headless player until the
 * controller reacts, and asserts textures, material scales, list entries, saved files or shown
 * messages. The helpers select a product through its list toggle and lay the selected texture on a
 * named room surface by calling a private method through reflection. They also find a template
 * under an editor camera. Every test opens a room first and ends with AssertNoExceptions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The room editor's patterns: irregular, combination and medallion paving, creative tiles, the DIY pattern set.
public class PatternTests : RoomTest
{
    /// <summary>Selects a product of the room's product list, as its tile's toggle does.</summary>
    static void SelectProduct(string id)
    {
        // Switching the toggle on starts the selection, which completes over later frames, so the
        // run continues until the selected texture carries the product id as its name.
        Entry(LoadProduct.LoadProductObject.ProductList, id).isOn = true;
        Headless.RunUntil(() => TextureController.UserTexture.SelectTexture != null && TextureController.UserTexture.SelectTexture.name == id);
    }

    /// <summary>The surface's tile as the hit on it leads to it.</summary>
    static void Pave(string surface)
    {
        var target = Surface(surface).gameObject;
        // SetNewTex is private, so reflection calls it with the surface's tag and object, the two
        // values the hit on that surface would pass.
        typeof(TextureController).GetMethod("SetNewTex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(TextureController.UserTexture, new object[] { target.tag, target });
    }

    /// <summary>
    /// The room's surfaces are siblings of the mode object, so they are found by name under its
    /// parent.
    /// </summary>
    static Transform Surface(string name) { return ModeStaticClass.ModeClass.transform.parent.Find(name); }

    [Fact]
    public void IrregularPavingBakesTheTemplateWithTheSelectedTile()
    {
        var ui = OpenRoom();
        SelectProduct("101");
        OpenPanel(ui, ui.Irregular);
        Entry(ui.IrregularList, "yx01").isOn = true;
        Headless.RunUntil(() => IrregularController.UserIrregular.UIMode != null);
        // Material slot 1 of the template's Zhuan child is the tile slot, and it must already hold
        // the product selected before the template opened.
        Assert.Equal("101", IrregularController.UserIrregular.UIMode.transform.Find("Zhuan").GetComponent<Renderer>().materials[1].mainTexture.name);
        ui.Irregular_Apply();
        Pave("Floor");
        var floor = Surface("Floor").GetComponent<Renderer>().material;
        // The laid texture's name joins the paving kind, the template id and the product id with
        // '@'.
        Assert.Equal("不规则铺贴@yx01@101", floor.mainTexture.name);
        // The expected tiling is 1000/1200 across by 1000/600 along, about 0.833 by 1.667.
        Assert.Equal(new Vector2(1000f / 1200, 1000f / 600), floor.mainTextureScale);
        // A several-faced product's faces go to the template's slots in turn.
        Entry(LoadProduct.LoadProductObject.XiLie0List, "62").isOn = true;
        // Series 62 is chosen first so that product 104 appears in the product list.
        Entry(LoadProduct.LoadProductObject.ProductList, "104").isOn = true;
        ui.NFace_Paving();
        // The second face, 105, reaching slot 1 shows the faces were handed out in turn.
        Headless.RunUntil(() => IrregularController.UserIrregular.UIMode.transform.Find("Zhuan").GetComponent<Renderer>().materials[1].mainTexture.name == "105");
        ui.Irregular_Apply();
        Pave("WallA");
        // Several faces are joined with '$' after the template id.
        Assert.Equal("不规则铺贴@yx01@104$105", Surface("WallA").GetComponent<Renderer>().material.mainTexture.name);
        // Cancelling clears both the template preview and the baked texture.
        ui.Irregular_Canel();
        Assert.Null(IrregularController.UserIrregular.UIMode);
        Assert.Null(IrregularController.UserIrregular.IrregularTexture);
        AssertNoExceptions();
    }


    [Fact]
    public void TheDiyPatternSetChoosesTheRoomsLists()
    {
        var ui = OpenRoom();
        // Permission character 2 "0": the default images, and no chooser.
        UserDataHelper.Permissions = "110102";
        OpenPanel(ui, ui.Irregular);
        // The list is filled over later frames; with this permission it holds the two default
        // templates.
        Assert.True(Headless.RunUntil(() => ui.IrregularList.childCount == 2));
        Assert.Equal(new[] { "yx01", "yx02" }, Names(ui.IrregularList));
        // Without the chooser permission only the message appears and no DIYModeView opens.
        ui.DIYModeShow(ui.Irregular.gameObject);
        Assert.Equal("您的账号没有该功能权限，是否获取权限？", ShownMessage());
        Assert.Null(Headless.FindObject<DIYModeView>());
        // "1": the chooser changes the user's set, and the list shows that set.
        UserDataHelper.Permissions = "111102";
        ui.DIYModeShow(ui.Irregular.gameObject);
        var mode = Headless.FindObject<ModeManagement>();
        // ChangeModeType is given a new toggle that is on and named Irregular, so the chooser
        // shows the irregular templates.
        var irregular = new GameObject("Irregular").AddComponent<Toggle>();
        irregular.isOn = true;
        mode.ChangeModeType(irregular);
        var square = mode.SquareObject.GetComponent<SquarePage>();
        // Items load over later frames, so the test waits until yx02 is shown before adding it.
        Headless.RunUntil(() => square.GameObjectItems.Any(t => t.name == "yx02" && t.activeSelf));
        square.Add_Click(square.GameObjectItems.First(t => t.name == "yx02"));
        Headless.FindObject<DIYModeView>().Close_Click();
        // After the chooser closes, the room's list is rebuilt from the user's set and now shows
        // only yx02.
        Assert.True(Headless.RunUntil(() => ui.IrregularList.childCount == 1));
        Assert.Equal(new[] { "yx02" }, Names(ui.IrregularList));
        AssertNoExceptions();
    }

    /// <summary>The template under an editor's camera (none once cleared).</summary>
    static Renderer Template(Transform camera, string name)
    {
        // Only direct children of the camera are searched, and null comes back when none has the
        // name.
        var t = camera.Cast<Transform>().FirstOrDefault(c => c.name == name);
        return t != null ? t.GetComponent<Renderer>() : null;
    }

    [Fact]
    public void CombinationPatternsOfBothTypesAreMadeSavedAndLaid()
    {
        var ui = OpenRoom();
        OpenPanel(ui, ui.Combination);
        Entry(ui.CombinationUIList, "hp01").isOn = true;
        // The template appears under the combination camera over later frames.
        Assert.True(Headless.RunUntil(() => Template(PublicModeClass.UserMode.CombinationCamera, "hp01") != null));
        // With part 1 chosen, the next product selection paints material slot 1 of the template.
        CombinationClass.CmbObject.ChangePart(On("1"));
        SelectProduct("101");
        Assert.Equal("101", Template(PublicModeClass.UserMode.CombinationCamera, "hp01").materials[1].mainTexture.name);
        // Saved, the pattern is listed among the user's combinations and is laid as a tile.
        CombinationClass.CmbObject.SaveCombination();
        Assert.True(Headless.RunUntil(() => Names(LoadProduct.LoadProductObject.ProductList).Contains("hp01@101.jpg")));
        Entry(LoadProduct.LoadProductObject.ProductList, "hp01@101.jpg").isOn = true;
        // Choosing the saved entry selects a texture named from the combination kind, the template
        // and the product.
        Assert.True(Headless.RunUntil(() => TextureController.UserTexture.SelectTextureName == "组合铺贴@hp01@101"));
        Pave("Floor");
        // The laid texture's name only has to contain the combination name, not equal it.
        Assert.Contains("组合铺贴@hp01@101", Surface("Floor").GetComponent<MeshRenderer>().material.mainTexture.name);
        // An irregular template refuses it.
        OpenPanel(ui, ui.Irregular);
        Entry(ui.IrregularList, "yx01").isOn = true;
        // Choosing an irregular template while the combination is selected raises this notice
        // instead of opening the template.
        Assert.True(Headless.RunUntil(() => UguiNoticeBox.Init != null && UguiNoticeBox.Init.Message.text == "组合及转角波打线自定义产品不能应用于不规则铺贴"));
        Assert.Null(IrregularController.UserIrregular.UIMode);
        // Series 61 is chosen so that product 103 is listed for the corner border.
        Entry(LoadProduct.LoadProductObject.XiLie0List, "61").isOn = true;
        Assert.True(Headless.RunUntil(() => Names(LoadProduct.LoadProductObject.ProductList).Contains("103")));
        // The corner border type lists its own patterns and opens the first.
        ui.ChangeCombinationType(On("zjbdx"));
        // Switching to the corner border type opens its first pattern, zj01, under its own camera
        // and removes hp01 from the combination camera.
        Assert.True(Headless.RunUntil(() => Template(PublicModeClass.UserMode.ZhuanjiaoCamera, "zj01") != null));
        Assert.Null(Template(PublicModeClass.UserMode.CombinationCamera, "hp01"));
        SelectProduct("103");
        // The corner border template takes the product on material slot 0, not slot 1.
        Assert.Equal("103", Template(PublicModeClass.UserMode.ZhuanjiaoCamera, "zj01").materials[0].mainTexture.name);
        CombinationClass.CmbObject.SaveCombination();
        Assert.True(Headless.RunUntil(() => File.Exists(GlobalClass.GetZJBDX_Path() + "/zj01@103.jpg")));
        ui.Combination_Canel();
        // The template is removed one step after Combination_Canel, and IsChangeTexture is
        // cleared.
        Headless.Step();
        Assert.Null(Template(PublicModeClass.UserMode.ZhuanjiaoCamera, "zj01"));
        Assert.False(CombinationClass.CmbObject.IsChangeTexture);
        AssertNoExceptions();
    }

    [Fact]
    public void MedallionsArePlacedListedEditedAndDeleted()
    {
        var ui = OpenRoom();
        var pinhua = PinhuaController.UserController;
        OpenPanel(ui, ui.Pinhua);
        ui.CreatPinhua();
        // Each tuple pairs a medallion with the part that takes the texture; part "0" is used for
        // dt01, whose own material 0 is checked below.
        foreach (var (name, part) in new[] { ("ph01", "Bodaxian"), ("ph02", "Bodaxian2"), ("dt01", "0") })
        {
            Entry(ui.PinhuaUIList, name).isOn = true;
            Assert.True(Headless.RunUntil(() => pinhua.UIPinhua != null && pinhua.UIPinhua.name == name));
            pinhua.ChangePart(On(part));
            // Only ph01 selects product 101; the other two call ChangeTexture while 101 is still
            // the selected product.
            if (name == "ph01") SelectProduct("101"); else pinhua.ChangeTexture();
            ui.Pinhua_Apply();
            // The click that places it.
            Click();
            Headless.Step();
            // Placing ends create mode, so the next loop pass starts from the list again.
            Assert.False(pinhua.CreatPinhua);
        }
        // Placed medallions are named with '*' and their index in the order placed.
        Assert.Equal(new[] { "ph01*0", "ph02*1", "dt01*2" }, pinhua.PinhuaList.Select(p => p.PinhuaObject.name));
        Assert.Equal("101", pinhua.PinhuaList[0].PinhuaObject.GetComponent<PinhuaChildPosition>().Bodaxian.name);
        Assert.Equal("101", pinhua.PinhuaList[1].PinhuaObject.GetComponent<Pinhua2ChildPosition>().Bodaxian2.name);
        Assert.Equal("101", pinhua.PinhuaList[2].PinhuaObject.GetComponent<Renderer>().materials[0].mainTexture.name);
        // Listed with its preview; edited from the list and by a double click.
        ui.ManagePinhua();
        // The manage list gets one entry per placed medallion, filled over later frames.
        Assert.True(Headless.RunUntil(() => ui.PinhuaManageUIList.childCount == 3));
        // The list's preview is the same texture object held in the medallion's Image.
        Assert.Same(pinhua.PinhuaList[1].Image, ui.PinhuaManageUIList.GetChild(1).Find("PinhuaImage").GetComponent<RawImage>().texture);
        // Choosing the manage entry reopens that medallion for editing under its placed name.
        Entry(ui.PinhuaManageUIList, "ph02*1").isOn = true;
        Assert.True(Headless.RunUntil(() => pinhua.UIPinhua != null && pinhua.UIPinhua.name == "ph02*1"));
        pinhua.ChangePart(On("Huapian"));
        pinhua.ChangeTexture();
        ui.Pinhua_Apply();
        Headless.Step();
        // Applying an edit changes the medallion in place: its Huapian part now carries 101 and
        // the count stays at three.
        Assert.Equal("101", pinhua.PinhuaList[1].PinhuaObject.GetComponent<Pinhua2ChildPosition>().Huapian.name);
        Assert.Equal(3, pinhua.PinhuaList.Count);
        // Double_Click is private, so reflection calls it on the third medallion's
        // PinhuaTypeObject, as a double click would.
        typeof(PinhuaTypeObject).GetMethod("Double_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Invoke(pinhua.PinhuaList[2].PinhuaObject.GetComponent<PinhuaTypeObject>(), null);
        Assert.True(Headless.RunUntil(() => pinhua.UIPinhua != null && pinhua.UIPinhua.name == "dt01*2"));
        // Deleting the edited medallion removes it from both the controller's list and the manage
        // list, leaving the first two.
        ui.Pinhua_Delete();
        Headless.Step();
        Assert.Equal(new[] { "ph01*0", "ph02*1" }, pinhua.PinhuaList.Select(p => p.PinhuaObject.name));
        Assert.Equal(new[] { "ph01*0", "ph02*1" }, Names(ui.PinhuaManageUIList));
        AssertNoExceptions();
    }

    [Fact]
    public void CreativeTilesAreMadeSizedToggledAndDeleted()
    {
        var ui = OpenRoom();
        var texture = TextureController.UserTexture;
        SelectProduct("101");
        // Creative mode is switched on, so the next click on a surface places a tile instead of
        // paving it.
        ui.ChangeModel_Value(On("ChangeModel"));
        // The click on a wall, as the hit leads to it.
        typeof(TextureController).GetField("MoveGO", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(texture, Surface("WallA").gameObject);
        // The click places a DragMode tile whose Zhuan material holds the very texture object that
        // is selected.
        Click();
        var tile = Headless.FindObject<DragMode>();
        var zhuan = tile.transform.Find("Zhuan").GetComponent<Renderer>().material;
        Assert.Same(texture.SelectTexture, zhuan.mainTexture);
        // Its click selects it and opens its settings.
        DragMode.ModeBase = tile;
        ui.ShowSetCreatWindows();
        var set = ui.SetCreatWindows.transform.Find("ProductSet");
        var width = set.Find("WidthSlider").GetComponent<Slider>();
        var widthField = set.Find("WidthInputField").GetComponent<InputField>();
        var heightField = set.Find("HeightInputField").GetComponent<InputField>();
        // The settings window fills its fields over later frames; the height field starts at the
        // texture's height.
        Assert.True(Headless.RunUntil(() => heightField.text == texture.SelectTexture.height.ToString()));
        width.value = 600;
        // The slider's 600 is copied into the width field as text.
        ui.SetModeWidth(width);
        Assert.Equal("600", widthField.text);
        heightField.text = "5000";
        // A typed height of 5000 is limited to 3000, and the field is rewritten to show it.
        ui.SetModeHeightInputFiled(heightField);
        Assert.Equal("3000", heightField.text);
        // Scale is in metres: 600 mm gives x 0.6 and 3000 mm gives z 3, with y left as it was.
        Assert.Equal(new Vector3(0.6f, tile.transform.localScale.y, 3f), tile.transform.localScale);
        ui.ResetWidth();
        ui.ResetHeight();
        // Resetting both sides brings DefaultScale back to the texture's pixel width and height,
        // with y 1.
        Assert.Equal(new Vector3(texture.SelectTexture.width, 1, texture.SelectTexture.height), tile.DefaultScale);
        Assert.Equal(texture.SelectTexture.width.ToString(), widthField.text);
        ui.SetZhuanFeng(On("IsZhuanFeng"));
        ui.SetLockUV(On("IsLockUV"));
        ui.SetModeLockPosition(On("IsLockPosition"));
        // The grout toggle sets the tile material's _OpenZF to 1.
        Assert.Equal(1f, zhuan.GetFloat("_OpenZF"));
        Assert.True(tile.IsLockUV && tile.IsLockPosition);
        ui.DeleteCreatBase();
        // Deletion asks first; the tile is removed only after OK and a step.
        Assert.Equal("是否要删除该产品？", ShownMessage());
        PressOk();
        Headless.Step();
        Assert.Null(Headless.FindObject<DragMode>());
        AssertNoExceptions();
    }
}
