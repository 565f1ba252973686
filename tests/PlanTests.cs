/*
 * Tests a room's border strips and plans. Strips are drawn, saved, listed, edited, reskinned and
 * deleted. Plans are saved to a folder with their files and a database row, restored from the
 * Manage scene, rejected when damaged, and ordered from. Helpers pick products through the list
 * toggles and drop the selected texture on a surface by setting TextureController's private MoveGO
 * and ending the drag. Draw feeds the drawer three fixed floor points, and SavePlan builds a full
 * room that later tests restore or order from. Surfaces turns each House-layer material into a
 * string so a saved room and a restored room can be compared as arrays.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlanTests : RoomTest
{
    /// <summary>Chooses the product list's first product as its toggle does and runs until its texture is selected.</summary>
    static Texture2D ChooseProduct(int index = 0)
    {
        var load = LoadProduct.LoadProductObject;
        // The toggle's own name is the product id that the selected texture must carry.
        var tog = load.ProductList.GetChild(index).GetComponent<Toggle>();
        // The item's face icon is hidden in its prefab, shown only for a product with faces.
        tog.transform.Find("MainPanel/NFaceIco").gameObject.SetActive(false);
        tog.isOn = true;
        // Selection completes over later frames, so the run waits for the matching texture name.
        RunUntil(() => TextureController.UserTexture.SelectTexture != null && TextureController.UserTexture.SelectTexture.name == tog.name);
        return TextureController.UserTexture.SelectTexture;
    }

    /// <summary>Drops the selected product on a surface as the hit under the pointer gives it.</summary>
    static void Drop(GameObject surface)
    {
        // MoveGO is private; reflection sets it to the surface as the hit under the pointer would
        // before the drag ends, and two steps let the drop apply.
        typeof(TextureController).GetField("MoveGO", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(TextureController.UserTexture, surface);
        TextureController.UserTexture.EndProductDrag();
        Headless.Step(2);
    }

    /// <summary>
    /// Points 0.01 above the floor: (-1,-1) to (1,-1) to (1,1), two 2 m segments meeting at a right
    /// angle.
    /// </summary>
    static readonly Vector3[] Corners = { new Vector3(-1, 0.01f, -1), new Vector3(1, 0.01f, -1), new Vector3(1, 0.01f, 1) };

    /// <summary>Opens the strip tool, gives the drawer three points on the floor as the brush would, and opens the save window.</summary>
    static BodaxianController Draw()
    {
        var bdx = BodaxianController.Init;
        UIController.UIObject.Bodaxian();
        bdx.CreatBodaxianSumbit();
        // The drawer is reset with the three corners and an upward normal instead of points placed
        // by the brush.
        DrawWaveLineController.Init.Reset(Corners.ToList(), Vector3.up, false);
        bdx.Save_Click();
        return bdx;
    }

    /// <summary>Opens a room, chooses a product and saves a 100 mm strip "波打线1" from it.</summary>
    static BodaxianController SaveStrip()
    {
        ChooseProduct();
        var bdx = Draw();
        // The first strip is offered the default name 波打线1.
        Assert.Equal("波打线1", bdx.NameInputField.text);
        // The width is typed in millimetres, so 100 is a 0.1 m strip.
        bdx.WidthInputField.text = "100";
        bdx.SaveBodaxian();
        Headless.Step(2);
        return bdx;
    }

    [Fact]
    public void BorderStripsAreDrawnSavedListedEditedReskinnedAndDeleted()
    {
        var ui = OpenRoom();
        ui.Bodaxian();
        // With no product chosen, the strip tool refuses with a message.
        Assert.Equal("请先选择一款产品", WaitForMessage());
        PressOk();
        var bdx = SaveStrip();
        var strip = bdx.Canvas3D.transform.Find("波打线1");
        Assert.Equal(new[] { "波打线1" }, bdx.BodaxianList.Select(b => b.Name));
        // After a save the drawer no longer exists.
        Assert.Null(DrawWaveLineController.Init);
        // Two segments of 2 m, 0.1 m wide, joined at their corner into one mesh.
        Assert.Equal(8, strip.GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.Equal(0, strip.childCount);
        Assert.Same(TextureController.UserTexture.SelectTexture, strip.GetComponent<MeshRenderer>().material.mainTexture);

        // A second drawing takes the name already used; three points make two lines.
        Draw().NameInputField.text = "波打线1";
        Assert.Equal(2, DrawWaveLineController.Init.Lines.Count);
        bdx.SaveBodaxian();
        // A duplicate name is refused and the list keeps its single strip.
        Assert.Equal("名称已存在", WaitForMessage());
        PressOk();
        Assert.Single(bdx.BodaxianList);
        // Quitting asks first; after OK the drawer and every Point marker are gone.
        bdx.QuitEdit();
        Assert.Equal("您确定要退出自定义波打线功能吗？", WaitForMessage());
        PressOk();
        Headless.Step(2);
        Assert.Null(DrawWaveLineController.Init);
        Assert.DoesNotContain(bdx.Canvas3D.transform.Cast<Transform>(), t => t.name == "Point");

        bdx.ShowBodaxianListWindows();
        var item = bdx.BodaxianUIList.GetChild(0).gameObject;
        Assert.Equal("波打线1", item.transform.Find("Name").GetComponent<Text>().text);
        // Editing hands the saved corners back to the drawer and destroys the old strip;
        // Assert.False relies on a destroyed Unity object comparing as false.
        bdx.EditBodaxian(item);
        Headless.Step(2);
        Assert.Equal(Corners, DrawWaveLineController.Init.GetPointsPositions());
        Assert.False(strip);
        bdx.Save_Click();
        // The save window opens with the strip's name and width filled in.
        Assert.Equal(new[] { "波打线1", "100" }, new[] { bdx.NameInputField.text, bdx.WidthInputField.text });
        bdx.WidthInputField.text = "200";
        bdx.SaveBodaxian();
        Headless.Step(2);
        // The strip is found again by name because the edit destroyed the old object; Height keeps
        // the width, now 200.
        strip = bdx.Canvas3D.transform.Find("波打线1");
        Assert.Equal(200, bdx.BodaxianList[0].Height);

        var other = ChooseProduct(1);
        // Dropping the second product on the strip replaces its texture with that product's.
        Drop(strip.gameObject);
        Assert.Same(other, strip.GetComponent<MeshRenderer>().material.mainTexture);
        bdx.ShowBodaxianListWindows();
        // Deleting from the list empties BodaxianList and destroys the strip object.
        bdx.DeleteBodaxian(bdx.BodaxianUIList.GetChild(0).gameObject);
        Headless.Step(2);
        Assert.Empty(bdx.BodaxianList);
        Assert.False(strip);
        AssertNoExceptions();
    }

    /// <summary>In an opened room, lays two products on the floor and a wall, a strip, a medallion and a creative tile, saves the plan as the given role and gives its folder.</summary>
    static string SavePlan(string role)
    {
        // The room's surfaces are children of the mode object's parent.
        var room = ModeStaticClass.ModeClass.transform.parent;
        ChooseProduct();
        Drop(room.Find("Floor").gameObject);
        // The second product goes on WallA, the first on the floor and on the strip.
        ChooseProduct(1);
        Drop(room.Find("WallA").gameObject);
        SaveStrip();
        // A medallion ph01 with the product on its border, and a creative tile of it on WallB.
        var ui = UIController.UIObject;
        var pinhua = PinhuaController.UserController;
        OpenPanel(ui, ui.Pinhua);
        ui.CreatPinhua();
        Entry(ui.PinhuaUIList, "ph01").isOn = true;
        RunUntil(() => pinhua.UIPinhua != null);
        pinhua.ChangePart(On("Bodaxian"));
        pinhua.ChangeTexture();
        ui.Pinhua_Apply();
        Click();
        Headless.Step();
        ui.ChangeModel_Value(On("ChangeModel"));
        typeof(TextureController).GetField("MoveGO", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(TextureController.UserTexture, room.Find("WallB").gameObject);
        Click();
        // The role is set only now, before saving; role 5 ends with a notice and role 3 opens the
        // order window.
        UserDataHelper.Role = role;
        PlanController.UserPlan.SavePlan_Click();
        // The save adds the plan's row over later frames; its folder is the user plan path plus
        // that row's plan_name.
        RunUntil(() => UserDataHelper.GetPlan().Rows.Count > 0);
        Headless.Step(2);
        return GlobalClass.GetUserPlan_Path() + "/" + UserDataHelper.GetPlan().Rows[0]["plan_name"];
    }

    /// <summary>The room's surfaces: texture, tiling and grout.</summary>
    static string[] Surfaces()
    {
        // Each string joins the texture name, tiling, offset, _OpenZF and _ZhuanFeng, and, only
        // when _OpenZF is 1, the grout width with "mm" and the grout colour; with 3 mm grout that
        // tail starts "3mm".
        return ModeStaticClass.ModeClass.transform.parent.Cast<Transform>().Where(t => t.gameObject.layer == LayerMask.NameToLayer("House"))
            .Select(t => t.GetComponent<MeshRenderer>().material)
            .Select(m => m.mainTexture.name + m.mainTextureScale + m.mainTextureOffset + m.GetFloat("_OpenZF") + m.GetVector("_ZhuanFeng")
                + (m.GetFloat("_OpenZF") == 1 ? m.GetFloat("_ZFWidth") + "mm" + m.GetColor("_ZFColor") : "")).ToArray();
    }

    [Fact]
    public void PlansAreSavedWithTheirFilesAndRow()
    {
        OpenRoom();
        // A room with no product laid cannot be saved.
        PlanController.UserPlan.SavePlan_Click();
        Assert.Equal("必须使用一种产品才可以保存方案", WaitForMessage());
        PressOk();
        var dir = SavePlan("5");
        Assert.Equal("方案已经保存到本地，请前往个人中心查看", Headless.FindObject<UguiNoticeBox>().Message.text);
        Assert.False(OrderController.Init.OrderWindow.activeSelf);
        // Ordinal ordering puts Bodaxian0.jpg before bodaxian0.jpg, since capitals sort ahead of
        // lower case.
        Assert.Equal(new[] { "0.png", "Bodaxian0.jpg", "FeatureWall.jpg", "Floor.jpg", "SceneImage.jpg", "WallA.jpg", "WallB.jpg", "bodaxian0.jpg", "paving.xml", "plan.xml" },
            Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(f => f, System.StringComparer.Ordinal));
        // The row records the scene the plan was made in.
        Assert.Equal("CF1002", UserDataHelper.GetPlan().Rows[0]["scene_number"]);
        var plan = File.ReadAllText(dir + "/plan.xml");
        // plan.xml names the floor paving, the strip with its width, the medallion with its
        // preview image, and the strip's picture with its product.
        Assert.Contains("productname='常规铺贴@cg01@101@", plan);
        Assert.Contains("bodaxianname='波打线1' height='100'", plan);
        Assert.Contains("modename='ph01*0' image='0.png'", plan);
        Assert.Contains("bodaxian='Bodaxian0.jpg' bdxproductname='101'", plan);
        // The 7.0 format has no element for a creative tile: only the product list names it.
        Assert.DoesNotContain("Product0", plan);
        var paving = File.ReadAllText(dir + "/paving.xml");
        // paving.xml has one element per laid object: WallA's normal paving, the creative tile as
        // Product0 and the medallion as Pinhua0.
        Assert.Contains("<xml objectname='WallA' pavingname='常规铺贴' pavingnum='cg01' productnames='103'/>", paving);
        Assert.Contains("<xml objectname='Product0' pavingname='创意' pavingnum='' productnames='101'/>", paving);
        Assert.Contains("<xml objectname='Pinhua0' pavingname='拼花' pavingnum='ph01'", paving);
        AssertNoExceptions();
    }

    [Fact]
    public void PlansAreRestoredFromThePlanList()
    {
        var ui = OpenRoom();
        // The reflection and shadow settings are set before saving so the restore can be checked
        // against them.
        RejectController.Init.SetReflectionAndShadow(0.5f, 0.2f, false);
        // A 3 mm grout of colour 2 from the grout panel, on WallB paved with the irregular template yx01.
        OpenPanel(ui, (RectTransform)ui.BottomList.Find("ZFButton"));
        // The slider's maximum is set before its value so that 3 is kept as the grout width.
        ZFController.Init.ZFWidth_ValueChange(new GameObject().AddComponent<Slider>().Also(s => { s.maxValue = 10; s.value = 3; }));
        ZFController.Init.Color_ValueChange(On("2"));
        ZFController.Init.UIApply();
        ChooseProduct();
        OpenPanel(ui, ui.Irregular);
        Entry(ui.IrregularList, "yx01").isOn = true;
        RunUntil(() => IrregularController.UserIrregular.UIMode != null);
        ui.Irregular_Apply();
        Drop(ModeStaticClass.ModeClass.transform.parent.Find("WallB").gameObject);
        // The template is cancelled after it has been laid, so WallB keeps its irregular paving in
        // the saved plan.
        ui.Irregular_Canel();
        var dir = SavePlan("5");
        // The room's surface strings and ParentName are kept, then ParentName is cleared so only
        // the restore can set it again.
        var saved = Surfaces();
        var parent = PSBLoadProduct.ParentName;
        PSBLoadProduct.ParentName = "";

        // From the Manage scene's plan list, as its entry and item are chosen.
        var page = Manage<PlanPage>("Plan");
        // The plan list fills over later frames; one active item means the saved plan is listed.
        RunUntil(() => page.List.Cast<Transform>().Count(t => t.gameObject.activeSelf) == 1);
        page.Open_Click(page.GameObjectItems[0]);
        // The room is ready once its PlanController exists and IsLoadPlan is back to false.
        RunUntil(() => PlanController.UserPlan != null && !PlanController.IsLoadPlan);
        Headless.Step(5);
        Assert.Equal(saved, Surfaces());
        Assert.Equal(parent, PSBLoadProduct.ParentName);
        // The tuple compares all three reflection and shadow settings at once.
        Assert.Equal((0.5f, 0.2f, false), (RejectController.Init.FloorReflectionDepth, RejectController.Init.WallReflectionDepth, RejectController.Init.IsEnableShadow));
        var strip = BodaxianController.Init.BodaxianList.Single();
        // The restored strip has the same corners and width, and is rebuilt as the same
        // eight-vertex mesh.
        Assert.Equal(Corners, strip.Points);
        Assert.Equal(100, strip.Height);
        Assert.Equal(8, BodaxianController.Init.Canvas3D.transform.Find("波打线1").GetComponent<MeshFilter>().mesh.vertices.Length);
        var medallion = PinhuaController.UserController.PinhuaList.Single().PinhuaObject;
        Assert.Equal("ph01*0", medallion.name);
        Assert.Equal("101", medallion.GetComponent<PinhuaChildPosition>().Bodaxian.name);
        // The creative tile is not in a 7.0 plan, so none comes back.
        Assert.Null(Headless.FindObject<DragMode>());

        // A plan written by another version of the app.
        File.WriteAllText(dir + "/plan.xml", File.ReadAllText(dir + "/plan.xml").Replace("'7.0'", "'6.0'"));
        // Replacing '7.0' with '6.0' in plan.xml makes the plan be refused with a message.
        PlanController.UserPlan.RestorePlan(Path.GetFileName(dir));
        Assert.Equal("由于系统功能更新，您当前的方案已经不可用！", WaitForMessage());
        PressOk();
        // A plan whose plan.xml is gone.
        File.Delete(dir + "/plan.xml");
        // With plan.xml deleted, loading fails with a message and the waiting box is gone.
        PlanController.UserPlan.RestorePlan(Path.GetFileName(dir));
        Assert.Equal("缺少文件，加载失败", WaitForMessage());
        Assert.Null(UguiWaitingBox.WaitingBox);
        // Back returns to the plan list the room was opened from.
        Assert.False(page.gameObject.activeInHierarchy);
        UIController.UIObject.BackSceneKu();
        Headless.Step(2);
        Assert.Equal("Manage", ActiveScene());
        Assert.True(page.gameObject.activeInHierarchy && !SceneManager.GetSceneByName("CF1002").IsValid());
        AssertNoExceptions();
    }

    [Fact]
    public void AStripNamedWithAQuoteAndAnAmpersandIsOrderedAndRestored()
    {
        OpenRoom();
        ChooseProduct();
        var bdx = Draw();
        // The name holds & and ', which are special in XML attributes quoted with ', and must come
        // back unchanged after saving and restoring.
        bdx.NameInputField.text = "A&B's";
        bdx.SaveBodaxian();
        Headless.Step(2);
        // Role 3 makes the save open the order window.
        UserDataHelper.Role = "3";
        PlanController.UserPlan.SavePlan_Click();
        RunUntil(() => OrderController.Init.OrderWindow.activeSelf);
        // The order lists one line per product used, as kind(number)：product.
        Assert.Equal("常规铺贴(cg01)：101\n", OrderController.Init.ProductListText.text);
        var page = Manage<PlanPage>("Plan");
        RunUntil(() => page.List.Cast<Transform>().Count(t => t.gameObject.activeSelf) == 1);
        page.Open_Click(page.GameObjectItems[0]);
        RunUntil(() => PlanController.UserPlan != null && !PlanController.IsLoadPlan);
        Headless.Step(5);
        Assert.Equal(new[] { "A&B's" }, BodaxianController.Init.BodaxianList.Select(b => b.Name));
        AssertNoExceptions();
    }

    /// <summary>Opens the Manage scene with the user's permissions and gives the page of the entry chosen.</summary>
    static T Manage<T>(string entry) where T : Component
    {
        // Permissions are set each time, so the Manage entries can be opened.
        UserDataHelper.Permissions = "111102";
        // The scene is loaded only when no ManageMenu exists, which lets a test ask for several
        // entries in turn.
        if (Headless.FindObject<ManageMenu>() == null)
        {
            SceneManager.LoadScene("Manage");
            RunUntil(() => Headless.FindObject<ManageMenu>() != null);
            Headless.Step(3);
            // A message box shown after loading is dismissed so it does not cover the entry.
            if (MessageBox() != null) PressOk();
        }
        return ChooseManageEntry<T>(entry);
    }

    [Fact]
    public void OrdersAreSentFromASavedPlanAndListed()
    {
        OpenRoom();
        var dir = SavePlan("3");
        var order = OrderController.Init;
        Assert.True(order.OrderWindow.activeSelf);
        // The order window shows the plan folder's name, the scene number and one line per product
        // used.
        Assert.Equal(new[] { Path.GetFileName(dir), "CF1002", "常规铺贴(cg01)：101\n常规铺贴(cg01)：103\n创意：101\n常规铺贴(cg01)：101\n拼花(ph01)：101\n" },
            new[] { order.PlanNameText.text, order.SceneNumberText.text, order.ProductListText.text });
        // The plan image is as wide as the screen.
        Assert.Equal(Screen.width, order.PlanImage.texture.width);
        order.Submit_Click();
        // A submit with no customer name is refused with a message.
        Assert.Equal("请输入客户姓名", WaitForMessage());
        PressOk();
        order.CustomerName.text = "王";
        order.CustomerPhone.text = "13800000000";
        order.CustomerAddress.text = "上海";
        order.Submit_Click();
        // A submit with all three customer fields closes the window.
        RunUntil(() => !order.OrderWindow.activeSelf);
        // For both statuses the test waits until a getorder post with that status was made and the
        // waiting box is gone, then checks that the order's customer is listed.
        foreach (var status in new[] { "all", "0" })
        {
            var admin = Manage<ManageOrderAdmin>(status + "Order");
            RunUntil(() => Server.PostsOf("getorder").Any(p => p.Fields["status"] == status) && UguiWaitingBox.WaitingBox == null);
            Headless.Step();
            Assert.Equal(new[] { "王" }, admin.OrderList.Cast<Transform>().Select(r => r.Find("CustomerName").GetComponent<Text>().text));
        }
        AssertNoExceptions();
    }
}
