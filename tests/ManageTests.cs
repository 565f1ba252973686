/*
 * Exercises the Manage scene: its two-level menu and the pages behind it, namely plans, the tile
 * calculator, orders, templates, feedback and demands, plus cache clearing and logging out. The
 * menu shows one page at a time, as the login way and permissions allow. Manage signs in, syncing
 * when asked, and sets the login way and permissions on the static user data. It then loads the
 * scene and waits for the menu. Pages are opened with ChooseManageEntry and checked through the
 * active children of the menu's content panel. Local data is seeded through the app's own helpers
 * and server data through the server state.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ManageTests : SignedInTest
{
    /// <summary>
    /// Image bytes written wherever a page loads a thumbnail from disk.
    /// </summary>
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAAAAACMmsGiAAAADklEQVR4nGNoAAIGVAIAUBQIAXAlrj8AAAAASUVORK5CYII=");
    /// <summary>
    /// Set by Manage once the scene's menu exists.
    /// </summary>
    ManageMenu menu;

    /// <summary>Signs in (and syncs), sets the user's login way and permissions, and opens the Manage scene.</summary>
    void Manage(string loginway = "1", string permissions = "111102", bool sync = false)
    {
        if (sync) SyncToMain(); else SignIn();
        UserDataHelper.Loginway = loginway;
        UserDataHelper.Permissions = permissions;
        SceneManager.LoadScene("Manage");
        RunUntil(() => (menu = Headless.FindObject<ManageMenu>()) != null);
        // Three frames let the menu finish starting before the open box is checked.
        Headless.Step(3);
        // A signed-in user's menu opens the user information page, which no prefab holds.
        Assert.Equal(loginway == "1" ? "功能正在开发中..." : null, ShownMessage());
        // The box is closed only when one was expected; with login way 0 none is open.
        if (loginway == "1") PressOk();
    }

    /// <summary>
    /// The handlers read a toggle's name and state, so a detached toggle, named for the choice and
    /// switched on, drives them without any menu object.
    /// </summary>
    static Toggle Tog(string name) { var t = new GameObject(name).AddComponent<Toggle>(); t.isOn = true; return t; }
    /// <summary>
    /// Only active children, in sibling order; deactivated pages and rows are left out.
    /// </summary>
    static new string[] Names(Transform list) { return list.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name).ToArray(); }
    static string Label(Component item, string path) { return item.transform.Find(path).GetComponent<Text>().text; }

    static void Expect(string message, Action action)
    {
        action();
        Assert.Equal(message, WaitForMessage());
        PressOk();
    }

    [Fact]
    public void MenuOpensOnePageAtATimeAsTheUsersRoleAllows()
    {
        StartServer();
        Manage();
        var jsq = ChooseManageEntry<JSQController>("JSQManage");
        // Pages are created under the menu's content panel.
        Assert.Same(menu.ContentPanel, jsq.transform.parent);
        ChooseManageEntry<FeedBack>("FeedBack");
        // Opening FeedBack destroyed the calculator page, and a destroyed component converts to
        // false.
        Assert.False(jsq);
        Assert.Equal(new[] { "FeedBack" }, Names(menu.ContentPanel));
        // UserInformation has no page: it shows a box and leaves the panel empty.
        ChooseManageEntry<FeedBack>("UserInformation");
        Assert.Equal("功能正在开发中...", WaitForMessage());
        Assert.Empty(Names(menu.ContentPanel));

        Restart();
        // With login way 0 the user list gets no entries and the demand entry stays hidden.
        Manage("0");
        Assert.Equal(0, menu.Xilie2Object.Find("UserManage/List").childCount);
        Assert.False(menu.Xilie1Object.Find("DemandManage").gameObject.activeSelf);
        AssertNoExceptions();
    }

    [Fact]
    public void FirstLevelEntriesOpenTheirPageOrTheirGroupsFirstPage()
    {
        StartServer();
        Manage();
        // Switching a first-level toggle on reaches the menu through the toggle's onValueChanged.
        menu.Xilie1Object.Find("Plan").GetComponent<Toggle>().isOn = true;
        RunUntil(() => Headless.FindObject<PlanPage>() != null);
        Assert.Equal(new[] { "Plan" }, Names(menu.ContentPanel));
        // OrderManage leads to a group. Level one hides, the group's level-two list shows, and its
        // first page opens, fetching orders behind a waiting box.
        menu.Xilie1Object.Find("OrderManage").GetComponent<Toggle>().isOn = true;
        RunUntil(() => Headless.FindObject<ManageOrderAdmin>() != null && UguiWaitingBox.WaitingBox == null);
        Assert.False(menu.Xilie1Object.gameObject.activeSelf);
        Assert.True(menu.Xilie2Object.Find("OrderManage").gameObject.activeSelf);
        Assert.Equal(new[] { "OrderManage" }, Names(menu.ContentPanel));
        AssertNoExceptions();
    }

    [Fact]
    public void EntriesChosenBeforeCanBeChosenAgainOnEachLevel()
    {
        var server = StartServer();
        Manage();
        ChooseManageEntry<PlanPage>("Plan");
        ChooseManageEntry<JSQController>("JSQManage");
        // Plan can be chosen again after another page, and the JSQ toggle is then off.
        Assert.NotNull(ChooseManageEntry<PlanPage>("Plan"));
        Assert.Equal(new[] { "Plan" }, Names(menu.ContentPanel));
        Assert.False(menu.Xilie1Object.Find("JSQManage").GetComponent<Toggle>().isOn);
        // 3Order is chosen twice, with all in between, and each choice fetches again, in that
        // order.
        foreach (var status in new[] { "3", "all", "3" })
        {
            ChooseManageEntry<ManageOrderAdmin>(status + "Order");
            RunUntil(() => UguiWaitingBox.WaitingBox == null);
        }
        Assert.Equal(new[] { "3", "all", "3" }, server.PostsOf("getorder").Select(p => p.Fields["status"]));
        AssertNoExceptions();
    }

    [Fact]
    public void PlansAndTemplatesNeedTheirPermission()
    {
        StartServer();
        // 010102 differs from 111102 in the first and third digits, and with it both entries are
        // refused.
        Manage(permissions: "010102");
        foreach (var entry in new[] { "Plan", "DIYMode" })
        {
            ChooseManageEntry<PlanPage>(entry);
            Assert.Equal("您的账号没有该功能权限，是否获取权限？", WaitForMessage());
            PressOk();
            // Ok opens the server's permission page for this user.
            Assert.Equal(ServerUrl + "/front/?m=api&a=updatepermissions&username=" + User, Application.OpenedURLs.Last());
            Assert.Empty(Names(menu.ContentPanel));
        }
        UserDataHelper.Permissions = "111102";
        Assert.NotNull(ChooseManageEntry<PlanPage>("Plan"));
        Assert.NotNull(ChooseManageEntry<ModeManagement>("DIYMode"));
        AssertNoExceptions();
    }

    /// <summary>
    /// A plan is a folder holding SceneImage.jpg under the user's plan path, plus a database row
    /// for the current brand. Every plan here has the same time, so the list order comes from the
    /// rows alone.
    /// </summary>
    static void SavePlan(string name, string scene)
    {
        Directory.CreateDirectory(GlobalClass.GetUserPlan_Path() + "/" + name);
        File.WriteAllBytes(GlobalClass.GetUserPlan_Path() + "/" + name + "/SceneImage.jpg", Png);
        UserDataHelper.InsertPlan(name, scene, "2026-12-01 10:00");
    }

    [Fact]
    public void PlansListNewestFirstAndAreDeletedOrOpenedInTheirRoom()
    {
        StartServer();
        Manage(sync: true);
        SavePlan("KT1001a", "KT1001");
        SavePlan("CF1002b", "CF1002");
        SavePlan("KT1001c", "KT1001");
        // A plan saved under brand 66 is not listed under 65.
        UserDataHelper.Brand = "66";
        SavePlan("other", "KT1001");
        UserDataHelper.Brand = "65";
        var page = ChooseManageEntry<PlanPage>("Plan");
        RunUntil(() => Names(page.List).Length == 3);
        // The last plan inserted comes first.
        Assert.Equal(new[] { "KT1001c", "CF1002b", "KT1001a" }, Names(page.List));
        Assert.Equal("型号：CF1002", Label(page.GameObjectItems[1].transform, "SceneNumber"));
        // The third row's thumbnail loads from its plan folder over frames.
        RunUntil(() => page.GameObjectItems[2].transform.Find("PlanImage").GetComponent<RawImage>().texture != null);

        // Item 1 is CF1002b; Ok removes its row, its list item and its folder.
        page.Delete_Click(page.GameObjectItems[1]);
        PressOk();
        RunUntil(() => Names(page.List).Length == 2);
        Assert.Equal(new[] { "KT1001c", "KT1001a" }, Names(page.List));
        Assert.Equal(new[] { "KT1001c", "KT1001a", }, UserDataHelper.GetPlan().Rows.Cast<DataRow>().Select(r => r["plan_name"].ToString()));
        Assert.False(Directory.Exists(GlobalClass.GetUserPlan_Path() + "/CF1002b"));

        // The room's file as its download leaves it.
        File.WriteAllBytes(GlobalClass.GetScene_Path() + "/1001.unity3d", PressData.StructToByte(new MySceneFile(new byte[] { 1, 2 }, "1")));
        // After the delete, item 1 is KT1001a, which opens room KT1001 from the file written
        // above.
        page.Open_Click(page.GameObjectItems[1]);
        RunUntil(() => SceneManager.GetSceneByName("KT1001").IsValid());
        // The room opens, and Manage is kept as the hidden scene.
        Assert.Equal(new[] { "KT1001", "Manage" }, new[] { GlobalClass.OpenSceneName, GlobalClass.HideSceneName });
        // The room's PlanController restores the plan these name when it starts.
        Assert.True(PlanController.IsLoadPlan);
        Assert.Equal("KT1001a", PlanController.LoadPlanName);
        AssertNoExceptions();
    }

    [Fact]
    public void CalculatorCountsFloorAndWallTiles()
    {
        StartServer();
        Manage();
        var jsq = ChooseManageEntry<JSQController>("JSQManage");
        Expect("请输入房间长度", jsq.FloorSumbit);
        jsq.floorHeight.text = "4";
        jsq.floorWidth.text = "3";
        Expect("请输入地砖长度", jsq.FloorSumbit);
        jsq.FloorCombox_Click("600*600");
        jsq.floorzhuanPrice.text = "50";
        jsq.FloorSumbit();
        // The room is 4 by 3, so 12 m². A 600*600 tile covers 0.36 m², which gives 33.3 tiles,
        // counted up to 34, and 34 × 50 is 1700.0.
        Assert.Equal(new[] { "34", "1700.0" }, new[] { jsq.floorSumText.text, jsq.floorTotal.text });
        // An exact fit stays exact.
        jsq.floorHeight.text = jsq.floorWidth.text = "4.5";
        jsq.FloorCombox_Click("450*450");
        jsq.FloorSumbit();
        // 4.5 × 4.5 is 20.25 m², and over 0.2025 m² tiles that is exactly 100, so nothing is
        // rounded up.
        Assert.Equal("100", jsq.floorSumText.text);
        jsq.floorWidth.text = "三";
        // A width that is not a number gets the room-size range message.
        Expect("房间的长和宽范围在0-100之间", jsq.FloorSumbit);
        jsq.floorWidth.text = "3";
        jsq.floorzhuanWidth.text = "x";
        // FloorCombox_Click filled the tile sizes; a tile width that is not a number gets the tile
        // range message.
        Expect("砖的长和宽范围在0-1500之间", jsq.FloorSumbit);

        jsq.Type_ValueChange(Tog("WallBtn"));
        Assert.True(jsq.WallPanel.activeSelf && !jsq.FloorPanel.activeSelf);
        // Switching to the wall panel empties the floor's fields and result.
        Assert.Equal("", jsq.floorHeight.text + jsq.floorSumText.text);
        Expect("请输入房间长度", jsq.WallSumbit);
        foreach (var (field, value) in new[] { (jsq.houseLong, "5"), (jsq.houseWidth, "4"), (jsq.houseHeight, "2.8"), (jsq.doorWidth, "0.9"),
            (jsq.doorHeight, "2.1"), (jsq.doorSum, "1"), (jsq.windowWidth, "1.5"), (jsq.windowHeight, "1.2"), (jsq.windowSum, "2"), (jsq.wallzhuanPrice, "20") })
            field.text = value;
        jsq.WallCombox_Click("300*600");
        jsq.WallSumbit();
        // The walls are (5 + 4) × 2 × 2.8 = 50.4 m². Taking away one 0.9 × 2.1 door (1.89) and two
        // 1.5 × 1.2 windows (3.6) leaves 44.91 m². Over 0.18 m² tiles that is 249.5, counted up to
        // 250, and 250 × 20 is 5000.0.
        Assert.Equal(new[] { "250", "5000.0" }, new[] { jsq.wallSumText.text, jsq.wallTotal.text });
        jsq.windowSum.text = "30";
        // Thirty windows are 54 m², more than the 50.4 m² of wall.
        Expect("门窗的总面积大于墙砖总面积", jsq.WallSumbit);
        jsq.WallRigest();
        // WallRigest empties every wall field and result.
        Assert.Equal("", jsq.houseLong.text + jsq.wallzhuanHeight.text + jsq.wallSumText.text + jsq.wallTotal.text);
        AssertNoExceptions();
    }

    [Fact]
    public void OrdersAreListedByStatus()
    {
        var server = StartServer();
        Manage();
        // Four orders: three of this user in states 0, 3 and 3, and one of li. The expected ids 1
        // to 3 follow the order in which they are added.
        foreach (var (state, name) in new[] { ("0", User), ("3", User), ("3", User), ("3", "li") })
            server.AddOrder(new BrandOrder(name, "65", state, CustomerName: "客户" + state));
        // all gives the user's three orders, 3 the two in that state, and 5 none; li's order never
        // shows.
        foreach (var (status, ids) in new[] { ("all", new[] { "1", "2", "3" }), ("3", new[] { "2", "3" }), ("5", new string[0]) })
        {
            var admin = ChooseManageEntry<ManageOrderAdmin>(status + "Order");
            // The fetch with this status must have been posted and its waiting box closed; one
            // more frame lets the rows appear.
            RunUntil(() => server.PostsOf("getorder").Any(p => p.Fields["status"] == status) && UguiWaitingBox.WaitingBox == null);
            Headless.Step();
            Assert.Equal(ids, Names(admin.OrderList));
            // Each customer name was made from its order's state, so this ties every row's state
            // label to its own order.
            Assert.All(admin.OrderList.Cast<Transform>(), row => Assert.Equal("客户" + Label(row, "OrderState"), Label(row, "CustomerName")));
        }
        AssertNoExceptions();
    }

    [Fact]
    public void TemplatesAreAddedToAndRemovedFromTheUsersChoice()
    {
        StartServer();
        Manage();
        foreach (var name in new[] { "cg01", "cg02", "cg03" })
            File.WriteAllBytes(GlobalClass.GetConventionImage_Path() + "/" + name + ".jpg", Png);
        File.WriteAllBytes(GlobalClass.GetZjbdxImage_Path() + "/bdx01.jpg", Png);
        UserDataHelper.InsertMode("cg01", "Convention");
        var mode = ChooseManageEntry<ModeManagement>("DIYMode");
        var square = mode.SquareObject.GetComponent<SquarePage>();
        RunUntil(() => Names(square.List).Length == 2);
        Assert.Equal(new[] { "cg02", "cg03" }, Names(square.List));
        // Adding cg02 takes it off the list of templates not yet chosen.
        square.Add_Click(square.GameObjectItems[0]);
        Assert.Equal(new[] { "cg03" }, Names(square.List));

        // IsSelect lists the chosen templates, cg01 and cg02.
        mode.ChangeSet(Tog("IsSelect"));
        RunUntil(() => Names(square.List).Length == 2);
        Assert.Equal(new[] { "cg01", "cg02" }, Names(square.List));
        // After Ok, deleting cg01 leaves only cg02 chosen, both in the list and in the database.
        square.Delete_Click(square.GameObjectItems[0]);
        PressOk();
        Assert.Equal(new[] { "cg02" }, Names(square.List));
        Assert.Equal(new[] { "cg02" }, UserDataHelper.SelectModeByType("Convention").Rows.Cast<DataRow>().Select(r => r["mode_name"].ToString()));

        // cg02 plus m0 to m48 makes 50 chosen Convention templates, the limit. All then lists cg01
        // and cg03, and adding one of them is refused.
        for (int i = 0; i < 49; i++) UserDataHelper.InsertMode("m" + i, "Convention");
        mode.ChangeSet(Tog("All"));
        RunUntil(() => Names(square.List).Length == 2);
        Expect("每个类型最多可以添加50个模型，请删除不需要的再添加", () => square.Add_Click(square.GameObjectItems[0]));

        // Combination opens its own menu; zjbdx lists bdx01, and adding it stores it under the
        // type Combination-zjbdx.
        mode.ChangeModeType(Tog("Combination"));
        Assert.True(mode.CombinationMenuObject.activeSelf);
        mode.CombinationType(Tog("zjbdx"));
        var rect = mode.RectangleObject.GetComponent<RectangleList>();
        RunUntil(() => Names(rect.RList).Length == 1);
        rect.Add_Click(rect.RList.Find("bdx01/AddBtn").GetComponent<Button>());
        Assert.Empty(Names(rect.RList));
        Assert.Equal(1, UserDataHelper.GetModeSumByType("Combination-zjbdx"));
        AssertNoExceptions();
    }

    [Fact]
    public void FeedbackNeedsATitleAndContentAndIsPosted()
    {
        var server = StartServer();
        Manage();
        var feedback = ChooseManageEntry<FeedBack>("FeedBack");
        // The title is checked before the content.
        Expect("请输入主题", feedback.Sumbit_Click);
        feedback.TitleInputField.text = "颜色";
        Expect("请输入内容", feedback.Sumbit_Click);
        feedback.ContentInputField.text = "希望多些浅色砖";
        feedback.Sumbit_Click();
        Assert.Equal("信息提交成功", WaitForMessage());
        var post = server.PostsOf("feedback").Single().Fields;
        // The feedback is posted with the signed-in user's name.
        Assert.Equal(new[] { "颜色", "希望多些浅色砖", User }, new[] { post["title"], post["content"], post["name"] });
        PressOk();
        // Ok after success empties both fields.
        Assert.Equal("", feedback.TitleInputField.text + feedback.ContentInputField.text);
    }

    [Fact]
    public void DemandsArePagedShownInDetailAndDeleted()
    {
        var server = StartServer();
        Manage(sync: true);
        var manage = ChooseManageEntry<DemandManage>("DemandManage");
        var list = manage.DList;
        // A page counts as shown once its refresh button is active and its active rows are exactly
        // these.
        Func<string[], bool> shows = rows => list.RefreshBtn.activeSelf && Names(list.DList).SequenceEqual(rows);
        // Only the user's own demands of this brand: 805 is another designer's, 806 another brand's.
        RunUntil(() => shows(new[] { "801", "802", "803" }));
        // Four demands, three to a page, make two pages.
        Assert.Equal("共2页", list.PageSumText.text);
        Assert.NotNull(list.DList.Find("801/SceneImage").GetComponent<Image>().sprite);
        list.NextPage();
        RunUntil(() => shows(new[] { "804" }));
        // A drag that ends 200 further right turns back to the previous page.
        list.OnBeginDrag(new PointerEventData(EventSystem.current) { position = new Vector2(100, 0) });
        list.OnEndDrag(new PointerEventData(EventSystem.current) { position = new Vector2(300, 0) });
        RunUntil(() => shows(new[] { "801", "802", "803" }));

        list.ShowDemand(list.DList.Find("801/ShowBtn").GetComponent<Button>());
        // Opening a demand hides the list's parent and shows the demand window.
        RunUntil(() => !list.transform.parent.gameObject.activeSelf);
        Assert.True(list.DemandWindows.gameObject.activeInHierarchy);
        var panel = list.DemandWindows.Find("DemandPanel/Panel");
        Assert.Equal(new[] { "场景型号：KT1001", "客厅地面和电视背景墙" }, new[] { Label(panel, "SceneNumber"), Label(panel, "PutInThePosition/Content") });
        Assert.Equal(new[] { "101", "103", "999" }, Names(manage.PList));
        Assert.Equal(new[] { "产品型号：KT6001", "常规铺贴\nCG01" }, new[] { Label(manage.PList.Find("101"), "ProductNumber"), Label(manage.PList.Find("101"), "PavingText") });
        // Product 999 is not in the catalogue, so its row says it has been withdrawn.
        Assert.Equal("该产品已经下架", Label(manage.PList.Find("999"), "ProductNumber"));
        // The scene image opens in the product viewer, titled with the scene number.
        manage.ShowSceneImage();
        RunUntil(() => Headless.FindObject<uguiShowProduct>()?.ProductImage.sprite != null);
        Assert.Equal("场景型号：KT1001", Headless.FindObject<uguiShowProduct>().TitleText.text);
        manage.HideDemand();
        Assert.True(list.transform.parent.gameObject.activeSelf && !list.DemandWindows.gameObject.activeSelf);

        list.DeleteDemand(list.DList.Find("802/DeleteBtn").GetComponent<Button>());
        PressOk();
        // After Ok, 802 is deleted on the server, and the three demands left fit on one page.
        RunUntil(() => shows(new[] { "801", "803", "804" }));
        Assert.Equal("802", server.PostsOf("delplan").Single().Fields["id"]);
        Assert.Equal("共1页", list.PageSumText.text);
        AssertNoExceptions();
    }

    [Fact]
    public void AnEarlierPagesFailedThumbnailsDoNotFillTheNextPage()
    {
        StartServer();
        Manage(sync: true);
        var list = ChooseManageEntry<DemandManage>("DemandManage").DList;
        // This text means page one's thumbnails are still loading when the server goes away.
        RunUntil(() => list.MessageText.text == "加载中...");
        StopServer();
        // A slow network: the page turns before the first thumbnail has failed.
        float frame = Headless.FrameTime;
        // At 0.35 s a frame, ten frames are 3.5 s, so the page turns and settles while page one's
        // requests fail. finally puts the frame time back even if a step throws.
        Headless.FrameTime = 0.35f;
        try
        {
            list.NextPage();
            Headless.Step(10);
        }
        finally { Headless.FrameTime = frame; }
        // Failures left over from page one add no rows to page two, which shows only 804.
        Assert.Equal(new[] { "804" }, Names(list.DList));
        Assert.Equal("2", list.PageIndexText.text);
    }

    [Fact]
    public void ClearCacheHelpAndLogOut()
    {
        StartServer();
        Manage(sync: true);
        // The app's temp folder lies under FilesPath/Temp, as the check after clearing shows.
        File.WriteAllText(GlobalClass.GetApp_Temp() + "/1001.jpg", "a big image");
        menu.CleraCache();
        Assert.Equal("清理完毕", WaitForMessage());
        PressOk();
        Assert.False(Directory.Exists(FilesPath + "/Temp"));

        OpenAndCloseHelp(menu.Help_Click, "ManageHelp");

        Assert.NotNull(GlobalClass.Products);
        // After Ok, logging out returns to Login and drops the loaded catalogues.
        menu.CloseApplication();
        PressOk();
        RunUntil(() => ActiveScene() == "Login");
        Assert.Null(GlobalClass.Products);
        Assert.Null(GlobalClass.ProductMenuNodes);
        var login = Headless.FindObject<LoginController>();
        // Login's help opens now, because the sync brought the help files that were missing before
        // the first sync.
        OpenAndCloseHelp(() => login.Help_Click(login.LoginWindows.GetComponentInChildren<Button>()), "LoginHelp");
        AssertNoExceptions();
    }
}
