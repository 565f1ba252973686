// The host's part: registers with the engine stand-in the scenes and the Resources prefabs that the app loads by name, with their root scripts.
using UnityEngine;

public static class Registration
{
    public static void RegisterAll()
    {
        Headless.RegisterScene("Load", typeof(LoadController));
        Headless.RegisterScene("Login", typeof(LoginController), typeof(AppUpdate));
        Headless.RegisterScene("Main", typeof(MainController), typeof(MainMenuController), typeof(LoadLogo));
        // The modules: registered without scripts while their root scripts are left out of the build.
        Headless.RegisterScene("PeiZhuan");
        Headless.RegisterScene("Product");
        Headless.RegisterScene("Scene");
        Headless.RegisterScene("Paving");
        Headless.RegisterScene("Manage", typeof(ManageMenu));

        Headless.RegisterPrefab("MessageBoxCanvas", typeof(UguiMessageBox));
        Headless.RegisterPrefab("WaitingBoxCanvas", typeof(UguiWaitingBox));
        Headless.RegisterPrefab("NoticeBoxCanvas", typeof(UguiNoticeBox));
        Headless.RegisterPrefab("ShowProductCanvas", typeof(uguiShowProduct));
        Headless.RegisterPrefab("UniWebViewObject", typeof(UniWebView));
        Headless.RegisterPrefab("FloatingBallCanvas", typeof(FloatingController));
        Headless.RegisterPrefab("CoutryCodeCanvas", typeof(CoutryCodeController));
        Headless.RegisterPrefab("ImageCodeCanvas", typeof(ImageCodeView));
        Headless.RegisterPrefab("QRBindingHardwareCanvas", typeof(QRBindingHardwareView));
        // The Manage scene's pages (ManageMenu loads Manage/<menu entry>) and the rows they load.
        Headless.RegisterPrefab("Manage/Plan");
        Headless.RegisterPrefab("Manage/JSQPanel", typeof(JSQController));
        Headless.RegisterPrefab("Manage/OrderManage", typeof(ManageOrderAdmin));
        Headless.RegisterPrefab("Manage/OrderBase");
        Headless.RegisterPrefab("Manage/DIYMode", typeof(ModeManagement));
        Headless.RegisterPrefab("Manage/FeedBack", typeof(FeedBack));
        Headless.RegisterPrefab("Manage/DemandManage", typeof(DemandManage));
        Headless.RegisterPrefab("Manage/DemandProductBase");
    }
}
