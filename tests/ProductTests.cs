/*
 * Tests the Product catalogue of the signed-in app end to end in the headless runtime. It covers
 * browsing by menus, breadcrumb, new and search; the detail panel with its images, QR share, save
 * and gallery; and favourites online and offline. It also covers the panorama viewer with faces,
 * effects, video, field of view and paging, the product picker, and the product's scene filter and
 * download. Each test starts the fake server and most reach the catalogue through OpenProduct,
 * which syncs to Main and waits for the menus. Static state such as UserDataHelper.Loginway and
 * ProductConllection.ConllectionList lives outside the tests, so each test sets the mode it needs
 * before using it.
 */
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZXing;

public class ProductTests : SignedInTest
{


    /// <summary>Syncs, opens the Product scene from Main and runs until its menus are built.</summary>
    Product OpenProduct()
    {
        // Set before the menu click, so the scene opens in online mode; the favourites test later
        // sets "0" to check the offline path.
        UserDataHelper.Loginway = "1";   // signed in online
        // SyncToMain signs in, runs the sync and returns Main's controller; Menu_Click gets a new
        // button whose only content is its name.
        SyncToMain().Menu_Click(Btn("Product"));
        RunUntil(() => ActiveScene() == "Product");
        var product = Headless.FindObject<Product>();
        // The fake server's catalogue gives four first-level series and two top menu entries;
        // waiting for both counts keeps later reads from seeing half-built lists.
        RunUntil(() => product.Xilie1List.childCount == 4 && product.FristMenuList.childCount == 2);
        return product;
    }

    [Fact]
    public void BrowseByMenuBreadcrumbNewAndSearch()
    {
        StartServer();
        var product = OpenProduct();
        // Names reads the children in sibling order, so this checks both the entries and their
        // order.
        Assert.Equal(new[] { "61", "62", "new", "uzhang" }, Names(product.Xilie1List));

        // The image menu opens the series: the level under 6 and its second level, with the products of both levels.
        product.FristMenuList.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(product.ProductPanelObjcet.activeSelf);
        Assert.Equal(new[] { "611", "612" }, Names(product.Xilie2List));
        // Three products fit on one page, so the page text reads 1/1 and Next stays disabled.
        Assert.Equal(new[] { "101", "102", "103" }, Shown(product.PPage));
        Assert.Equal("1/1", product.PPage.PageText.text);
        Assert.False(product.PPage.NextBtn.interactable);
        Assert.Equal("KT6001云石灰", product.PPage.GameObjectItems[0].transform.Find("ProductName").GetComponent<Text>().text);
        // Setting isOn fires the toggle's handler directly, narrowing the grid to the second
        // level, 612, whose only product is 103.
        product.Xilie2List.GetChild(1).GetComponent<Toggle>().isOn = true;
        Assert.Equal(new[] { "103" }, Shown(product.PPage));

        // The breadcrumb follows the child menu and goes back to the top.
        var nav = product.Navigation;
        Assert.Equal(new[] { "6" }, Names(nav.NavigationList));
        Assert.Equal(new[] { "61", "62", "new", "uzhang" }, Names(nav.ChildMenuList));
        // Two clicks on the first child go into 61 and then into its first child 611, so the trail
        // becomes 6, 61, 611.
        nav.ChildMenuList.GetChild(0).GetComponent<Button>().onClick.Invoke();
        nav.ChildMenuList.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { "6", "61", "611" }, Names(nav.NavigationList));
        Assert.Equal(NavigationBase.NavigationType.Middle, nav.NavigationList.GetChild(1).GetComponent<NavigationBase>().Type);
        Assert.Equal(NavigationBase.NavigationType.Right, nav.NavigationList.GetChild(2).GetComponent<NavigationBase>().Type);
        Assert.Equal(new[] { "101", "102" }, Shown(product.PPage));
        // The first crumb returns to the root; Step lets the trail and grid rebuild before they
        // are read.
        nav.NavigationList.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Headless.Step();
        Assert.Equal(new[] { "6" }, Names(nav.NavigationList));
        // At the root, the products of every level under 6 are listed, five in all.
        Assert.Equal(new[] { "101", "102", "103", "104", "9001" }, Shown(product.PPage));

        // 新品 lists the products marked new, without the other faces.
        nav.ChildMenuList.GetChild(2).GetComponent<Button>().onClick.Invoke();
        // Child 2 is the "new" entry.
        Assert.Equal(new[] { "101", "103" }, Shown(product.PPage));

