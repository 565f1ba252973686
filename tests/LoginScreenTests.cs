/*
 * Drives the login scene's secondary screens against the brand server: registration, password
 * change, server change, the app update check, device binding by QR code and help. Each case
 * starts the server and then the app from the Load scene. It calls the controllers' click handlers
 * directly and reads the message boxes they raise. Expect runs an action, waits for a box with the
 * given text and closes it, so the next step starts with no box open. Effects on the server side
 * are checked through the posts its state recorded, looked up by the API action's name.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginScreenTests : AppTest
{
    /// <summary>
    /// A wrong path makes Find return null, and the test then fails with a null reference rather
    /// than an assertion.
    /// </summary>
    static InputField Field(GameObject window, string path) { return window.transform.Find(path).GetComponent<InputField>(); }

    /// <summary>
    /// Only for steps that end in a box: WaitForMessage fails when none shows within its frame
    /// limit, and PressOk leaves no box behind for the next step.
    /// </summary>
    static void Expect(string message, System.Action action)
    {
        action();
        Assert.Equal(message, WaitForMessage());
        PressOk();
    }

    [Fact]
    public void RegisterChecksTheFormAndPostsItToBeRefused()
    {
        var server = StartServer();
        var login = StartApp();
        login.Regist_Click();
        // The agreement text arrives from the server over several frames, so the label is compared
        // only once it is no longer empty.
        RunUntil(() => login.UserAgreementWindows.transform.Find("Panel/Content/Viewport/Text").GetComponent<Text>().text.Length > 0);
        // The label must hold the server's agreement file with its surrounding whitespace trimmed.
        Assert.Equal(File.ReadAllText(Path.Combine(server.DataDir, "xieyi.txt")).Trim(), login.UserAgreementWindows.transform.Find("Panel/Content/Viewport/Text").GetComponent<Text>().text);
        login.ShowRegistWindows();
        RunUntil(() => login.RegistWindows.activeSelf);
        Assert.False(login.UserAgreementWindows.activeSelf);

        var codeButton = login.RegistWindows.transform.Find("Verification/GetCodeBtn").GetComponent<Button>();
        // With the phone field empty, the handler stops at the phone check and nothing is posted.
        Expect("请填写手机号码", () => login.GetVerificationCode_Click(codeButton));
        Field(login.RegistWindows, "PhoneNumInputField").text = "13800000000";
        login.GetVerificationCode_Click(codeButton);
        // Asking for an SMS code first opens an image-code view, whose picture loads from the
        // server over frames.
        var view = Headless.FindObject<ImageCodeView>();
        RunUntil(() => view.CodeImage.texture != null);
        Expect("请输入图形验证码", view.Confirm_Click);
        // The server state keeps the image code it issued, so the right answer can be typed.
        view.CodeInputField.text = server.ImageCode;
        view.Confirm_Click();
        // The button being disabled shows that the SMS request was sent and the countdown has
        // begun.
        RunUntil(() => !codeButton.interactable);
        // The country code is still the default +86 here, because the picker is used only later.
        var sms = server.PostsOf("smscode")[0].Fields;
        Assert.Equal(new[] { "+86", "13800000000" }, new[] { sms["coutrycode"], sms["phone"] });
        Assert.Equal("60秒", codeButton.transform.Find("Text").GetComponent<Text>().text);

        // The checks run in this order: name, matching passwords, code. Each fix moves the refusal
        // one step on, so a1 against a2 fails the match first.
        Expect("请输入用户名", login.RegistSumbit_Click);
        Field(login.RegistWindows, "UserNameInputField").text = "wang";
        Field(login.RegistWindows, "PassWordInputField").text = "a1";
        Field(login.RegistWindows, "SecondPassWordInputField").text = "a2";
        Expect("两次密码输入不一致", login.RegistSumbit_Click);
        Field(login.RegistWindows, "SecondPassWordInputField").text = "a1";
        Expect("请输入验证码", login.RegistSumbit_Click);
        Field(login.RegistWindows, "VerificationCodeInputField").text = "123456";
        // The picker changes the country.
        login.SelectCoutryCode();
        // The fourth entry in the picker's list; clicking it sets +886, as the register post
        // shows.
        Headless.FindObject<CoutryCodeController>().CoutryList.GetChild(3).GetComponent<Button>().onClick.Invoke();
        login.RegistSumbit_Click();
        // The form passes every local check and is posted, and the box shows the server's refusal
        // text.
        Assert.Equal("当前不允许注册用户，请联系软件管理员", WaitForMessage());
        var post = server.PostsOf("m_reg").Single();
        Assert.Equal("+886", post.Fields["coutrycode"]);
        // The register post names the verification that the SMS request created, the only one the
        // server holds.
        Assert.Equal(server.Verifications.Keys.Single(), post.Fields["VerificationId"]);

        PressOk();
        // The countdown goes on after the box closes; within 1400 frames the button is enabled
        // again and its label is restored.
        RunUntil(() => codeButton.interactable, 1400);
        Assert.Equal("获取验证码", codeButton.transform.Find("Text").GetComponent<Text>().text);
        AssertNoExceptions();
    }

    [Fact]
    public void RegisterWithoutACodeRequestedIsStopped()
    {
        StartServer();
        var login = StartApp();
        // The fields are filled without opening the window and without any SMS request, so the
        // missing request is the only fault.
        foreach (var f in new[] { "UserNameInputField", "PassWordInputField", "SecondPassWordInputField", "PhoneNumInputField", "VerificationCodeInputField" })
            Field(login.RegistWindows, f).text = "1";
        Expect("请先获取验证码", login.RegistSumbit_Click);
    }

    [Fact]
    public void ChangePasswordChecksAndIsRefused()
    {
        var server = StartServer();
        var login = StartApp();
        login.ChangePassword_Click();
        var w = login.ChangePasswordWindows;
        var byPassword = w.transform.Find("Type/ByPassWord").GetComponent<Toggle>();
        // ChangeType is called with the toggle directly and shows the password form alone.
        login.ChangeType(byPassword);
        Assert.True(w.transform.Find("Content/ByPassWord").gameObject.activeSelf);
        Assert.False(w.transform.Find("Content/ByPhone").gameObject.activeSelf);

        Expect("请填写用户名", login.ChangePasswordSumbit_Click);
        Field(w, "Content/ByPassWord/UserName").text = "zhang";
        Field(w, "Content/ByPassWord/OldPassWord").text = "old";
        Field(w, "Content/ByPassWord/NewPassWord").text = "n1";
        Field(w, "Content/ByPassWord/SNewPassWord").text = "n2";
        Expect("新密码两次输入不一致", login.ChangePasswordSumbit_Click);
        Field(w, "Content/ByPassWord/SNewPassWord").text = "n1";
        // The two earlier refusals were local; only this third submit reaches the server, and the
        // single modify post confirms it.
        Expect("用户名不存在", login.ChangePasswordSumbit_Click);
        Assert.Single(server.PostsOf("modify"));

        var byPhone = w.transform.Find("Type/ByPhone").GetComponent<Toggle>();
        byPhone.isOn = true;
        // The toggle is switched on and then handed to the handler, which shows the phone form.
        login.ChangeType(byPhone);
        Assert.True(w.transform.Find("Content/ByPhone").gameObject.activeSelf);
        Field(w, "Content/ByPhone/UserName").text = "zhang";
        Field(w, "Content/ByPhone/VerificationCodeInputField").text = "1234";
        Field(w, "Content/ByPhone/NewPassWord").text = "n1";
        Field(w, "Content/ByPhone/SNewPassWord").text = "n1";
        // A code is typed but none was ever requested, so the submit is stopped before anything is
        // posted.
        Expect("请先获取验证码", login.ChangePasswordSumbit_Click);

        // Cancelling goes back to the login window and empties the forms, as the phone form's user
        // name shows.
        login.ChangePasswordCanel_Click();
        Assert.True(login.LoginWindows.activeSelf);
        Assert.False(w.activeSelf);
        Assert.Equal("", Field(w, "Content/ByPhone/UserName").text);
        AssertNoExceptions();
    }

    [Fact]
    public void ChangeServerDeletesTheFileAndShowsTheLoadWindow()
    {
        StartServer();
        var login = StartApp();
        // A confirmation box comes first; Ok deletes the Server file and loads the Load scene,
        // whose server window waits for a new address.
        login.UpdateServerURL();
        PressOk();
        RunUntil(() => Headless.FindObject<LoadController>() != null);
        // Two more frames let the Load controller start before its window is checked.
        Headless.Step(2);
        Assert.False(File.Exists(Path.Combine(GlobalClass.persistentDataPath, "Server")));
        Assert.True(Headless.FindObject<LoadController>().ServerWindows.activeSelf);
    }

    [Fact]
    public void AppUpdateShowsOnlyForANewerVersion()
    {
        var server = StartServer();
        StartApp();
        // Forty frames give the version check time to be posted and answered; with the server's
        // default version no box shows.
        Headless.Step(40);
        Assert.Single(server.PostsOf("version_ncheck"));
        Assert.Null(MessageBox());

        Restart();
        // A higher version makes the app offer the update; Ok quits and opens the package's URL on
        // the server.
        server.Version = "9.0.0";
        StartApp();
        Assert.Equal("检测到可用的版本更新，请更新\n最新版本9.0.0", WaitForMessage());
        PressOk();
        Assert.True(Headless.QuitRequested);
        Assert.EndsWith("/files/app/showroom.apk", Application.OpenedURLs.Last());
    }

    [Fact]
    public void DeviceBindingShowsTheQrAndHandsOnTheRefusal()
    {
        var server = StartServer();
        // The binding URL is built from this address, as the QR text's prefix shows, so it is set
        // without starting the app.
        LoginController.NetWorkUrl = ServerUrl;
        string result = null;
        QRBindingHardwareView.Show(true, r => result = r);
        var view = Headless.FindObject<QRBindingHardwareView>();
        var qr = (Texture2D)view.QRImage.texture;
        // ZXing reads the texture's pixels back, bottom-up rows as the texture keeps them, so the
        // picture must really encode QRText.
        var text = new ZXing.BarcodeReader().Decode(qr.GetPixels32(), qr.width, qr.height).Text;
        Assert.Equal(QRBindingHardwareView.QRText, text);
        Assert.StartsWith(ServerUrl + "/app/index.php/yaocode/?uuid=", text);
        // The server refuses the binding: the callback receives "-1", and the view is gone one
        // frame later.
        RunUntil(() => result != null);
        Assert.Equal("-1", result);
        Headless.Step();
        Assert.Null(Headless.FindObject<QRBindingHardwareView>());

        ServerDown();
        LoginController.NetWorkUrl = ServerUrl;
        QRBindingHardwareView.Show(true, r => result = r);
        // With nothing answering, a retry is offered. Ok retries and fails again, and the log
        // shows at least two requests to the binding endpoints.
        Assert.Equal("服务器失联了，是否重试？", WaitForMessage(400));
        PressOk();
        Assert.Equal("服务器失联了，是否重试？", WaitForMessage(400));
        Assert.True(Headless.Log.Count(l => l.Contains("uPcYaoCodeT") || l.Contains("front/?m=api")) >= 2);
    }

    [Fact]
    public void HelpBeforeTheFirstSyncFindsNoPage()
    {
        StartServer();
        var login = StartApp();
        // The first button inside the login window is passed as the sender.
        login.Help_Click(login.LoginWindows.GetComponentInChildren<Button>());
        // Before any sync the data folder holds no help page, so a box is shown and no web view is
        // created.
        Assert.Equal("缺少帮助文件", WaitForMessage());
        Assert.Null(Headless.FindObject<UniWebView>());
    }
}
