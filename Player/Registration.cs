// The host's part: registers with the engine stand-in the scenes and the Resources prefabs that the app loads by name, with their root scripts.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Registration
{
    static Sprite Icon(string name)
    {
        var icon = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        icon.name = name;
        return icon;
    }

    public static void RegisterAll()
    {
        Headless.RegisterScene("Load", typeof(LoadController));
        Headless.RegisterScene("Login", () =>
        {
            // The registration form's country starts at the one the country picker lists first.
            var login = new GameObject("LoginController", typeof(LoginController)).GetComponent<LoginController>();
            login.RegistWindows.transform.Find("CoutryCode/Text").GetComponent<Text>().text = "中国 +86";
            new GameObject("AppUpdate", typeof(AppUpdate));
            // The login window's help button: its name is the help page it opens.
            new GameObject("LoginHelp", typeof(Button)).transform.SetParent(login.LoginWindows.transform, false);
        });
        // The download queue lives in Main, the hub every module is opened from; it outlives scene loads.
        Headless.RegisterScene("Main", typeof(MainController), typeof(MainMenuController), typeof(LoadLogo), typeof(DownSceneController));
        Headless.RegisterScene("PeiZhuan", typeof(PeiZhuanController));
        Headless.RegisterScene("Product", typeof(Product));
        Headless.RegisterScene("Scene", () =>
        {
            // The list's type icons, by the scene's type: 0 a picture, 1 a panorama.
            var page = new GameObject("SceneController", typeof(SceneController)).GetComponent<SceneController>().SPage;
            page.IcoList = new[] { Icon("TypePicture"), Icon("TypePanorama") };
        });
        Headless.RegisterScene("Paving", typeof(PavingAtController));
        Headless.RegisterScene("Manage", () =>
        {
            // The menu: a first-level entry opens its page, or slides in its group (the second level) of entries that open theirs.
            var menu = new GameObject("ManageMenu", typeof(ManageMenu)).GetComponent<ManageMenu>();
            Headless.LaidOut(menu.Xilie1Object, menu.Xilie2Object);
            new GameObject("Parent", typeof(Text)).transform.SetParent(menu.Xilie2Object, false);
            menu.Xilie2Object.gameObject.SetActive(false);
            foreach (var entry in new[] { "Plan", "JSQManage", "DIYMode", "FeedBack", "DemandManage", "UserManage", "OrderManage" })
                MenuEntry(menu.Xilie1Object, entry, menu.MenuChange);
            foreach (var group in new[] { new[] { "UserManage", "UserInformation" },
                new[] { "OrderManage", "allOrder", "0Order", "1Order", "2Order", "3Order", "4Order", "5Order", "6Order", "7Order", "8Order" } })
            {
                var box = new GameObject(group[0]);
                box.transform.SetParent(menu.Xilie2Object, false);
                box.SetActive(false);
                foreach (var entry in group.Skip(1)) MenuEntry(box.transform.Find("List"), entry, menu.ChildMenuChange);
            }
        });

        Headless.RegisterPrefab("MessageBoxCanvas", typeof(UguiMessageBox));
        Headless.RegisterPrefab("WaitingBoxCanvas", typeof(UguiWaitingBox));
        Headless.RegisterPrefab("NoticeBoxCanvas", typeof(UguiNoticeBox));
        Headless.RegisterPrefab("ShowProductCanvas", typeof(uguiShowProduct));
        Headless.RegisterPrefab("UniWebViewObject", typeof(UniWebView));
        Headless.RegisterPrefab("FloatingBallCanvas", typeof(FloatingController));
        Headless.RegisterPrefab("CoutryCodeCanvas", typeof(CoutryCodeController));
        Headless.RegisterPrefab("ImageCodeCanvas", typeof(ImageCodeView));
        Headless.RegisterPrefab("QRBindingHardwareCanvas", typeof(QRBindingHardwareView));
        Headless.RegisterPrefab("Peizhuan/TypeBase", typeof(Toggle), typeof(ToggleValueChange));
        Headless.RegisterPrefab("Peizhuan/DIYTypeBase", typeof(Toggle), typeof(ToggleValueChange));
        // The download list's rows are the queue's, added by the code.
        Headless.RegisterPrefab("DownListCanvas", p => Headless.LaidOut(p.transform.Find("UI/Window/ScrollView/Viewport/Content")));
        Headless.RegisterPrefab("DownBase");
        Headless.RegisterPrefab("QJCanvas", typeof(SceneQJ));
        // The Manage scene's pages (ManageMenu loads Manage/<menu entry>) and the rows they load.
        Headless.RegisterPrefab("Manage/Plan", p => p.transform.Find("PlanPanel/Mask").gameObject.AddComponent<PlanPage>());
        Headless.RegisterPrefab("Manage/JSQPanel", typeof(JSQController));
        Headless.RegisterPrefab("Manage/OrderManage", typeof(ManageOrderAdmin));
        Headless.RegisterPrefab("Manage/OrderBase");
        Headless.RegisterPrefab("Manage/DIYMode", typeof(ModeManagement));
        Headless.RegisterPrefab("Manage/FeedBack", typeof(FeedBack));
        // The demands page: the list on a panel beside the detail window, the products' list inside the window.
        Headless.RegisterPrefab("Manage/DemandManage", p =>
        {
            var manage = p.GetComponent<DemandManage>();
            manage.DList = p.transform.Find("ListPanel/List").gameObject.AddComponent<DemandList>();
            manage.DList.DemandWindows = p.transform.Find("DemandWindows");
            manage.PList = (RectTransform)manage.DList.DemandWindows.Find("DemandPanel/Panel/DemandInformation/Mask/List");
        }, typeof(DemandManage));
        Headless.RegisterPrefab("Manage/DemandProductBase");

        // The room: the scene that a scene bundle holds, its prefabs, and the templates its bundles hold.
        Headless.RegisterBundleScene(() =>
        {
            // The room's model sits beside its surfaces (a plain floor, two walls and a feature wall: the bundle's geometry is engine data) under the room's root.
            var room = new GameObject("Room").transform;
            Surface(room, "Floor", "floor", new Vector3(0, 0, 0), new Vector3(90, 0, 0));
            Surface(room, "WallA", "wall", new Vector3(0, 1.4f, 2), Vector3.zero);
            Surface(room, "WallB", "wall", new Vector3(-2, 1.4f, 0), new Vector3(0, -90, 0));
            Surface(room, "FeatureWall", "beijingqiang", new Vector3(2, 1.4f, 0), new Vector3(0, 90, 0));
            var model = new GameObject("Model");
            model.transform.SetParent(room, false);
            model.AddComponent<ModeStaticClass.ModeClass>();
            foreach (var type in new[] { typeof(PublicModeClass), typeof(UIController), typeof(TextureController), typeof(PlanController),
                typeof(LoadProduct), typeof(ZFController), typeof(CutController), typeof(ConventionController), typeof(IrregularController),
                typeof(CombinationClass), typeof(PinhuaController), typeof(BodaxianController), typeof(RejectController),
                typeof(OrderController), typeof(DIYSceneController) })
            {
                var script = new GameObject(type.Name, type).GetComponent(type);
                // The product list is the content of its scroll view's viewport.
                if (script is LoadProduct load)
                {
                    load.ProductList.SetParent(load.transform.Find("ProductScrollView/Viewport"), false);
                    // The face list likewise, in the face panel's scroll view.
                    load.NFaceList.SetParent(load.NFace.transform.Find("ScrollView/Viewport"), false);
                }
                // No product is chosen when the room opens.
                if (script is TextureController texture)
                    texture.SelectTexture = null;
                // The order window is hidden until a plan is saved.
                if (script is OrderController order)
                    order.OrderWindow.SetActive(false);
                if (script is UIController ui)
                {
                    // The creative tile's size sliders (mm).
                    foreach (var slider in new[] { "WidthSlider", "HeightSlider" })
                    {
                        ui.SetCreatWindows.transform.Find("ProductSet/" + slider).GetComponent<Slider>().minValue = 1;
                        ui.SetCreatWindows.transform.Find("ProductSet/" + slider).GetComponent<Slider>().maxValue = 3000;
                    }
                    // The calculator (as the Manage page's JSQPanel), hidden until ShowJSQ.
                    ui.JsqUI.AddComponent<JSQController>().gameObject.SetActive(false);
                }
                // The grout colours the grout panel offers.
                if (script is ZFController zf)
                    zf.ZFColor = new[] { Color.white, new Color(0.75f, 0.75f, 0.75f), new Color(0.5f, 0.5f, 0.5f),
                        new Color(0.25f, 0.25f, 0.25f), Color.black, new Color(0.93f, 0.87f, 0.76f), new Color(0.55f, 0.4f, 0.28f) };
            }
        });
        foreach (var list in new[] { "Convention/ConventionUIBase", "Irregular/IrregularUIBase", "Huapian/CombinationUIBase", "ZjBdx/CombinationUIBase", "Pinhua/PinhuaUIBase", "Prefabs/DIYProductXiLieBase" })
            Headless.RegisterPrefab(list, typeof(Toggle), typeof(ToggleValueChange));
        // A product's face mark shows only on a product with several faces.
        Headless.RegisterPrefab("Prefabs/DIYProductBase", p => p.transform.Find("MainPanel/NFaceIco").gameObject.SetActive(false), typeof(ImageItem), typeof(Toggle), typeof(ToggleValueChange), typeof(ProductDrag));
        Headless.RegisterPrefab("Prefabs/ZDYHPProduct", typeof(Toggle), typeof(ToggleValueChange), typeof(ProductDrag));
        Headless.RegisterPrefab("Prefabs/ZJBDXProduct", typeof(Toggle), typeof(ToggleValueChange), typeof(ProductDrag));
        Headless.RegisterPrefab("Prefabs/ZFBase", typeof(ZFType));
        Headless.RegisterPrefab("Prefabs/ProductModeBase", typeof(DragMode));
        Headless.RegisterPrefab("Item");
        Headless.RegisterPrefab("DIYModeCanvas", typeof(DIYModeView), typeof(ModeManagement));
        Headless.RegisterPrefab("CreateImageViewCanvas", typeof(CreateImageView));
        Headless.RegisterPrefab("QRViewerCanvas", typeof(QRViewer));
        // The default regular template: one tile a repeat, its grout drawn by the tile shader.
        Headless.RegisterPrefab("cg01", p => { var cg = p.GetComponent<CGMode>(); cg.DynamicZF = true; cg.WidthScale = cg.HeightScale = 1; }, typeof(CGMode));
        // A second regular template: two tiles a repeat, side by side.
        Headless.RegisterPrefab("cg02", p => { var cg = p.GetComponent<CGMode>(); cg.DynamicZF = true; cg.WidthScale = 2; cg.HeightScale = 1; }, typeof(CGMode));
        // The medallions' parts start with the bundle's default textures; ph02 is the two-border kind.
        Headless.RegisterPrefab("ph01", p =>
        {
            var ph = p.GetComponent<PinhuaChildPosition>();
            ph.Zhuanjiao.name = ph.Bodaxian.name = ph.Huapian.name = "Default";
        }, typeof(PinhuaChildPosition), typeof(PinhuaTypeObject), typeof(BoxCollider));
        Headless.RegisterPrefab("ph02", p =>
        {
            p.GetComponent<PinhuaTypeObject>().Type = PinhuaType.twoBodaxian;
            var ph = p.GetComponent<Pinhua2ChildPosition>();
            ph.Zhuanjiao.name = ph.Bodaxian.name = ph.Bodaxian2.name = ph.Huapian.name = "Default";
        }, typeof(Pinhua2ChildPosition), typeof(PinhuaTypeObject), typeof(BoxCollider));
        // The single piece's kind and its picture slot.
        // The irregular template's size (mm) and its two product slots (the bundle's engine data).
        Headless.RegisterPrefab("yx01", p =>
        {
            p.GetComponent<IrregularMode>().width = 1200;
            p.GetComponent<IrregularMode>().height = 600;
            p.transform.Find("Zhuan").GetComponent<MeshRenderer>().materials = Slots(2);
        }, typeof(IrregularMode));
        // The combination templates' product slots.
        Headless.RegisterPrefab("hp01", p => p.GetComponent<MeshRenderer>().materials = Slots(2), typeof(CombinationMode));
        Headless.RegisterPrefab("zj01", p => p.GetComponent<MeshRenderer>().materials = Slots(2), typeof(CombinationMode));
        Headless.RegisterPrefab("dt01", p =>
        {
            p.GetComponent<PinhuaTypeObject>().Type = PinhuaType.monomer;
            p.GetComponent<MeshRenderer>().materials = Slots(1);
        }, typeof(PinhuaMonomer), typeof(PinhuaTypeObject), typeof(BoxCollider));

        // The Product scene's screens.
        Headless.RegisterPrefab("SceneApplication/TypeBase", typeof(Toggle));
        Headless.RegisterPrefab("NavigationBase", typeof(NavigationBase), typeof(Button), typeof(ButtonClick));
        Headless.RegisterPrefab("ChildMenuBase", typeof(Button), typeof(ButtonClick));
        Headless.RegisterPrefab("ProductContentCanvas", typeof(ProductContent), typeof(ProductSceneController));
        Headless.RegisterPrefab("Peizhuan/ProductTypeBase", typeof(Toggle), typeof(ToggleValueChange), typeof(ColorAnim));
        Headless.RegisterPrefab("Prefabs/ProductContentBtn", typeof(Toggle), typeof(ToggleValueChange));
        Headless.RegisterPrefab("ProductConllectionCanvas", typeof(ProductConllection));
        Headless.RegisterPrefab("ShowImageListCanvas", typeof(uguiShowImageList));
        Headless.RegisterPrefab("PrintProductCanvas", typeof(PrintProductController));
        Headless.RegisterPrefab("PrintListCanvas", typeof(PrintListController));
        // The viewer: the slider spans the skybox camera's field of view; the headset view hides that camera and the viewer's UI.
        Headless.RegisterPrefab("SceneVR", p =>
        {
            var vr = p.GetComponent<SceneVRCtontroller>();
            var rotation = vr.SkyBox.GetComponent<CameraRotation>();
            vr.FovSlider.minValue = rotation.MinFieldofview;
            vr.FovSlider.maxValue = rotation.MaxFieldofview;
            vr.UICanvas = p.transform.Find("UICanvas").gameObject.AddComponent<UICanvesScaler>();
            p.GetComponent<VRShowController>().MainCamera = vr.SkyBox.gameObject;
            p.GetComponent<VRShowController>().UI = vr.UICanvas.gameObject;
        }, typeof(SceneVRCtontroller), typeof(VRShowController));
        Headless.RegisterPrefab("VRButton", typeof(Button));
        Headless.RegisterPrefab("XGTButton", typeof(Button));
        Headless.RegisterPrefab("VideoButton", typeof(Button));
        Headless.RegisterPrefab("VRCanvas");
        Headless.RegisterPrefab("VRCamera", typeof(Camera));
        Headless.RegisterPrefab("SelectProductCanvas", typeof(SelectProducCompent));
    }

    /// <summary>A menu entry: a toggle in the list's group that calls the menu's change with itself, as the scene's toggles do.</summary>
    static void MenuEntry(Transform list, string name, System.Action<Toggle> change)
    {
        var toggle = new GameObject(name).AddComponent<Toggle>();
        toggle.transform.SetParent(list, false);
        // A level's entries share one group that lets them be switched off (BackXilie1, MenuChange): choosing one switches the last off.
        toggle.group = list.GetComponent<ToggleGroup>();
        toggle.group.allowSwitchOff = true;
        toggle.onValueChanged.AddListener(on => change(toggle));
    }

    /// <summary>A template's product slots: materials of the shader that takes a product's texture.</summary>
    static Material[] Slots(int count)
    {
        var slots = new Material[count];
        for (int i = 0; i < count; i++) slots[i] = new Material(Shader.Find("Unlit/Texture"));
        return slots;
    }

    /// <summary>A 4 m wide surface of the room, of the layer that takes tiles, with the tile shader and its own texture.</summary>
    static void Surface(Transform room, string name, string tag, Vector3 position, Vector3 rotation)
    {
        var surface = new GameObject(name) { tag = tag, layer = LayerMask.NameToLayer("House") };
        surface.transform.SetParent(room, false);
        surface.transform.localPosition = position;
        surface.transform.localEulerAngles = rotation;
        surface.AddComponent<MeshFilter>().sharedMesh = new Mesh
        {
            vertices = new[] { new Vector3(-2, -1.4f, 0), new Vector3(2, -1.4f, 0), new Vector3(2, 1.4f, 0), new Vector3(-2, 1.4f, 0) },
            uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) },
            triangles = new[] { 0, 2, 1, 0, 3, 2 }
        };
        // The room's own (default) texture, as the bundle gives it.
        surface.AddComponent<MeshRenderer>().material = new Material(Shader.Find("MyShader/Zhuan")) { mainTexture = new Texture2D(4, 4) { name = "Default" } };
        surface.AddComponent<BoxCollider>();
    }
}