        // The search matches the model or the name, in any case; a search that finds nothing keeps the list.
        var text = new GameObject("SelectText").AddComponent<InputField>();
        // Lower-case "kt" still finds the KT models 101 and 102.
        text.text = "kt";
        product.SelectProduct(text);
        Assert.Equal(new[] { "101", "102" }, Shown(product.PPage));
        text.text = "马赛克";
        product.SelectProduct(text);
        Assert.Equal(new[] { "104", "105" }, Shown(product.PPage));
        // A term that matches nothing raises the not-found message. WaitForMessage waits for the
        // box and PressOk closes it, and the grid keeps the previous result, 104 and 105.
        text.text = "没有这个";
        product.SelectProduct(text);
        Assert.Equal("没有搜索到符合条件的产品！", WaitForMessage());
        PressOk();
        Assert.Equal(new[] { "104", "105" }, Shown(product.PPage));
        AssertNoExceptions();
    }

    /// <summary>
    /// Reads a QR texture back as text. With PureBarcode set, ZXing treats the whole image as the
    /// code and does not search for it. If nothing decodes, Decode returns null and reading Text
    /// throws, which fails the test.
    /// </summary>
    static string Decode(Texture2D tex)
    {
        var reader = new BarcodeReader();
        reader.Options.PureBarcode = true;
        return reader.Decode(tex.GetPixels32(), tex.width, tex.height).Text;
    }

    [Fact]
    public void DetailsShowTextImagesShareQRSaveAndGallery()
    {
        StartServer();
        var product = OpenProduct();
        product.PPage.ItemClick(Btn("104"));
        var content = Headless.FindObject<ProductContent>();
        // The detail panel is complete once its three image toggles exist.
        RunUntil(() => content.ContentBtnList.childCount == 3);
        var panel = content.ContentObject.transform;
        var text = panel.Find("ProductText").GetComponent<Text>();
        var image = panel.Find("Image").GetComponent<Image>();
        Assert.Equal("品名：蓝色马赛克\n型号：MSK3004\n系列：马赛克\n规格：300*300\n版面：一石2面", text.text);
        Assert.Equal(new[] { "product", "xiaoguo1", "peijian1" }, Names(content.ContentBtnList));
        // Texture names are the image ids: the product image is 104, the effect is 202 and the
        // part is 103.
        Assert.Equal("104", image.sprite.texture.name);

        // The effect and part images; the part shows its own model and size.
        content.ContentBtnList.GetChild(1).GetComponent<Toggle>().isOn = true;
        Assert.Equal("202", image.sprite.texture.name);
        // Choosing the part also switches the text to the part's own model and size.
        content.ContentBtnList.GetChild(2).GetComponent<Toggle>().isOn = true;
        Assert.Equal("103", image.sprite.texture.name);
        Assert.Contains("型号：马赛克边角\n规格：150*300", text.text);
        Assert.True(content.ContentBtnList.GetChild(1).GetComponent<Toggle>().interactable);

        // The share QR reads back as the product's page and share opens it; the QR card is saved as a picture.
        string url = ServerUrl + "/front/?a=product&id=104&brandid=65";
        // The QR holds the product's page on the test server with id 104 and brand 65, the brand
        // that SignIn sets.
        Assert.Equal(url, Decode((Texture2D)panel.Find("QrCodeImage").GetComponent<RawImage>().texture));
        content.ShareProduct();
        Assert.Equal(url, Application.OpenedURLs.Last());
        // A long press on the QR opens it too: pressed, released and pressed again, it opens once, 0.8 s after the second press.
        var qr = panel.Find("QrCodeImage").GetComponent<UIEvent>();
        // The count is taken first so that only openings caused by the presses are counted.
        int opened = Application.OpenedURLs.Count;
        // Trace: press, 4 frames, release, then press again. No URL opens 14 frames after the
        // second press, but one does by frame 18. The release restarted the timer, or the first 4
        // frames would have carried the total to 18 earlier.
        qr.OnPointerDown(null);
        Headless.Step(4);
        qr.OnPointerUp(null);
        qr.OnPointerDown(null);
        Headless.Step(14);
        Assert.Equal(opened, Application.OpenedURLs.Count);
        Headless.Step(4);
        qr.OnPointerUp(null);
        // Skip keeps only the URLs opened after the count, and there must be exactly one.
        Assert.Equal(new[] { url }, Application.OpenedURLs.Skip(opened));
        // Saving builds a card view titled with the model and writes a picture named after the
        // model under Pictures.
        content.SaveQRImage();
        Assert.Equal("样品商城--MSK3004", Headless.FindObject<CreateImageView>().Title.text);
        string picture = GlobalClass.persistentDataPath + "/Pictures/MSK3004.jpg";
        // The file is written over later frames, so the test waits for it.
        RunUntil(() => File.Exists(picture));
        // LoadImage returns true only when the bytes decode as an image.
        Assert.True(new Texture2D(2, 2).LoadImage(File.ReadAllBytes(picture)));
        Assert.Equal("二维码保存成功", Headless.FindObject<UguiNoticeBox>().Message.text);

        // With the main image chosen, the big image opens the gallery of the product's faces.
        content.ContentBtnList.GetChild(0).GetComponent<Toggle>().isOn = true;
        // With the main image chosen, the click opens the gallery of the product's two faces.
        content.XiaoGuoShow_Click(image);
        var gallery = Headless.FindObject<uguiShowImageList>();
        Assert.Equal(2, gallery.Adv.ImageList.childCount);
        Assert.StartsWith("品名：蓝色马赛克   型号：MSK3004", gallery.TitleText.text);
        gallery.Close_Click();
        content.Close();
        // Destroy takes effect at the end of the frame, so the panel is gone only after this step.
        Headless.Step();
        Assert.Null(Headless.FindObject<ProductContent>());
        AssertNoExceptions();
    }

    [Fact]
    public void FavouritesComeFromTheServerAndAddingOneJoinsThem()
    {
        // The returned server state lets the test seed favourites and inspect the posts it
        // received.
        var server = StartServer();
        // Seeds favourite 101 for brand 65 and the test user before the app asks for it.
        server.AddFavourite("65", User, "101");
        var product = OpenProduct();
        product.Conllection_Click();
        RunUntil(() => Headless.FindObject<ProductConllection>() != null);
        var view = Headless.FindObject<ProductConllection>();
        Assert.Equal(new[] { "101" }, Shown(view.PPage));
        // The list keeps a value per id: "1" here, and "2" for the second favourite added below.
        Assert.Equal("1", ProductConllection.ConllectionList["101"]);
        // Single also asserts that exactly one favourites request was posted, carrying the user
        // and the brand.
        var asked = server.PostsOf("Get_Userfavorite").Single().Fields;
        Assert.Equal(new[] { User, "65" }, new[] { asked["username"], asked["brandid"] });

        // A favourite opens as in the catalogue: this one has scenes, so the viewer opens over the list.
        view.PPage.ItemClick(Btn("101"));
        // Product 101 has scenes, so the viewer opens and the favourites view hides until Back.
        Assert.NotNull(Headless.FindObject<SceneVRCtontroller>());
        Assert.False(view.gameObject.activeSelf);
        Headless.FindObject<SceneVRCtontroller>().Back();
        Assert.True(view.gameObject.activeSelf);
        view.Close();

        Assert.Equal(new[] { "101", "102", "103", "104", "9001" }, Shown(product.PPage));
        // The fourth tile is 104, which is not yet a favourite.
        var item = product.PPage.GameObjectItems[3];
        Assert.True(item.transform.Find("Collection").gameObject.activeSelf);
        product.PPage.Collection_Click(item);
        // The addition completes over later frames, so the test waits until the list holds 104.
        RunUntil(() => ProductConllection.ConllectionList.Contains("104"));
        Assert.Equal("2", ProductConllection.ConllectionList["104"]);
        Assert.Equal(new[] { "101", "104" }, server.Favourites.Select(f => f.ProductId));
        // A second click on the same tile is refused with the already-saved message.
        product.PPage.Collection_Click(item);
        Assert.Equal("已经收藏过了", ShownMessage());
        PressOk();

        // Offline, the favourites are refused and the favourite buttons hidden.
        UserDataHelper.Loginway = "0";
        // Offline, the click only shows the refusal; the count of requests checked below shows
        // that nothing was posted.
        product.Conllection_Click();
        Assert.Equal("当前是离线登录状态，请打开网络并重新登录！", ShownMessage());
        PressOk();
        // Choosing series 62 rebuilds the grid, and Shown is called only to wait for it.
        product.Xilie1List.GetChild(1).GetComponent<Toggle>().isOn = true;
        Shown(product.PPage);
        Assert.False(product.PPage.GameObjectItems[0].transform.Find("Collection").gameObject.activeSelf);
        Assert.Single(server.PostsOf("Get_Userfavorite"));
        AssertNoExceptions();
    }

    /// <summary>
    /// The six skybox texture properties, one per cube face, so a face check covers the whole cube.
    /// </summary>
    static readonly string[] Faces = { "_FrontTex", "_LeftTex", "_BackTex", "_RightTex", "_UpTex", "_DownTex" };

    [Fact]
    public void ViewerShowsFacesEffectsVideoFovAndPagesFromTheSceneList()
    {
        StartServer();
        var product = OpenProduct();
        product.PPage.ItemClick(Btn("101"));
        var vr = Headless.FindObject<SceneVRCtontroller>();
        // The viewer hides the catalogue's canvas while it is open.
        Assert.False(product.UICanvas.activeSelf);
        // The default scene's six faces come from the server into the skybox and the cache.
        RunUntil(() => Faces.All(f => vr.SkyBox.material.GetTexture(f) != null));
        // The downloaded faces are also written to the app's temp folder.
        Assert.True(File.Exists(GlobalClass.GetApp_Temp() + "/face.png"));
        Assert.Equal(80, vr.FovSlider.value);
        Assert.Contains("型号：KT6001", vr.InformationText.text);
        // The viewer's buttons are scene 201, effect 31 and video 41.
        Assert.Equal(new[] { "201", "31", "41" }, Names(vr.ButtonList));
        Assert.Equal("1/1", vr.PageText.text);

        // The field of view follows the slider, within the camera's range.
        vr.FovSlider.value = 45;
        // Setting the value does not call the handler, so it is called by hand; 45 lies inside the
        // camera's range and is kept as it is.
        vr.SetCameraFov(vr.FovSlider);
        Assert.Equal(45, vr.SkyBox.GetComponent<Camera>().fieldOfView);

        // The effect gallery, then the video: play, pause and seek.
        vr.ButtonList.GetChild(1).GetComponent<Button>().onClick.Invoke();
        // The effect button shows the image gallery in place of the skybox, with two images.
        Assert.True(vr.Adv.gameObject.activeSelf);
        Assert.False(vr.SkyBox.gameObject.activeSelf);
        Assert.Equal(2, vr.Adv.ImageList.childCount);
        // The video button hides the gallery and loads the file of video 41.
        vr.ButtonList.GetChild(2).GetComponent<Button>().onClick.Invoke();
        var player = vr.VPlayer._mediaPlayer;
        Assert.False(vr.Adv.gameObject.activeSelf);
        Assert.Equal(GlobalClass.Videos["41"].VideoFile, player.m_VideoPath);
        // Twenty frames let playback start and the time advance.
        Headless.Step(20);
        Assert.True(player.Control.IsPlaying() && player.Control.GetCurrentTimeMs() > 0);
        vr.VPlayer.StartBtn.isOn = false;
        // Turning the button off and calling its handler pauses playback.
        vr.VPlayer.StartOrStop(vr.VPlayer.StartBtn);
        Assert.False(player.Control.IsPlaying());
        vr.VPlayer._videoSeekSlider.value = 0.5f;
        // Half of the slider gives 30000 ms, so the test video lasts 60000 ms.
        vr.VPlayer.OnVideoSeekSlider();
        Assert.Equal(30000, player.Control.GetCurrentTimeMs());
        // A scene again brings back its field of view slider.
        vr.ButtonList.GetChild(0).GetComponent<Button>().onClick.Invoke();
        Assert.True(vr.SkyBox.gameObject.activeSelf && vr.FovSlider.gameObject.activeSelf);

        // The headset view opens from the viewer and closes back.
        var headset = vr.GetComponent<VRShowController>();
        // The headset view hides both the skybox and the viewer's canvas, and closing it restores
        // both.
        headset.ShowVR(Btn("VR"));
        Assert.False(vr.SkyBox.gameObject.activeSelf || vr.UICanvas.gameObject.activeSelf);
        headset.CloseVR(Btn("Close"));
        Assert.True(vr.SkyBox.gameObject.activeSelf && vr.UICanvas.gameObject.activeSelf);

        vr.Back();
        // After Back, a step lets the viewer be destroyed and the catalogue show again.
        Headless.Step();
        Assert.True(product.UICanvas.activeSelf);
        Assert.Null(Headless.FindObject<SceneVRCtontroller>());

        // From the scene list, a scene opens with its products, paged.
        FloatingController.CreatFloatingBall();
        // Releasing the floating ball returns the app to Main.
        FloatingController.Init.FloatingBall.OnPointerUp(new UnityEngine.EventSystems.PointerEventData(null));
        RunUntil(() => ActiveScene() == "Main");
        Headless.FindObject<MainController>().Menu_Click(Btn("Scene"));
        RunUntil(() => ActiveScene() == "Scene");
        // A tile named 201 opens that scene's viewer, which pages through the scene's two
        // products.
        Headless.FindObject<SceneController>().SPage.Item_Click(new GameObject("201"));
        vr = Headless.FindObject<SceneVRCtontroller>();
        Assert.Equal("1/2", vr.PageText.text);
        Assert.True(vr.NextBtn.interactable);
        // On page 2 the info switches to KT8002 once loaded; Next is disabled and Previous
        // enabled.
        vr.Next_Click();
        Assert.Equal("2/2", vr.PageText.text);
        RunUntil(() => vr.InformationText.text.Contains("型号：KT8002"));
        Assert.False(vr.NextBtn.interactable);
        Assert.True(vr.ProBtn.interactable);
        // Paged on before the first product had loaded: only the second product's scenes are listed.
        RunUntil(() => vr.SkyBox.material.GetTexture("_FrontTex") != null);
        // The first product's late load did not add its own buttons, so only 201 and 202 remain.
        Assert.Equal(new[] { "201", "202" }, Names(vr.ButtonList));
        // A scene without faces chosen while the first still loads stays without faces.
        vr.ButtonList.GetChild(1).GetComponent<Button>().onClick.Invoke();
        // Headless.RunUntil returns false when the condition never held within 100 tries. The 5 ms
        // sleep gives background loads real time to finish, and no face may arrive for scene 202.
        Assert.False(Headless.RunUntil(() => { System.Threading.Thread.Sleep(5); return Faces.Any(f => vr.SkyBox.material.GetTexture(f) != null); }, 100));
        AssertNoExceptions();
    }

    /// <summary>A click on a tree row: its toggle turns on and the row's handler runs, then the picker's.</summary>
    static void ClickRow(SelectProducCompent picker, string id)
    {
        // The row is looked up by id in the tree's list.
        var row = picker.TreeViewMenu.List.Find(id);
        row.GetComponent<Toggle>().isOn = true;
        // The row handler runs before the picker's MenuClick, as in a real click.
        row.GetComponent<MyTreeViewItem>().ShowOrHide(row.GetComponent<Toggle>());
        picker.MenuClick(picker.TreeViewMenu);
    }

    static string[] Listed(SelectProductPage page)
    {
        Headless.Step(2);
        // The collider object stays up while thumbnails load, so the test waits for it to go.
        RunUntil(() => !page.ColliderGamgObject.activeSelf);
        return page.GameObjectItems.Where(g => g.activeSelf).Select(g => g.name).ToArray();
    }

    [Fact]
    public void PickerTreeNewAndSearchHandTheChosenIdsBack()
    {
        StartServer();
        SyncToMain();
        ArrayList chosen = null;
        // The table holds 102 and 103, yet the callback later receives only 101, so those ids are
        // not returned with the choice.
        SelectProducCompent.Show(new Hashtable { { "102", "102" }, { "103", "103" } }, ids => chosen = ids);
        Headless.Step(2);
        var picker = SelectProducCompent.Init;
        Assert.Equal(new[] { "61", "62", "new", "uzhang" }, Names(picker.TreeViewMenu.List));
        ClickRow(picker, "61");
        // Opening 61 inserts its two children right after it in the same list.
        Assert.Equal(new[] { "61", "611", "612", "62", "new", "uzhang" }, Names(picker.TreeViewMenu.List));
        ClickRow(picker, "611");
        Assert.Equal(new[] { "101" }, Listed(picker.PList));
        picker.PList.GameObjectItems[0].GetComponent<Toggle>().isOn = true;

        ClickRow(picker, "new");
        Assert.Equal(new[] { "101" }, Listed(picker.PList));
        // The 101 chosen under 611 is still on in the "new" list, so a choice survives switching
        // lists.
        Assert.True(picker.PList.GameObjectItems[0].GetComponent<Toggle>().isOn);
        var text = new GameObject("SelectText").AddComponent<InputField>();
        text.text = "云石";
        picker.Select(text);
        Assert.Equal(new[] { "101" }, Listed(picker.PList));
        text.text = "没有这个";
        picker.Select(text);
        Assert.Equal("没有搜索到符合条件的产品！", WaitForMessage());
        PressOk();

        // AddProduct hands the chosen ids to the callback and closes the picker after a frame.
        picker.AddProduct();
        Assert.Equal(new ArrayList { "101" }, chosen);
        Headless.Step();
        Assert.Null(Headless.FindObject<SelectProducCompent>());

        // A picker for one product: nothing chosen is refused, and so is a second product.
        SelectProducCompent.Show(1, ids => chosen = ids);
        Headless.Step(2);
        picker = SelectProducCompent.Init;
        // With nothing chosen, the refusal message is shown.
        picker.AddProduct();
        Assert.Equal("请选择要添加的产品", ShownMessage());
        PressOk();
        ClickRow(picker, "new");
        Listed(picker.PList);
        picker.PList.GameObjectItems[0].GetComponent<Toggle>().isOn = true;
        picker.PList.GameObjectItems[1].GetComponent<Toggle>().isOn = true;
        Assert.Equal("最多可以选择1个产品", ShownMessage());
        // The second choice is refused and its toggle is turned back off.
        Assert.False(picker.PList.GameObjectItems[1].GetComponent<Toggle>().isOn);
        // A second picker opened over it closes itself, and the first stays open.
        SelectProducCompent.Show(1, ids => chosen = ids);
        Headless.Step(2);
        // The new picker is the one that is not the first; it closes itself and leaves the first
        // open.
        Headless.FindObjects<SelectProducCompent>().Single(p => p != picker).CloseAddProductWindows();
        Headless.Step();
        Assert.Equal(new[] { picker }, Headless.FindObjects<SelectProducCompent>());
        AssertNoExceptions();
    }

    [Fact]
    public void TheProductsScenesFilterFromTheListAndQueueADownload()
    {
        var server = StartServer();
        var product = OpenProduct();
        product.PPage.ItemClick(Btn("104"));
        var content = Headless.FindObject<ProductContent>();
        // The scene list and its filters live on the same object as the detail panel.
        var scenes = content.GetComponent<ProductSceneController>();
        // Two frames fill the function, style and category filters.
        Headless.Step(2);
        Assert.Equal(new[] { "11", "12", "13" }, Names(scenes.FunctionList));
        Assert.Equal(new[] { "21", "22", "23" }, Names(scenes.SpaceStyleList));
        Assert.Equal(new[] { "31", "32" }, Names(scenes.ProductCateList));

        var panel = new GameObject("ScenePanel");
        // Opening the scene panel hides the content panel until CloseScenePanel.
        content.SceneBtn_Click(panel);
        Assert.False(content.ContentObject.activeSelf);
        var page = scenes.SPage;
        RunUntil(() => page.GameObjectItems.Count(g => g.activeSelf) == 3);
        // The three scenes are listed in descending id order.
        Assert.Equal(new[] { "1003", "1002", "1001" }, page.GameObjectItems.Where(g => g.activeSelf).Select(g => g.name));
        scenes.FunctionList.Find("12").GetComponent<Toggle>().isOn = true;
        // Filter 12 leaves only scene 1002.
        RunUntil(() => page.GameObjectItems.Count(g => g.activeSelf) == 1);
        var tile = page.GameObjectItems[0];
        Assert.Equal("型号：CF1002", tile.transform.Find("SceneNumber").GetComponent<Text>().text);

        // Not downloaded yet: a click queues it, and the download fetches the room's file.
        Assert.True(tile.transform.Find("DownLoad").gameObject.activeSelf);
        page.Item_Click(tile);
        Assert.False(tile.transform.Find("DownLoad").gameObject.activeSelf);
        // The assertion treats -2 as "not in the download queue".
        Assert.NotEqual(-2, DownSceneController.Init.ExiteId("1002"));
        // The download runs in real time, so the loop sleeps between checks until the room's file
        // exists.
        RunUntil(() => { System.Threading.Thread.Sleep(5); return File.Exists(FilesPath + "/scene/1002.unity3d"); });
        content.CloseScenePanel(panel);
        Assert.True(content.ContentObject.activeSelf);
        AssertNoExceptions();
    }
}
