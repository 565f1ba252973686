/*
 * Tests the start from Load to Login and signing in, both online against the server state and
 * offline from a local record. StartApp runs the Load scene until the login controller exists, and
 * the Server file decides whether Load waits for an address or goes on. For offline cases the
 * Server file names a port where nothing listens. The login then falls back to the password digest
 * and brand row that LocalRecord writes. PlayerPrefs hold the remembered user, the remember switch
 * and the count of offline sign-ins.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoginTests : AppTest
{
    static InputField Field(GameObject window, string path) { return window.transform.Find(path).GetComponent<InputField>(); }

    [Fact]
    public void StartWithServerFileGoesToLoginWithTheRememberedUser()
    {
        StartServer();
        // Stored before the app starts, so the login window fills its fields from them.
        PlayerPrefs.SetString("OldUserName", "zhang");
        PlayerPrefs.SetString("OldPassword", "secret");
        var login = StartApp();
        // The address read from the Server file becomes the base URL for login requests.
        Assert.Equal(ServerUrl, LoginController.NetWorkUrl);
        Assert.Equal("Login", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("zhang", Field(login.LoginWindows, "UserNameInputField").text);
        Assert.Equal("secret", Field(login.LoginWindows, "PassWordInputField").text);
        AssertNoExceptions();
    }

    [Fact]
    public void StartWithoutServerFileWaitsForTheAddress()
    {
        // The constructor emptied the data folder, so there is no Server file and Load stops at
        // its server window.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Load");
        Headless.Step(5);
        var load = Headless.FindObject<LoadController>();
        Assert.True(load.ServerWindows.activeSelf);
        Assert.True(LoginController.Init == null);

        // An empty address fails at once: the box is already open without running any frames.
        load.Confirm_Click();
        Assert.Equal("请输入服务器地址", ShownMessage());
        PressOk();

        // Nothing needs to listen at this address, since saving it is enough to go on to Login.
        // The trailing slash is removed before the address is saved and used.
        load.ServerInputField.text = "http://127.0.0.1:5999/";
        load.Confirm_Click();
        RunUntil(() => LoginController.Init != null);
        Assert.Equal("http://127.0.0.1:5999", File.ReadAllText(Path.Combine(GlobalClass.persistentDataPath, "Server")));
        Assert.Equal("http://127.0.0.1:5999", LoginController.NetWorkUrl);
    }

    [Fact]
    public void LoginIsRefusedByTheServer()
    {
        var server = StartServer();
        var login = StartApp();
        login.Login_Click();
        // These local checks open their box within the same call, so no frames are run.
        Assert.Equal("请输入用户名", ShownMessage());
        PressOk();
        Field(login.LoginWindows, "UserNameInputField").text = "Zhang";
        login.Login_Click();
        Assert.Equal("请输入密码", ShownMessage());
        PressOk();

        Field(login.LoginWindows, "PassWordInputField").text = "secret";
        login.Login_Click();
        // Zhang was typed, but the post carries zhang, so the name is lowercased before it is
        // sent.
        Assert.Equal("该用户不存在", WaitForMessage());
        Assert.Equal("zhang", server.PostsOf("m_login")[0].Fields["name"]);
        // Ten more frames show that the refusal keeps the app on Login.
        Headless.Step(10);
        Assert.Equal("Login", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        AssertNoExceptions();
    }

    // A local record as a successful sign-in leaves it: the salted digest of the password in PlayerPrefs and the user's brand row.
    static void LocalRecord(string user, string password, DateTime expiry, string permissions)
    {
        // The scene database must exist before the brand row can be written.
        DataHelper.CreateAllSceneDataBase();
        // The key is the user name and the value is the digest of name followed by password, so a
        // wrong password gives a different digest.
        PlayerPrefs.SetString(user, GlobalClass.MD5Encrypt(user + password));
        DataHelper.SetBrandAndIsInvitecode(user, "65", permissions, expiry.ToString("yyyy-MM-dd"), "4");
    }

    LoginController OfflineLogin(string user, string password)
    {
        // No server answers, so the login's request fails and the local record decides.
        ServerDown();
        var login = StartApp();
        Field(login.LoginWindows, "UserNameInputField").text = user;
        Field(login.LoginWindows, "PassWordInputField").text = password;
        login.Login_Click();
        return login;
    }

    [Fact]
    public void OfflineLoginFromTheLocalRecordOpensMain()
    {
        LocalRecord("li", "pw", DateTime.Now.AddDays(30), "111102");
        OfflineLogin("li", "pw");
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main");
        Assert.Equal("li", UserDataHelper.User_Name);
        Assert.Equal("65", UserDataHelper.Brand);
        // Login way 0 is what an offline sign-in records.
        Assert.Equal("0", UserDataHelper.Loginway);
        Assert.Equal("111102", UserDataHelper.Permissions);
        // The offline count starts at 0 and this sign-in raises it to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("OfflineLoginSum"));
    }

    [Fact]
    public void OfflineLoginChecksExpiryAndCount()
    {
        // The expiry, stored as a date only, is yesterday, so this record is refused.
        LocalRecord("old", "pw", DateTime.Now.AddDays(-1), "111102");
        OfflineLogin("old", "pw");
        Assert.Equal("该用户已经过期，请更换用户", WaitForMessage());

        Restart();
        LocalRecord("li", "pw", DateTime.Now.AddDays(30), "111102");
        // With two offline sign-ins already counted, a third is refused and the app stays on
        // Login.
        PlayerPrefs.SetInt("OfflineLoginSum", 2);
        OfflineLogin("li", "pw");
        Assert.Equal("您已经离线登录多次，请联网登录验证信息！", WaitForMessage());
        Assert.Equal("Login", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RememberPasswordStoresOrClearsTheUser()
    {
        LocalRecord("li", "pw", DateTime.Now.AddDays(30), "111105");
        var login = OfflineLogin("li", "pw");
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main");
        // Without any change to the remember toggle, a successful sign-in stores the name and
        // password.
        Assert.Equal("li", PlayerPrefs.GetString("OldUserName"));
        Assert.Equal("pw", PlayerPrefs.GetString("OldPassword"));

        Restart();
        login = OfflineLogin("li", "pw");
        var remember = login.LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>();
        remember.isOn = false;
        // SetRememberPwd reads the toggle it is given, and stores 0 when it is off.
        login.SetRememberPwd(remember);
        Assert.Equal(0, PlayerPrefs.GetInt("RememberPwd"));
        // With remember off, this sign-in deletes the stored name and password keys.
        login.Login_Click();
        RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Main");
        Assert.False(PlayerPrefs.HasKey("OldUserName"));
        Assert.False(PlayerPrefs.HasKey("OldPassword"));
    }
}
