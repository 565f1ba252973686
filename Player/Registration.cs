// The host's part: registers with the engine stand-in the scenes and the Resources prefabs that the app loads by name, with their root scripts.
using UnityEngine;

public static class Registration
{
    public static void RegisterAll()
    {
        Headless.RegisterScene("Load", typeof(LoadController));
        Headless.RegisterScene("Login", typeof(LoginController), typeof(AppUpdate));
        // The download queue lives in Main, the hub every module is opened from; it outlives scene loads.
        Headless.RegisterScene("Main", typeof(MainController), typeof(MainMenuController), typeof(LoadLogo), typeof(DownSceneController));
        Headless.RegisterScene("PeiZhuan", typeof(PeiZhuanController));
        // A room scene from a scene bundle: its UI holds the DIY scene list (the room editor's root scripts join this list).
        Headless.RegisterBundleScene(typeof(DIYSceneController));
        // The modules: registered without scripts while their root scripts are left out of the build.
        Headless.RegisterScene("Product");
        Headless.RegisterScene("Scene");
        Headless.RegisterScene("Paving");
        Headless.RegisterScene("Manage");

        Headless.RegisterPrefab("MessageBoxCanvas", typeof(UguiMessageBox));
        Headless.RegisterPrefab("WaitingBoxCanvas", typeof(UguiWaitingBox));
        Headless.RegisterPrefab("NoticeBoxCanvas", typeof(UguiNoticeBox));
        Headless.RegisterPrefab("ShowProductCanvas", typeof(uguiShowProduct));
        Headless.RegisterPrefab("UniWebViewObject", typeof(UniWebView));
        Headless.RegisterPrefab("FloatingBallCanvas", typeof(FloatingController));
        Headless.RegisterPrefab("CoutryCodeCanvas", typeof(CoutryCodeController));
        Headless.RegisterPrefab("ImageCodeCanvas", typeof(ImageCodeView));
        Headless.RegisterPrefab("QRBindingHardwareCanvas", typeof(QRBindingHardwareView));
        Headless.RegisterPrefab("Peizhuan/TypeBase", typeof(UnityEngine.UI.Toggle), typeof(ToggleValueChange));
        Headless.RegisterPrefab("Peizhuan/DIYTypeBase", typeof(UnityEngine.UI.Toggle), typeof(ToggleValueChange));
        Headless.RegisterPrefab("DownListCanvas");
        Headless.RegisterPrefab("DownBase");
    }
}
