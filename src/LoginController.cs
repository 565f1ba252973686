/*
 * Drives the login scene of a Unity app. Users sign in against a web API or, when the request
 * fails, offline against digests and records kept on the device, and then the brand's resource
 * files are synced before the Main scene loads. Every server call is a coroutine that posts a form
 * with an "a" action field to NetworkApi and branches on short result codes in the reply. After an
 * online login the path runs through SumbitLogin, StartDownFile, DownZipFile and DownFile to a
 * worker thread in DownFileThread, which reads a zips.xml manifest, downloads missing or changed
 * files, rebuilds scene records and deletes leftovers. The thread and the main thread share plain
 * fields for progress, status text, a speed-timer state and stop/failure flags, and Update polls
 * them each frame to drive the progress bar and finish the sync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Xml;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Awake stores the first instance in the static Init. Each window GameObject must contain the
/// named children that the Find paths below look up.
/// </summary>
public class LoginController : MonoBehaviour
{
    //登录界面
    public GameObject LoginWindows;
    //用户协议界面
    public GameObject UserAgreementWindows;
    //注册界面
    public GameObject RegistWindows;
    //文件下载界面
    public GameObject DownLoadWindows;
    //修改密码界面
    public GameObject ChangePasswordWindows;
    //文件下载进度条
    public ImageSlider DownLoadProgress;
    //更改服务器地址的UI
    public GameObject UpdateServerUI;

    /// <summary>
    /// DownZipFile maps each value to the type string sent with the manifest request, but Awake
    /// overwrites the inspector value with AndroidPhone.
    /// </summary>
    public enum AppTypeEnum { IpadAppStore, IphoneAppStore, AndroidPhone, AndroidPad, Windows };

    //服务器地址
    static string _networkURL = string.Empty;
    /// <summary>
    /// Base server address, kept static so it outlives scene loads. NetworkApi builds every request
    /// URL from it.
    /// </summary>
    public static string NetWorkUrl
    {
        set { _networkURL = value; }
        get { return _networkURL; }
    }
    public static string NetworkApi
    {
        // Appends the fixed API path to the base address, so every request here posts to the same
        // endpoint and differs only in its form fields. An empty base yields just the path.
        get { return NetWorkUrl + "/front/?m=api"; }
    }

    static string _netURL = string.Empty;


    //应用更新地址
    static string _appUpdateURL = string.Empty;
    public static string AppUpdateUrl
    {
        set { _appUpdateURL = value; }
        get { return _appUpdateURL; }
    }
    //核心文件的下载地址
    public static string DownURLReplace = string.Empty;

    /// <summary>
    /// Shared by the login, registration, password-change and manifest coroutines. Each assigns a
    /// new request before waiting on it, so the reply has to be read right after the yield.
    /// </summary>
    WWW NetworkObject;
    /// <summary>
    /// Sent as the registration type field; RegistSumbit_Click refuses to submit while it is empty.
    /// </summary>
    string SelectRole = "4";

    //验证码ID
    string VerificationCodeID = string.Empty;

    //验证码计时器
    int WaitVerificationCodeTime = 0;

    //天空盒替换名称
    string[] SkyImages = { "Front", "Back", "Left", "Right", "Up", "Down" };



    //是否开始下载文件
    bool IsDownStart = false;

    //文件下载大小
    string DownMaxSize = string.Empty;
    //文件已经下载的大小
    string DownLoadSize = string.Empty;
    //下载进度的最大值
    int DownMaxProgress = 0;
    //下载进度
    int DownProgress = 0;
    //文件下载的线程
    Thread DownThread;
    //停止下载线程（线程在下一个文件前结束）
    volatile bool StopDown = false;
    //有文件下载失败，同步未完成
    volatile bool DownFailed = false;

    /// <summary>
    /// Copied into GlobalClass.App_Type in Start and mapped to the manifest type string in
    /// DownZipFile.
    /// </summary>
    public AppTypeEnum App_Type;

    public bool EnableTouch;

    //唯一设备Id
    public static string DeviceId = string.Empty;
    //储存需要下载文件的存储路径
    public static string FilePath = string.Empty;


    void Awake()
    {
        // Only the first instance becomes Init; a later one leaves the existing reference in
        // place.
        if (Init == null)
        {
            Init = this;
        }
        // Overrides any inspector value, so DownZipFile requests the androidphone manifest unless
        // App_Type is changed after Awake.
        App_Type = LoginController.AppTypeEnum.AndroidPhone;

        VRButton.SetActive(GlobalClass.IsEnableVR());
        FloatingController.Hide();
        // Textures are replaced only when all six background images exist; otherwise the skybox
        // keeps the materials it was built with.
        if (FileExists() && SkyBox != null)
        {
            // Each child of SkyBox must be named after one of the SkyImages, because its texture
            // is loaded from BackGround/<child name>.jpg.
            for (int i = 0; i < SkyBox.childCount; i++)
            {
                // The zero size is only a start value; LoadImage resizes the texture to the
                // decoded image.
                Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
                texture.LoadImage(File.ReadAllBytes(GlobalClass.GetApp_FilePath() + "/BackGround/" + SkyBox.GetChild(i).name + ".jpg"));
                // Clamp keeps edge pixels from wrapping onto the opposite side, which would show
                // at the seams between skybox faces.
                texture.wrapMode = TextureWrapMode.Clamp;
                SkyBox.GetChild(i).GetComponent<MeshRenderer>().material.mainTexture = texture;
            }
        }

        // DeviceId is static, so the system identifier is read once per app run and reused across
        // scene reloads. Its digest is sent as advid at login.
        if (DeviceId == string.Empty)
        {
            DeviceId = SystemInfo.deviceUniqueIdentifier;
        }
    }

    #region 开始登录界面

    /// <summary>
    /// Tells other code whether the worker thread has started a sync; the thread sets the flag
    /// first thing.
    /// </summary>
    public bool GetDownState()
    {
        return IsDownStart;
    }

    /// <summary>
    /// 检查下载文件是否存在
    /// </summary>
    /// <returns></returns>
    bool FileExists()
    {
        // Starts as true and stops at the first missing image. An empty SkyImages array would
        // report true.
        bool Result = true;

        for (int i = 0; i < SkyImages.Length; i++)
        {
            if (!File.Exists(GlobalClass.GetApp_FilePath() + "/BackGround/" + SkyImages[i] + ".jpg"))
            {
                Result = false;
                break;
            }
        }
        return Result;
    }

    void Start()
    {
        // Clears product data left from a previous session before the login UI appears, so
        // returning here from another scene starts fresh.
        GlobalClass.ProductMenuNodes = null;
        GlobalClass.Products = null;
        ProductConllection.ConllectionList.Clear();
        
        // Runs on every entry to this scene, so temporary cache files do not outlast the next
        // visit to the login screen.
        CleanCache();
        GlobalClass.App_Type = App_Type;
        // RememberPwd holds 1 or 0, written by SetRememberPwd. A missing key turns the toggle on,
        // and any other stored value leaves the toggle as set in the scene.
        if (PlayerPrefs.HasKey("RememberPwd"))
        {
            switch (PlayerPrefs.GetInt("RememberPwd"))
            {
                case 1:
                    LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn = true;
                    break;
                case 0:
                    LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn = false;
                    break;
            }
        }
        else
        {
            LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn = true;
        }
        // Only the login window starts visible; the others are opened by their buttons.
        LoginWindows.SetActive(true);
        RegistWindows.SetActive(false);
        DownLoadWindows.SetActive(false);
        ChangePasswordWindows.SetActive(false);
        UserAgreementWindows.SetActive(false);
        // Runs after the toggle is set and fills the login fields from credentials saved by an
        // earlier successful login.
        SetRecordUser();
    }


    public void SetRememberPwd(Toggle Tog)
    {
        // The toggle is persisted at once, so the choice holds even if the login that follows
        // fails.
        if (Tog.isOn)
        {
            PlayerPrefs.SetInt("RememberPwd", 1);
        }
        else
        {
            PlayerPrefs.SetInt("RememberPwd", 0);
        }
    }

    public void Close_Application()
    {
        Application.Quit();
    }

    void SetRecordUser()
    {
        // SumbitLogin writes and deletes both keys together. Requiring both avoids filling only
        // one field.
        if (PlayerPrefs.HasKey("OldUserName") && PlayerPrefs.HasKey("OldPassword"))
        {
            LoginWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text = PlayerPrefs.GetString("OldUserName");
            LoginWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text = PlayerPrefs.GetString("OldPassword");
        }
    }

    /// <summary>
    /// 下载用户协议
    /// </summary>
    public void Regist_Click()
    {
        // Hides the login window before the request starts; on failure, the message box callback
        // restores it.
        LoginWindows.SetActive(false);
        UserAgreementWindows.SetActive(true);
        StartCoroutine(GetUserAgreement());
    }

    IEnumerator GetUserAgreement()
    {
        UguiWaitingBox.Show("获取用户协议...");
        // Posts the agreement action with the current brand id. On success the text is shown and
        // the panel slides from off screen down to y=0 over 0.3 seconds.
        WWWForm message = new WWWForm();
        message.AddField("a", "xieyi");
        message.AddField("brandid", UserDataHelper.Brand);
        // Uses a local WWW rather than the shared NetworkObject field, so replies held by other
        // coroutines are left untouched.
        WWW NetworkObject = new WWW(NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        //获取用户协议成功
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            UserAgreementWindows.transform.Find("Panel/Content/Viewport/Text").GetComponent<Text>().text = NetworkObject.text;
            // Both UserAgreementBack and ShowRegistWindows move the panel to y=700, so this
            // animates it back into view.
            UserAgreementWindows.transform.Find("Panel").DOLocalMoveY(0, 0.3f);
        }
        else
        {
            UguiMessageBox.Show("提示", "获取用户协议失败", UguiMessageButtonStyle.Ok, Ubtn =>
            {
                LoginWindows.SetActive(true);
                UserAgreementWindows.SetActive(false);
            });
        }
    }

    public void UserAgreementBack()
    {
        // The panel slides back to y=700 first, and the windows swap only in OnComplete, so the
        // animation plays out before the window hides.
        UserAgreementWindows.transform.Find("Panel").DOLocalMoveY(700, 0.3f).OnComplete(() =>
        {
            LoginWindows.SetActive(true);
            UserAgreementWindows.SetActive(false);
        });
    }

    public void ShowRegistWindows()
    {
        // Accepting the agreement uses the same slide-out but opens registration instead of login.
        UserAgreementWindows.transform.Find("Panel").DOLocalMoveY(700, 0.3f).OnComplete(() =>
        {
            UserAgreementWindows.SetActive(false);
            RegistWindows.SetActive(true);
        });
    }


    public void RegistCanel_Click()
    {
        // Clears every registration field so the next visit starts empty. SumbitRegistInfromation
        // also calls this after a successful registration.
        RegistWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.Find("SecondPassWordInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.Find("PhoneNumInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.Find("VerificationCodeInputField").GetComponent<InputField>().text = string.Empty;
        RegistWindows.transform.Find("InviteCodeInputField").GetComponent<InputField>().text = string.Empty;
        LoginWindows.SetActive(true);
        RegistWindows.SetActive(false);
    }


    public void RalbenixUrl_Click()
    {
        Application.OpenURL("http://www.showroom.example");
    }

    public int GetOfflineLoginSum(string UserName)
    {
        // Reads the offline login limit from the two characters at index 4 of the stored
        // permissions string. For example, "11110512" gives Substring(4,2) = "05", a limit of 5.
        // With no stored permissions the limit is 3. A string shorter than six characters, or
        // non-digits at that spot, make Substring or int.Parse throw.
        string Permissions = DataHelper.GetPermissions(UserName);
        if (Permissions != string.Empty)
        {
            return int.Parse(Permissions.Substring(4, 2));
        }
        else
        {
            return 3;
        }
    }

    /// <summary>
    /// 登录按钮点击事件
    /// </summary>
    public void Login_Click()
    {
        // The user name is lowercased for every use in login (request, PlayerPrefs keys, local
        // records), while the password is used as typed.
        string UserName = LoginWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text.ToLower();
        string Password = LoginWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text;
        // Checks the user name before the password, so if both are empty only the user name
        // message shows.
        if (UserName != string.Empty)
        {
            if (Password != string.Empty)
            {
                StartCoroutine(SumbitLogin(UserName, Password));
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入密码");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入用户名");
        }
    }

    IEnumerator SumbitLogin(string UserName, string Password)
    {
        // Tries an online login and falls back to offline checks only when the request itself
        // errors. A reply carrying an error code never falls back.
        UguiWaitingBox.Show("登录中...");
        // Yields one frame so the waiting box is drawn before the request is built.
        yield return null;
        WWWForm message = new WWWForm();
        message.AddField("a", "m_login");
        message.AddField("name", UserName);
        // The password goes out as the lowercased digest from GlobalClass.MD5Encrypt, and the
        // device id as its digest. The brand id is whatever UserDataHelper.Brand holds before this
        // login.
        message.AddField("password", GlobalClass.MD5Encrypt(Password).ToLower());
        message.AddField("advid", GlobalClass.MD5Encrypt(DeviceId));
        message.AddField("brandid", UserDataHelper.Brand);
        NetworkObject = new WWW(NetworkApi, message);
        yield return NetworkObject;

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            Debug.Log(NetworkObject.text);
            // The reply is a '*'-separated list. Its first field is either an error code or, on
            // success, the brand id, as the assignments below show.
            string[] Results = NetworkObject.text.Split('*');
            switch (Results[0])
            {
                case "-1":
                    UguiMessageBox.Show("提示", "密码错误");
                    break;
                case "-2":
                    UguiMessageBox.Show("提示", "该用户不存在");
                    break;
                case "-3":
                    // For -3 the server supplies the message text in the second field.
                    UguiMessageBox.Show("提示", Results[1]);
                    break;
                case "-5":
                    UguiMessageBox.Show("提示", "该用户已经绑定其他设备，请更换用户");
                    break;
                default:
                    // A success reply must have exactly eight fields, indexed 0 to 7: brand,
                    // person name, phone, sex, download size text, expiry date, permissions and
                    // role.
                    if (Results.Length == 8)
                    {
                        // Waits until the scene click counts are loaded into GlobalClass, so they
                        // are ready whichever branch follows.
                        yield return StartCoroutine("GetSceneClickCount");

                        // The catch covers the parsing and local storage in this block, such as
                        // DateTime.Parse on an unreadable expiry field. The message box callbacks
                        // run later and fall outside it.
                        try
                        {
                            // A successful online login resets the offline counter, restoring the
                            // full offline allowance.
                            PlayerPrefs.SetInt("OfflineLoginSum", 0);
                            // Saving or deleting credentials follows the toggle, so unticking it
                            // also removes credentials saved by an earlier login.
                            if (LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn == true)
                            {
                                PlayerPrefs.SetString("OldUserName", UserName);
                                PlayerPrefs.SetString("OldPassword", Password);
                            }
                            else
                            {
                                if (PlayerPrefs.HasKey("OldUserName") && PlayerPrefs.HasKey("OldPassword"))
                                {
                                    PlayerPrefs.DeleteKey("OldUserName");
                                    PlayerPrefs.DeleteKey("OldPassword");
                                }
                            }


                            //离线登录只保存密码的摘要（以用户名加盐）
                            PlayerPrefs.SetString(UserName, GlobalClass.MD5Encrypt(UserName + Password));

                            // The expiry and the other session fields are kept in UserDataHelper
                            // for the Main scene. Loginway 1 marks an online session; the offline
                            // path sets 0.
                            UserDataHelper.ExpirationTime = DateTime.Parse(Results[5]);
                            UserDataHelper.User_Name = UserName;
                            UserDataHelper.Brand = Results[0];
                            UserDataHelper.PeopleName = Results[1];
                            // DownLoadSize is the server's size text, appended to the sync prompts
                            // only when non-empty.
                            DownLoadSize = Results[4];
                            UserDataHelper.PhoneNumber = Results[2];
                            UserDataHelper.Sex = Results[3];
                            UserDataHelper.Loginway = "1";
                            UserDataHelper.Permissions = Results[6];
                            UserDataHelper.Role = Results[7];
                            LoginWindows.SetActive(false);

                            // Makes sure the local databases exist before DataHelper reads or
                            // writes this user's brand record below.
                            InitializDatabase();
                            // No local brand for this user means the account has never been synced
                            // on this device, so a download is offered. Cancel returns to the
                            // login window instead of entering Main.
                            if (DataHelper.GetBrand(UserName) == string.Empty)
                            {
                                DataHelper.SetBrandAndIsInvitecode(UserName, Results[0], Results[6], Results[5], Results[7]);
                                // On LAN or Wi-Fi a short prompt is shown; on carrier data, a
                                // prompt warning about data use. With neither reachability value,
                                // no prompt appears.
                                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                                {
                                    UguiMessageBox.Show("提示", "需要下载资源文件，确认下载吗\n" + (DownLoadSize != string.Empty ? "(约" + DownLoadSize + ")" : string.Empty), UguiMessageButtonStyle.OkAndCanel, Ubtn =>
                                    {
                                        switch (Ubtn)
                                        {
                                            case UguiMessageButton.Ok:
                                                StartDownFile();
                                                break;
                                            case UguiMessageButton.Canel:
                                                LoginWindows.SetActive(true);
                                                break;
                                        }
                                    });
                                }
                                else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                                {
                                    UguiMessageBox.Show("提示", "您当前使用的是移动网络，可能会消耗您的流量(首次登陆该账号会加载全部文件，其他登陆需要验证文件并下载需要更新的文件)，确认下载文件吗\n" + (DownLoadSize != string.Empty ? "(约" + DownLoadSize + ")" : string.Empty), UguiMessageButtonStyle.OkAndCanel, Ubtn =>
                                    {
                                        switch (Ubtn)
                                        {
                                            case UguiMessageButton.Ok:
                                                StartDownFile();
                                                break;
                                            case UguiMessageButton.Canel:
                                                LoginWindows.SetActive(true);
                                                break;
                                        }
                                    });
                                }
                            }
                            else if (DataHelper.GetBrand(UserName) != Results[0])
                            {
                                // A brand change is handled like a first sync: the new brand is
                                // stored and the same download prompts appear.
                                DataHelper.SetBrandAndIsInvitecode(UserName, Results[0], Results[6], Results[5], Results[7]);
                                if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                                {
                                    UguiMessageBox.Show("提示", "需要下载资源文件，确认下载吗\n" + (DownLoadSize != string.Empty ? "(约" + DownLoadSize + ")" : string.Empty), UguiMessageButtonStyle.OkAndCanel, Ubtn =>
                                    {
                                        switch (Ubtn)
                                        {
                                            case UguiMessageButton.Ok:
                                                StartDownFile();
                                                break;
                                            case UguiMessageButton.Canel:
                                                LoginWindows.SetActive(true);
                                                break;
                                        }
                                    });
                                }
                                else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                                {
                                    UguiMessageBox.Show("提示", "您当前使用的是移动网络，可能会消耗您的流量(首次登陆该账号会加载全部文件，其他登陆需要验证文件并下载需要更新的文件)，确认下载文件吗\n" + (DownLoadSize != string.Empty ? "(约" + DownLoadSize + ")" : string.Empty), UguiMessageButtonStyle.OkAndCanel, Ubtn =>
                                    {
                                        switch (Ubtn)
                                        {
                                            case UguiMessageButton.Ok:
                                                StartDownFile();
                                                break;
                                            case UguiMessageButton.Canel:
                                                LoginWindows.SetActive(true);
                                                break;
                                        }
                                    });
                                }
                            }
                            else
                            {
                                // Same brand as last time. The stored record is refreshed with the
                                // new permissions, expiry and role, and whether to sync depends on
                                // how the last sync ended.
                                DataHelper.SetBrandAndIsInvitecode(UserName, Results[0], Results[6], Results[5], Results[7]);
                                // DownFile sets IsDown to -1 when a sync starts, and Update sets
                                // it to 1 only when a sync ends without failures. So -1 here means
                                // the previous sync was interrupted or incomplete, and the prompt
                                // offers only Ok.
                                if (PlayerPrefs.GetInt("IsDown") == -1)
                                {
                                    UguiMessageBox.Show("提示", "检测到上次同步失败，因此需要执行同步操作，您需要同步服务器资源吗\n" + (DownLoadSize != string.Empty ? "(约" + DownLoadSize + ")" : string.Empty), UguiMessageButtonStyle.Ok, Ubt =>
                                    {
                                        if (Ubt == UguiMessageButton.Ok)
                                        {
                                            StartDownFile();
                                        }
                                    });
                                }
                                else
                                {
                                    // Otherwise syncing is optional. Declining, or declining the
                                    // carrier-data warning, goes straight to the Main scene with
                                    // the files already on the device.
                                    UguiMessageBox.Show("提示", "您需要同步服务器数据吗\n" + (DownLoadSize != string.Empty ? "(约" + DownLoadSize + ")" : string.Empty), UguiMessageButtonStyle.OkAndCanel, btn =>
                                    {
                                        if (btn == UguiMessageButton.Ok)
                                        {
                                            if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                                            {
                                                StartDownFile();
                                            }
                                            else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
                                            {
                                                UguiMessageBox.Show("提示", "您当前使用的是移动网络，可能会消耗您的流量(首次登陆该账号会加载全部文件，其他登陆需要验证文件并下载需要更新的文件)，确认下载文件吗\n" + (DownLoadSize != string.Empty ? "(约" + DownLoadSize + ")" : string.Empty), UguiMessageButtonStyle.OkAndCanel, Ubtn =>
                                                {
                                                    switch (Ubtn)
                                                    {
                                                        case UguiMessageButton.Ok:
                                                            StartDownFile();
                                                            break;
                                                        case UguiMessageButton.Canel:
                                                            SceneManager.LoadScene("Main");
                                                            break;
                                                    }
                                                });
                                            }
                                        }
                                        else
                                        {
                                            SceneManager.LoadScene("Main");
                                        }
                                    });
                                }
                            }
                        }
                        catch
                        {
                            UguiMessageBox.Show("提示", "数据结构异常，请完全卸载软件并重装");
                        }
                    }
                    else
                    {
                        // Any reply that is neither a known error code nor eight fields is treated
                        // as a server fault.
                        UguiMessageBox.Show("提示", "服务器异常，请重试");
                    }
                    break;
            }
        }
        else
        {
            Debug.Log(NetworkObject.error);
            // Offline login works only for a user with a digest saved by an earlier online login
            // on this device, keyed by the lowercased user name.
            if (PlayerPrefs.HasKey(UserName))
            {
                // Compares the digest of user name plus typed password with the saved one. A
                // password changed on the server since the last online login will not match.
                if (PlayerPrefs.GetString(UserName) == GlobalClass.MD5Encrypt(UserName + Password))
                {
                    // The brand and expiry come from the local record that SetBrandAndIsInvitecode
                    // wrote during the last online login.
                    string Brand = DataHelper.GetBrand(UserName);
                    if (Brand != string.Empty)
                    {
                        string tempTime = DataHelper.GetExptime(UserName);
                        if (tempTime != string.Empty)
                        {
                            DateTime expTime = DateTime.Parse(tempTime);
                            // Compares today's date (time part dropped) with the stored expiry. An
                            // expiry stored as midnight of a given day already rejects logins on
                            // that day.
                            if (DateTime.Now.Date < expTime)
                            {
                                if (LoginWindows.transform.Find("RememberPwd").GetComponent<Toggle>().isOn == true)
                                {
                                    PlayerPrefs.SetString("OldUserName", UserName);
                                    PlayerPrefs.SetString("OldPassword", Password);
                                }
                                else
                                {
                                    if (PlayerPrefs.HasKey("OldUserName") && PlayerPrefs.HasKey("OldPassword"))
                                    {
                                        PlayerPrefs.DeleteKey("OldUserName");
                                        PlayerPrefs.DeleteKey("OldPassword");
                                    }
                                }

                                // OfflineLoginSum is a single device-wide key, not one per user,
                                // so offline logins by different accounts share one count.
                                if (!PlayerPrefs.HasKey("OfflineLoginSum"))
                                {
                                    yield return StartCoroutine("GetSceneClickCount");
                                    PlayerPrefs.SetInt("OfflineLoginSum", 1);
                                    UserDataHelper.ExpirationTime = expTime;
                                    UserDataHelper.User_Name = UserName;
                                    UserDataHelper.Brand = Brand;
                                    UserDataHelper.Permissions = DataHelper.GetPermissions(UserName);
                                    UserDataHelper.Role = DataHelper.GetRole(UserName);
                                    UserDataHelper.Loginway = "0";
                                    SceneManager.LoadScene("Main");
                                }
                                else
                                {
                                    // Example with a limit of 3: an online login sets the counter
                                    // to 0, three offline logins raise it to 1, 2 and 3, and the
                                    // fourth is refused because 3 >= 3. It stays refused until the
                                    // next online login.
                                    if (PlayerPrefs.GetInt("OfflineLoginSum") >= GetOfflineLoginSum(UserName))
                                    {
                                        UguiMessageBox.Show("提示", "您已经离线登录多次，请联网登录验证信息！");
                                    }
                                    else
                                    {
                                        yield return StartCoroutine("GetSceneClickCount");
                                        PlayerPrefs.SetInt("OfflineLoginSum", PlayerPrefs.GetInt("OfflineLoginSum") + 1);
                                        UserDataHelper.ExpirationTime = expTime;
                                        UserDataHelper.User_Name = UserName;
                                        UserDataHelper.Brand = Brand;
                                        UserDataHelper.Permissions = DataHelper.GetPermissions(UserName);
                                        UserDataHelper.Role = DataHelper.GetRole(UserName);
                                        UserDataHelper.Loginway = "0";
                                        SceneManager.LoadScene("Main");
                                    }
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "该用户已经过期，请更换用户");
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "本地记录过期，请联网登录");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "本地记录出错，请联网登录");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "密码错误！如果已经修改密码，请联网登录");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "账号从未登陆过，不能离线登录，请联网登录");
            }
        }
    }

    IEnumerator GetSceneClickCount()
    {
        // Builds GlobalClass.SceneClicks, a map from scene id to use count (both strings), from
        // the server or, if the request fails, from the local scene table. It is started by name,
        // so renaming the method breaks those StartCoroutine calls.
        UguiWaitingBox.Show("获取数据...");
        WWWForm message = new WWWForm();
        message.AddField("a", "sceneuse");
        WWW NetworkObject = new WWW(NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument document = new XmlDocument();
            // The reply must be XML with a root note element whose children each carry id and
            // usenum attributes. Malformed XML, a missing attribute or a duplicate id throws, and
            // the map is not replaced.
            document.LoadXml(NetworkObject.text);
            XmlNodeList nodes = document.SelectSingleNode("note").ChildNodes;
            Hashtable clicks = new Hashtable();
            foreach (XmlNode node in nodes)
            {
                clicks.Add(node.Attributes["id"].Value, node.Attributes["usenum"].Value);
            }
            GlobalClass.SceneClicks = clicks;
        }
        else
        {
            DataTable SceneUsenumTable = DataHelper.GetSceneClick();
            // With no local table, the previous SceneClicks value is kept.
            if (SceneUsenumTable != null)
            {
                Hashtable clicks = new Hashtable();
                for (int i = 0; i < SceneUsenumTable.Rows.Count; i++)
                {
                    clicks.Add(SceneUsenumTable.Rows[i]["id"].ToString(), SceneUsenumTable.Rows[i]["scene_clicksum"].ToString());
                }
                GlobalClass.SceneClicks = clicks;
            }
        }
    }

    public void SelectCoutryCode()
    {
        // Opens the country picker, which writes its choice into the CoutryCode label that
        // registration and verification requests read.
        CoutryCodeController.OpenCoutryCode(RegistWindows.transform.Find("CoutryCode/Text").GetComponent<Text>(), true);
    }

    public void RegistSumbit_Click()
    {
        // The country code is taken as the text after the first space of the picker label. The
        // label must contain a space, or the [1] index throws.
        string UserName = RegistWindows.transform.Find("UserNameInputField").GetComponent<InputField>().text.ToLower();
        string Password = RegistWindows.transform.Find("PassWordInputField").GetComponent<InputField>().text;
        string SecondPassWord = RegistWindows.transform.Find("SecondPassWordInputField").GetComponent<InputField>().text;
        //获取国家码
        string CoutryCode = RegistWindows.transform.Find("CoutryCode/Text").GetComponent<Text>().text.Split(' ')[1];
        string PhoneNumber = RegistWindows.transform.Find("PhoneNumInputField").GetComponent<InputField>().text;
        string invitecode = RegistWindows.transform.Find("InviteCodeInputField").GetComponent<InputField>().text;
        string verificationcode = RegistWindows.transform.Find("VerificationCodeInputField").GetComponent<InputField>().text;


        // Fields are checked in form order and only the first problem is reported.
        // VerificationCodeID must already be set by a completed GetVerificationCode_Click.
        if (UserName != string.Empty)
        {
            if (SelectRole != string.Empty)
            {
                if (Password != string.Empty)
                {
                    if (SecondPassWord != string.Empty)
                    {
                        if (Password == SecondPassWord)
                        {
                            if (PhoneNumber != string.Empty)
                            {
                                if (verificationcode != string.Empty)
                                {
                                    if (VerificationCodeID != string.Empty)
                                    {
                                        StartCoroutine(SumbitRegistInfromation(UserName, SelectRole, Password, CoutryCode, PhoneNumber, invitecode, verificationcode));
                                    }
                                    else
                                    {
                                        UguiMessageBox.Show("提示", "请先获取验证码");
                                    }
                                }
                                else
                                {
                                    UguiMessageBox.Show("提示", "请输入验证码");
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "请输入手机号码");
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "两次密码输入不一致");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请输入确认密码");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入密码");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请选择一个身份");
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入用户名");
        }
    }

    IEnumerator SumbitRegistInfromation(
        string UserName, string Type, string Password,
        string CoutryCode, string PhoneNumber, string invitecode, string verificationcode)
    {
        // Sends the registration form with the verification id from the image-code step alongside
        // the code the user typed. Reply 1 means success; negative codes map to specific messages.
        UguiWaitingBox.Show("信息提交中...");

        yield return null;
        WWWForm message = new WWWForm();
        message.AddField("a", "m_reg");
        message.AddField("name", UserName);
        message.AddField("coutrycode", CoutryCode);
        message.AddField("tel", PhoneNumber);
        message.AddField("password", Password);
        message.AddField("type", Type);
        message.AddField("InviteCode", invitecode);
        message.AddField("VerificationCode", verificationcode);
        message.AddField("VerificationId", VerificationCodeID);
        NetworkObject = new WWW(NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            string result = NetworkObject.text;
            Debug.Log(result);
            switch (result)
            {
                case "1":
                    UguiMessageBox.Show("提示", "账户注册成功", UguiMessageButtonStyle.Ok, Ubtn =>
                    {
                        // Success reuses the cancel handler to clear the form and return to login.
                        RegistCanel_Click();
                    });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "用户名已存在，请更换用户名");
                    break;
                case "-2":
                    UguiMessageBox.Show("提示", "手机号码已注册过");
                    break;
                case "-3":
                    UguiMessageBox.Show("提示", "当前不允许注册用户，请联系软件管理员");
                    break;
                case "-5":
                    UguiMessageBox.Show("提示", "验证码错误，请重试");
                    break;
                case "-6":
                    UguiMessageBox.Show("提示", "邀请码错误，请重试");
                    break;
                default:
                    // Any other reply, including an empty one, shows the generic system error.
                    UguiMessageBox.Show("提示", "系统错误，请联系软件管理员");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "注册失败，网络异常");
        }
    }

    /// <summary>
    /// 获取验证码按钮点击事件
    /// </summary>
    /// <param name="Btn">按钮自身</param>
    public void GetVerificationCode_Click(Button Btn)
    {
        // One handler serves both forms, and the button's grandparent name decides which. The
        // registration button must therefore sit two levels below an object named RegistWindows.
        if (Btn.transform.parent.parent.name == "RegistWindows")
        {
            //获取国家码
            string CoutryCode = RegistWindows.transform.Find("CoutryCode/Text").GetComponent<Text>().text.Split(' ')[1];
            string PhoneNumber = RegistWindows.transform.Find("PhoneNumInputField").GetComponent<InputField>().text;

            if (CoutryCode != string.Empty)
            {
                if (PhoneNumber != string.Empty)
                {
                    // The id is cleared before asking, so an earlier code's id cannot be submitted
                    // if this request never completes. The callback stores the new id and starts
                    // the cooldown.
                    VerificationCodeID = string.Empty;
                    ImageCodeView.Show(CoutryCode, PhoneNumber, Result =>
                     {
                         VerificationCodeID = Result;
                         StartCoroutine(IVerificationCodeTimer(Btn));
                     });
                }
                else
                {
                    UguiMessageBox.Show("提示", "请填写手机号码");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请选择国家码");
            }
        }
        //退出帐户修改密码
        else
        {
            // Password reset needs only the user name, which ImageCodeView receives in place of
            // country code and phone.
            string UserName = ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text;
            if (UserName != string.Empty)
            {
                VerificationCodeID = string.Empty;
                ImageCodeView.Show(UserName, Result =>
                {
                    VerificationCodeID = Result;
                    StartCoroutine(IVerificationCodeTimer(Btn));
                });
            }
            else
            {
                UguiMessageBox.Show("提示", "请填写用户名");
            }
        }
    }

    /// <summary>
    /// 验证码获取计时器
    /// </summary>
    /// <param name="Btn">按钮事件</param>
    /// <returns></returns>
    IEnumerator IVerificationCodeTimer(Button Btn)
    {
        // Disables the button and counts down from 60, writing the remaining seconds into its
        // label once a second (60, 59, … 1). About a minute later it restores the default label
        // and re-enables the button.
        Btn.interactable = false;
        WaitVerificationCodeTime = 60;
        Text Label = Btn.transform.Find("Text").GetComponent<Text>();
        string LastText = "秒";
        while (WaitVerificationCodeTime > 0)
        {
            Label.text = WaitVerificationCodeTime + LastText;
            yield return new WaitForSeconds(1f);
            WaitVerificationCodeTime--;
        }
        Label.text = "获取验证码";
        Btn.interactable = true;
    }

    public void ChangePassword_Click()
    {
        LoginWindows.SetActive(false);
        ChangePasswordWindows.SetActive(true);
        // Resets the mode to the old-password toggle each time the window opens.
        ChangePasswordWindows.transform.Find("Type/ByPassWord").GetComponent<Toggle>().isOn = true;
    }

    public void ChangeType(Toggle Tog)
    {
        // Both mode toggles call this with themselves. The toggle turned on becomes
        // non-interactable so it cannot be switched off directly; the one turning off becomes
        // interactable again.
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "ByPassWord":
                    // Showing one panel hides the other and clears the shown panel's fields, so
                    // switching modes never carries old input over.
                    ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.SetActive(true);
                    ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.SetActive(false);
                    ChangePasswordWindows.transform.Find("Content/ByPassWord/UserName").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPassWord/OldPassWord").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPassWord/NewPassWord").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPassWord/SNewPassWord").GetComponent<InputField>().text = string.Empty;
                    break;
                case "ByPhone":
                    ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.SetActive(false);
                    ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.SetActive(true);
                    ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPhone/VerificationCodeInputField").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPhone/NewPassWord").GetComponent<InputField>().text = string.Empty;
                    ChangePasswordWindows.transform.Find("Content/ByPhone/SNewPassWord").GetComponent<InputField>().text = string.Empty;
                    break;
            }
        }
        else
        {
            Tog.interactable = true;
        }

    }

    public void ChangePasswordCanel_Click()
    {
        LoginWindows.SetActive(true);
        // The window is hidden first, but activeSelf on the child panels reflects only their own
        // flags, so the checks below still find the panel that was in use.
        ChangePasswordWindows.SetActive(false);

        //退出帐户修改密码按钮点击事件
        if (ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.activeSelf)
        {
            ChangePasswordWindows.transform.Find("Content/ByPassWord/UserName").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPassWord/OldPassWord").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPassWord/NewPassWord").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPassWord/SNewPassWord").GetComponent<InputField>().text = string.Empty;
        }
        //忘记密码修改密码按钮事件
        else if (ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.activeSelf)
        {
            ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPhone/VerificationCodeInputField").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPhone/NewPassWord").GetComponent<InputField>().text = string.Empty;
            ChangePasswordWindows.transform.Find("Content/ByPhone/SNewPassWord").GetComponent<InputField>().text = string.Empty;
        }
    }

    /// <summary>
    /// 修改密码提交按钮事件
    /// </summary>
    public void ChangePasswordSumbit_Click()
    {
        //退出帐户
        if (ChangePasswordWindows.transform.Find("Content/ByPassWord").gameObject.activeSelf)
        {
            // Both modes lowercase the user name, matching login. The old-password mode needs no
            // verification code.
            string UserName = ChangePasswordWindows.transform.Find("Content/ByPassWord/UserName").GetComponent<InputField>().text.ToLower();
            string OldPassWord = ChangePasswordWindows.transform.Find("Content/ByPassWord/OldPassWord").GetComponent<InputField>().text;
            string NewPassWord = ChangePasswordWindows.transform.Find("Content/ByPassWord/NewPassWord").GetComponent<InputField>().text;
            string SNewPassWord = ChangePasswordWindows.transform.Find("Content/ByPassWord/SNewPassWord").GetComponent<InputField>().text;

            if (UserName != string.Empty)
            {
                if (OldPassWord != string.Empty)
                {
                    if (NewPassWord != string.Empty)
                    {
                        if (SNewPassWord != string.Empty)
                        {
                            if (NewPassWord == SNewPassWord)
                            {
                                StartCoroutine(ChangePassWordByOldPasswordNetWork(UserName, OldPassWord, NewPassWord));
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "新密码两次输入不一致");
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "请填写确认新密码");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请填写新密码");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请填写原始密码");
                }

            }
            else
            {
                UguiMessageBox.Show("提示", "请填写用户名");
            }
        }
        //忘记密码
        else if (ChangePasswordWindows.transform.Find("Content/ByPhone").gameObject.activeSelf)
        {
            string UserName = ChangePasswordWindows.transform.Find("Content/ByPhone/UserName").GetComponent<InputField>().text.ToLower();
            string VerificationCode = ChangePasswordWindows.transform.Find("Content/ByPhone/VerificationCodeInputField").GetComponent<InputField>().text;
            string NewPassWord = ChangePasswordWindows.transform.Find("Content/ByPhone/NewPassWord").GetComponent<InputField>().text;
            string SNewPassWord = ChangePasswordWindows.transform.Find("Content/ByPhone/SNewPassWord").GetComponent<InputField>().text;

            if (UserName != string.Empty)
            {
                if (VerificationCode != string.Empty)
                {
                    if (NewPassWord != string.Empty)
                    {
                        if (SNewPassWord != string.Empty)
                        {
                            if (NewPassWord == SNewPassWord)
                            {
                                // The verification id comes from GetVerificationCode_Click and is
                                // shared with registration, so requesting a code on either form
                                // replaces it.
                                if (VerificationCodeID != string.Empty)
                                {
                                    StartCoroutine(ChangePassWordByPhoneNetWork(UserName, VerificationCode, VerificationCodeID, NewPassWord));
                                }
                                else
                                {
                                    UguiMessageBox.Show("提示", "请先获取验证码");
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "新密码两次输入不一致");
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "请填写确认新密码");
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请填写新密码");
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请填写验证码");
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请填写用户名");
            }
        }
    }

    IEnumerator ChangePassWordByOldPasswordNetWork(string user_name, string old_password, string new_password)
    {
        // Posts the modify action with old and new passwords. Reply 1 shows success and closes the
        // window through ChangePasswordCanel_Click; -1 and -2 show messages; any other reply just
        // closes the waiting box.
        WWWForm message = new WWWForm();
        message.AddField("a", "modify");
        message.AddField("name", user_name);
        message.AddField("oldpassword", old_password);
        message.AddField("newpassword", new_password);
        NetworkObject = new WWW(NetworkApi, message);
        // Shown after the request is created and before the yield, so the waiting box stays up for
        // the whole request.
        UguiWaitingBox.Show("正在修改密码...");
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("提示", "密码修改成功", UguiMessageButtonStyle.Ok, Mbtn =>
                     {
                         ChangePasswordCanel_Click();
                     });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "原始密码错误");
                    break;
                case "-2":
                    UguiMessageBox.Show("提示", "用户名不存在");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }

    IEnumerator ChangePassWordByPhoneNetWork(string user_name, string verification_code, string verification_codeid, string new_password)
    {
        // Same pattern as the old-password change, but with the verification code and its id; here
        // -1 means a wrong code.
        WWWForm message = new WWWForm();
        message.AddField("a", "modifypassword");
        message.AddField("name", user_name);
        message.AddField("VerificationCode", verification_code);
        message.AddField("VerificationId", verification_codeid);
        message.AddField("newpassword", new_password);
        NetworkObject = new WWW(NetworkApi, message);
        UguiWaitingBox.Show("正在修改密码...");
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("提示", "密码修改成功", UguiMessageButtonStyle.Ok, Mbtn =>
                     {
                         ChangePasswordCanel_Click();
                     });
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", "验证码错误");
                    break;
                case "-2":
                    UguiMessageBox.Show("提示", "用户名不存在");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络错误，请重试");
        }
    }

    #endregion

    #region 下载文件

    private void InitializDatabase()
    {
        // Creates the scene databases that DataHelper and UserDataHelper use. SumbitLogin calls
        // this before reading the user's brand record.
        DataHelper.CreateAllSceneDataBase();
        UserDataHelper.CreatUserSceneDataBase();
    }

    /// <summary>
    /// 开始下载文件
    /// </summary>
    void StartDownFile()
    {
        // All synced files live under persistentDataPath/Files. The folder is created before the
        // manifest coroutine writes beneath it.
        FilePath = GlobalClass.persistentDataPath + "/Files";
        if (!Directory.Exists(FilePath))
            Directory.CreateDirectory(FilePath);

        // Started by name, so the string must match the coroutine's name.
        StartCoroutine("DownZipFile");
    }

    /// <summary>
    /// 下载文件集合
    /// </summary>
    /// <returns>无返回值</returns>
    IEnumerator DownZipFile()
    {
        //获取配置文件
        UguiWaitingBox.Show("获取配置文件...");
        // Yields one frame so the waiting box appears before the request.
        yield return 0;
        string Type = string.Empty;
        // Each enum value sets Type; an iPad with a screen width of 2048 or more requests
        // ipadRetina, while width 1024 requests ipad.
        switch (App_Type)
        {
            case AppTypeEnum.IpadAppStore:
                Type = "ipad";
                if (Screen.width >= 2048)
                {
                    Type += "Retina";
                }
                break;
            case AppTypeEnum.IphoneAppStore:
                Type = "iphone";
                break;
            case AppTypeEnum.AndroidPhone:
                Type = "androidphone";
                break;
            case AppTypeEnum.AndroidPad:
                Type = "androidpad";
                break;
            case AppTypeEnum.Windows:
                Type = "pc";
                break;
        }
        WWWForm message = new WWWForm();
        message.AddField("a", "rlistxml");
        message.AddField("brandid", UserDataHelper.Brand);
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("type", Type);
        message.AddField("panoramic", "true");
        // The app version and panoramic flag are fixed values in every manifest request.
        message.AddField("appversion", "7.0");
        NetworkObject = new WWW(NetworkApi, message);
        yield return NetworkObject;

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            string zipFilePath = FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml";
            if (File.Exists(zipFilePath))
                File.Delete(zipFilePath);
            if (!Directory.Exists(FilePath + "/" + UserDataHelper.Brand + "/temp"))
                Directory.CreateDirectory(FilePath + "/" + UserDataHelper.Brand + "/temp");

            // Pairs from DownURLReplace are applied before saving, so download urls in the
            // manifest already carry the replaced text.
            string XMLString = ReplaceURL(NetworkObject.text);
            File.WriteAllText(zipFilePath, XMLString);

            SetNoBackupFlag(zipFilePath);

            // Clears the scene records here; the worker thread rebuilds them from the manifest.
            DataHelper.DeleteAllScene();

            UguiWaitingBox.Close();
            // With no current manifest, listed files are checked only for presence (full mode).
            // With one, listed versions are also compared (incremental mode).
            if (!File.Exists(FilePath + "/" + UserDataHelper.Brand + "/zips.xml"))
            {
                DownFile(false);
            }
            else
            {
                DownFile(true);
            }
        }
        else
        {
            UguiWaitingBox.Close();
            UguiMessageBox.Show("提示", "获取配置文件失败，是否需要重试", UguiMessageButtonStyle.OkAndCanel, Result =>
           {
               switch (Result)
               {
                   case UguiMessageButton.Ok:
                       StartDownFile();
                       break;
                   case UguiMessageButton.Canel:
                       // Cancel goes to the PeiZhuan scene instead of returning to login.
                       SceneManager.LoadScene("PeiZhuan");
                       break;
               }
           });
        }
    }

    /// <summary>
    /// 下载文件集合
    /// </summary>
    /// <param name="IsConfig">是否存在旧文件</param>
    void DownFile(bool IsConfig)
    {
        //下载初始化UI
        UpdateServerUI.SetActive(false);
        // Message is the status text during a sync; the worker thread and NetSpeed overwrite it as
        // the sync proceeds.
        Message = "软件初始化";

        // Marks the sync as unfinished before any file is touched. Only Update sets it to 1, after
        // a failure-free finish, so a crash or quit mid-sync is detected at the next login.
        PlayerPrefs.SetInt("IsDown", -1);
        // Keeps the screen awake and the app running in the background during the download. Update
        // restores both settings when progress completes.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SetNoBackupFlag(GlobalClass.persistentDataPath);
        Application.runInBackground = true;
        DownLoadWindows.SetActive(true);
        // The download runs on its own thread so blocking HTTP reads do not stall frames. IsConfig
        // is passed boxed and cast back in DownFileThread.
        DownThread = new Thread(new ParameterizedThreadStart(DownFileThread));
        DownThread.Start(IsConfig);
    }

    void DownFileThread(System.Object IsConfig)
    {
        // Runs off the main thread and reports through fields that Update polls: IsDownStart,
        // DownProgress, DownMaxProgress, Message and netSpeedState.
        IsDownStart = true;
        // Keys are forward-slash paths relative to FilePath (for example <Brand>/models/a.zip)
        // mapped to full paths. Each key matched by a manifest title is removed, and whatever
        // remains is deleted at the end.
        Hashtable localFiles = GetLoaclFiles();

        XmlDocument doc = new XmlDocument();
        DataHelper data = new DataHelper();

        //全部下载
        if (!(bool)IsConfig)
        {
            doc.Load(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml");

            XmlNodeList nodelist = doc.SelectNodes("note/xml");

            XmlNodeList scenelist = doc.SelectNodes("note/scene");

            // The root size attribute is the total number of bytes to expect. When absent it
            // counts as 0; a non-numeric value makes long.Parse throw.
            string DirMaxSize = doc.SelectSingleNode("note").Attributes["size"] == null ? "0" : doc.SelectSingleNode("note").Attributes["size"].Value;
            DownLoadMaxSize = long.Parse(DirMaxSize);
            DownMaxSize = LengthToString(DownLoadMaxSize);

            // One step per file entry, one per scene entry and one for the final manifest step.
            // For example, 10 files and 4 scenes give 15, reached by the last DownProgress++
            // below.
            DownMaxProgress = nodelist.Count + scenelist.Count + 1;

            // Status text for the download phase, replaced each second by NetSpeed once Update
            // starts it.
            Message = "展厅助手正在努力下载中";

            // Only the main thread may call InvokeRepeating, so the thread just sets the state and
            // Update starts or cancels the once-per-second NetSpeed call.
            netSpeedState = NetSpeedState.Start;

            foreach (XmlNode node in nodelist)
            {
                // StopDown is checked before each file, so a file already downloading finishes.
                // Returning here skips the scene inserts, leftover deletion and manifest swap.
                if (StopDown)
                    return;
                string Name = node.Attributes["title"].Value;

                string savepath = FilePath + "/" + Name;
                // In full mode a file already present is kept without any version check, and its
                // size counts toward the downloaded total.
                if (!localFiles.Contains(node.Attributes["title"].Value))
                {
                    DownBigFile(node.Attributes["url"].Value, savepath);
                }
                else
                {
                    DownLoadedSize += new FileInfo(savepath).Length;
                    localFiles.Remove(node.Attributes["title"].Value);
                }
                DownProgress++;
            }
            // Downloads are done, so the speed timer is stopped before the database phase begins.
            netSpeedState = NetSpeedState.Stop;
            Message = "正在更新数据库";

            foreach (XmlNode node in scenelist)
            {
                // Each scene entry needs all thirteen attributes. A missing one throws and is
                // swallowed, so that scene is skipped but progress still advances.
                try
                {
                    string id = node.Attributes["id"].Value;
                    string name = node.Attributes["name"].Value;
                    string src = node.Attributes["src"].Value;
                    string version = node.Attributes["version"].Value;
                    string text = node.Attributes["text"].Value;
                    string FunctionSpace = node.Attributes["FunctionSpace"].Value;
                    string SpaceStyle = node.Attributes["SpaceStyle"].Value;
                    string ProductCate = node.Attributes["ProductCate"].Value;
                    string url = node.Attributes["url"].Value;
                    string title = node.Attributes["title"].Value;
                    string istour = node.Attributes["istour"].Value;
                    string clicksum = node.Attributes["usenum"].Value;
                    string area = node.Attributes["area"].Value;
                    data.InsertScene(id, name, src, version, text, FunctionSpace, SpaceStyle, ProductCate, url, title, istour, clicksum, area);
                }
                catch
                {
                }
                DownProgress++;
            }
        }
        //增量下载
        else
        {
            doc.Load(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml");

            Hashtable localVersions = null;
            // Versions come from the current <Brand>/zips.xml, keyed by file title.
            localVersions = GetLoaclFilesVersion();

            XmlNodeList nodelist = doc.SelectNodes("note/xml");

            XmlNodeList scenelist = doc.SelectNodes("note/scene");

            string DirMaxSize = doc.SelectSingleNode("note").Attributes["size"] == null ? "0" : doc.SelectSingleNode("note").Attributes["size"].Value;
            DownLoadMaxSize = long.Parse(DirMaxSize);
            DownMaxSize = LengthToString(DownLoadMaxSize);


            DownMaxProgress = nodelist.Count + scenelist.Count + 1;

            Message = "展厅助手正在努力下载中";

            netSpeedState = NetSpeedState.Start;

            foreach (XmlNode node in nodelist)
            {
                if (StopDown)
                    return;
                string Name = node.Attributes["title"].Value;

                string savepath = FilePath + "/" + Name;
                if (!localFiles.Contains(node.Attributes["title"].Value))
                {
                    DownBigFile(node.Attributes["url"].Value, savepath);
                }
                else
                {
                    // A present file is downloaded again only when the old manifest lists it with
                    // a different version. A file the old manifest does not list is kept as is.
                    if (localVersions[node.Attributes["title"].Value] != null && localVersions[node.Attributes["title"].Value].ToString() != node.Attributes["version"].Value)
                    {
                        DownBigFile(node.Attributes["url"].Value, savepath);
                    }
                    else
                    {
                        DownLoadedSize += new FileInfo(savepath).Length;
                    }
                    // Removed from the leftover list whether or not it was downloaded again, so
                    // the deletion step below skips it.
                    localFiles.Remove(node.Attributes["title"].Value);
                }
                DownProgress++;
            }
            netSpeedState = NetSpeedState.Stop;
            Message = "正在更新数据库";

            foreach (XmlNode node in scenelist)
            {
                try
                {
                    string id = node.Attributes["id"].Value;
                    string name = node.Attributes["name"].Value;
                    string src = node.Attributes["src"].Value;
                    string version = node.Attributes["version"].Value;
                    string text = node.Attributes["text"].Value;
                    string FunctionSpace = node.Attributes["FunctionSpace"].Value;
                    string SpaceStyle = node.Attributes["SpaceStyle"].Value;
                    string ProductCate = node.Attributes["ProductCate"].Value;
                    string url = node.Attributes["url"].Value;
                    string title = node.Attributes["title"].Value;
                    string istour = node.Attributes["istour"].Value;
                    string clicksum = node.Attributes["usenum"].Value;
                    string area = node.Attributes["area"].Value;
                    data.InsertScene(id, name, src, version, text, FunctionSpace, SpaceStyle, ProductCate, url, title, istour, clicksum, area);
                }
                catch
                {
                }
                DownProgress++;
            }
        }
        // Closes the connection that the DataHelper instance used for the inserts.
        data.SqlConn.Close();

        //删除无用的文件
        if (localFiles.Count > 0)
        {
            // Deletes files that no manifest title matched. .unity3d files in the scene folder are
            // never listed, so this step never deletes them.
            foreach (DictionaryEntry item in localFiles)
            {
                if (File.Exists(item.Value.ToString()))
                {
                    File.Delete(item.Value.ToString());
                }
            }
            localFiles.Clear();
        }

        //有文件下载失败时保留旧的文件清单，下次同步时重新下载这些文件
        if (DownFailed)
        {
            // After a failure the final progress step is still counted so Update sees completion,
            // but the new manifest stays in temp and the old one is kept.
            DownProgress++;
            return;
        }
        // Deleted first because File.Move with two arguments throws when the destination exists.
        if (File.Exists(FilePath + "/" + UserDataHelper.Brand + "/zips.xml"))
        {
            File.Delete(FilePath + "/" + UserDataHelper.Brand + "/zips.xml");
        }
        // The current manifest is replaced only after a failure-free pass, so the next sync
        // compares versions against this one.
        File.Move(FilePath + "/" + UserDataHelper.Brand + "/temp/zips.xml", FilePath + "/" + UserDataHelper.Brand + "/zips.xml");

        DownProgress++;
    }

    void NetSpeed()
    {
        // Called once a second by InvokeRepeating, so SecondDownLoadLength holds the bytes read in
        // the last second. For example, 307200 bytes gives 300.0KB/s in orange, and 2097152 gives
        // 2.0MB/s in green.
        float speed = SecondDownLoadLength / 1024f;

        if (speed > 1024f)
        {
            speed /= 1024;
            Message = "展厅助手正在努力下载中，当前网速【<color='#13FF00FF'>" + speed.ToString("0.0") + "MB/s</color>】，下载进度【" + LengthToString(DownLoadedSize) + "/" + DownMaxSize + "】，预计还需" + RemainingTime();
        }
        else
        {
            // Below 1 MB/s the colour shows the band: up to 100 KB/s red, between 100 and 500
            // orange, 500 and above green.
            if (speed <= 100)
            {
                Message = "展厅助手正在努力下载中，当前网速【<color='red'>" + speed.ToString("0.0") + "KB/s</color>】，下载进度【" + LengthToString(DownLoadedSize) + "/" + DownMaxSize + "】，预计还需" + RemainingTime();
            }
            if (speed > 100 && speed < 500)
            {
                Message = "展厅助手正在努力下载中，当前网速【<color='#FF8300FF'>" + speed.ToString("0.0") + "KB/s</color>】，下载进度【" + LengthToString(DownLoadedSize) + " / " + DownMaxSize + "】，预计还需" + RemainingTime();
            }
            else if (speed >= 500)
            {
                Message = "展厅助手正在努力下载中，当前网速【<color='#13FF00FF'>" + speed.ToString("0.0") + "KB/s</color>】，下载进度【" + LengthToString(DownLoadedSize) + "/" + DownMaxSize + "】，预计还需" + RemainingTime();
            }
        }
        // Reset after RemainingTime has used this second's count, starting the next one-second
        // window.
        SecondDownLoadLength = 0;
    }

    void Update()
    {
        //更新下载文件
        if (IsDownStart)
        {
            // Runs each frame while a sync is active, handling the speed-timer state changes that
            // must happen on the main thread.
            switch (netSpeedState)
            {
                case NetSpeedState.Start:
                    // Moving Start to Playing ensures InvokeRepeating is called only once per
                    // download phase.
                    netSpeedState = NetSpeedState.Playing;
                    InvokeRepeating("NetSpeed", 0, 1);
                    break;
                case NetSpeedState.Stop:
                    CancelInvoke("NetSpeed");
                    netSpeedState = NetSpeedState.Default;
                    break;
            }

            // MaxValue is updated only when it differs, since the thread sets DownMaxProgress only
            // after the manifest loads.
            if (DownLoadProgress.GetComponent<ImageSlider>().MaxValue != DownMaxProgress)
            {
                DownLoadProgress.GetComponent<ImageSlider>().MaxValue = DownMaxProgress;
            }
            DownLoadProgress.GetComponent<ImageSlider>().SliderValue = DownProgress;
            // Completion requires a non-zero maximum, so frames before the thread sets
            // DownMaxProgress (both values 0) are not taken as finished.
            if (DownLoadProgress.GetComponent<ImageSlider>().MaxValue == DownLoadProgress.GetComponent<ImageSlider>().SliderValue && DownLoadProgress.GetComponent<ImageSlider>().MaxValue != 0)
            {
                // Restores the sleep and background settings that DownFile changed.
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
                Application.runInBackground = false;
                if (DownFailed)
                {
                    //同步未完成：IsDown 仍为 -1，下次登录时重新同步
                    IsDownStart = false;
                    // After a partial failure the user still enters Main with the files that are
                    // present. IsDown stays -1, so the next login forces a sync.
                    UguiMessageBox.Show("提示", "部分文件下载失败，下次登录时将重新同步", UguiMessageButtonStyle.Ok, Ubtn => SceneManager.LoadScene("Main"));
                    return;
                }
                // IsDown 1 records a complete sync, so the next same-brand login offers an
                // optional sync instead of the forced one.
                PlayerPrefs.SetInt("IsDown", 1);
                SceneManager.LoadScene("Main");
            }
        }
    }

    /// <summary>
    /// Bytes read since the last NetSpeed call. The worker thread increments it and the main thread
    /// resets it each second.
    /// </summary>
    int SecondDownLoadLength = 0;
    /// <summary>
    /// Total bytes from the manifest size attribute; RemainingTime subtracts DownLoadedSize from
    /// it.
    /// </summary>
    long DownLoadMaxSize = 0;
    //已经下载的文件长度
    long DownLoadedSize = 0;

    /// <summary>
    /// 大文件下载，并且进度显示
    /// </summary>
    /// <param name="uri">远程文件下载地址</param>
    /// <param name="saveFile">本地保存地址</param>
    void DownBigFile(string uri, string saveFile)
    {
        try
        {
            // saveFile is built from a manifest title, so a title that resolves outside FilePath
            // is skipped and only logged. A skipped file does not set DownFailed.
            if (!IsInsideFilePath(saveFile))
            {
                Debug.Log(uri + "**" + saveFile);
                return;
            }
            // Data goes to a .tmp file and replaces saveFile only after the whole stream is read,
            // so an interrupted download leaves the previous file intact.
            string tempFilePath = saveFile + ".tmp";
            // Reads in 512 KB chunks of 524288 bytes.
            int bufferSize = 512 * 1024;
            byte[] bytes = new byte[bufferSize];
            System.Net.HttpWebRequest httpRequest = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(uri);
            // Requests the resource starting from byte 0.
            httpRequest.AddRange(0);

            string saveFilePath = GetDirectoryPath(saveFile);
            if (!Directory.Exists(saveFilePath))
            {
                Directory.CreateDirectory(saveFilePath);
            }
            using Stream stream = httpRequest.GetResponse().GetResponseStream();

            int size = stream.Read(bytes, 0, bufferSize);
            using FileStream tempSaveFile = new FileStream(tempFilePath, FileMode.Create);
            // Each pass writes the chunk just read, then reads the next and adds its length to the
            // per-second and total counters.
            while (size > 0)
            {
                tempSaveFile.Write(bytes, 0, size);
                size = stream.Read(bytes, 0, bufferSize);
                SecondDownLoadLength += size;
                DownLoadedSize += size;
            }
            stream.Close();
            tempSaveFile.Close();

            if (File.Exists(tempFilePath))
            {
                if (File.Exists(saveFile))
                {
                    File.Delete(saveFile);
                }
                File.Move(tempFilePath, saveFile);


                FileInfo info = new FileInfo(saveFile);
                // Downloaded XML files get the same replacement as the manifest, so urls inside
                // them follow DownURLReplace too.
                if (info.Extension == ".xml")
                {
                    string XMLString = ReplaceURL(File.ReadAllText(saveFile));
                    File.WriteAllText(saveFile, XMLString);
                }
            }
        }

        catch (Exception e)
        {
            // Any error marks the whole sync as failed, so the manifest is not swapped and IsDown
            // stays -1. The file loop moves on to the next entry.
            DownFailed = true;
            Debug.Log(uri + "**" + saveFile);
            Debug.Log(e.Message);
        }
    }

    bool IsInsideFilePath(string path)
    {
        // Compares full paths with a trailing separator added to the root, so a sibling folder
        // sharing the prefix fails. With root /data/Files, /data/Files2/a.zip fails while
        // /data/Files/a.zip passes.
        string root = Path.GetFullPath(FilePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
    }

    string ReplaceURL(string XMLString)
    {
        // DownURLReplace holds from;to pairs separated by '|'. For example, "a;b|c;d" replaces
        // every a with b and then every c with d, so later pairs also see text produced by earlier
        // ones. An empty setting returns the text unchanged, and a pair without ';' makes
        // DownURL[1] throw.
        if (string.IsNullOrEmpty(DownURLReplace))
        {
            return XMLString;
        }
        string[] DownURLs = DownURLReplace.Split('|');
        for (int i = 0; i < DownURLs.Length; i++)
        {
            string[] DownURL = DownURLs[i].Split(';');
            XMLString = XMLString.Replace(DownURL[0], DownURL[1]);
        }
        return XMLString;
    }

    /// <summary>
    /// 物体销毁前停止线程
    /// </summary>
    void OnDestroy()
    {
        // Tells the worker thread to stop before its next file; otherwise it would keep running
        // after this object is gone.
        StopDown = true;
    }

    /// <summary>
    /// 设置文件不被备份
    /// </summary>
    /// <param name="filePath">文件路径</param>
    void SetNoBackupFlag(string filePath)
    {

    }

    string GetDirectoryPath(string filepath)
    {
        // Strips the last '/' segment: /root/Files/brand/a/b.zip gives /root/Files/brand/a.
        // Replace removes every occurrence of "/b.zip", not only the final one.
        string[] parts = filepath.Split('/');
        string title = parts[parts.Length - 1];
        return filepath.Replace("/" + title, string.Empty);
    }

    /// <summary>
    /// Start and Stop are requests from the worker thread; Update turns them into Playing and
    /// Default after starting or cancelling NetSpeed.
    /// </summary>
    public enum NetSpeedState { Start, Stop, Playing, Default };
    NetSpeedState netSpeedState = NetSpeedState.Default;

    Hashtable GetLoaclFilesVersion()
    {
        // Maps each xml entry's title to its version in the current manifest. Entries missing
        // either attribute, or repeating a title, are skipped by the empty catch. DownFile takes
        // the path that calls this only when that manifest existed.
        Hashtable hashtable = new Hashtable();
        XmlDocument document = new XmlDocument();
        document.Load(FilePath + "/" + UserDataHelper.Brand + "/zips.xml");
        XmlNodeList nodes = document.SelectSingleNode("note").ChildNodes;
        foreach (XmlNode node in nodes)
        {
            if (node.Name == "xml")
            {
                try
                {
                    hashtable.Add(node.Attributes["title"].Value, node.Attributes["version"].Value);
                }
                catch
                {
                }
            }
        }
        return hashtable;
    }


    /// <summary>
    /// 获取本地已有文件列表
    /// </summary>
    /// <returns></returns>
    Hashtable GetLoaclFiles()
    {
        // Collects three sources: every file under the brand folder recursively (except files
        // named zips.xml, which also excludes the temp manifest), top-level files in scene other
        // than .unity3d, and top-level files in help.
        Hashtable ListTable = new Hashtable();
        //读取文件
        if (Directory.Exists(FilePath + "/" + UserDataHelper.Brand))
        {
            DirectoryInfo File_Dic = new DirectoryInfo(FilePath + "/" + UserDataHelper.Brand);


            FileInfo[] Fils = File_Dic.GetFiles("*", SearchOption.AllDirectories);
            foreach (FileInfo file in Fils)
            {
                if (file.Name != "zips.xml")
                {
                    // Backslashes become '/' so Windows paths match the forward-slash FilePath
                    // prefix and the manifest titles.
                    string tempPath = file.FullName.Replace("\\", "/").Replace(FilePath + "/", string.Empty);
                    ListTable.Add(tempPath, file.FullName);
                }
            }
        }


        //读取场景文件
        if (Directory.Exists(FilePath + "/scene"))
        {
            DirectoryInfo File_Dic = new DirectoryInfo(FilePath + "/scene");
            FileInfo[] Fils_scene = File_Dic.GetFiles();
            foreach (FileInfo file in Fils_scene)
            {
                if (file.Extension != ".unity3d")
                {
                    string tempPath = file.FullName.Replace("\\", "/").Replace(FilePath + "/", string.Empty);
                    ListTable.Add(tempPath, file.FullName);
                }
            }
        }


        //读取帮助文档
        if (Directory.Exists(FilePath + "/help"))
        {
            DirectoryInfo File_Dic = new DirectoryInfo(FilePath + "/help");
            FileInfo[] Fils_scene = File_Dic.GetFiles();
            foreach (FileInfo file in Fils_scene)
            {
                string tempPath = file.FullName.Replace("\\", "/").Replace(FilePath + "/", string.Empty);
                ListTable.Add(tempPath, file.FullName);
            }
        }
        return ListTable;
    }

    /// <summary>
    /// 清理缓存
    /// </summary>
    public void CleanCache()
    {
        // Deletes every file under temporaryCachePath, including subfolders. A file that cannot be
        // deleted is skipped, and folders stay in place.
        FileInfo[] fils_scene = new DirectoryInfo(Application.temporaryCachePath).GetFiles("*", SearchOption.AllDirectories);
        foreach (FileInfo file in fils_scene)
        {
            try
            {
                File.Delete(file.FullName);
            }
            catch
            {
                continue;
            }
        }
    }

    /// <summary>
    /// 递归删除所有空目录
    /// </summary>
    /// <param name="path"></param>
    private void DeleteEmptyDirectory(string path)
    {
        // Works depth-first, children before their parent. Directory.Delete without recursion
        // fails on a non-empty folder and that failure is swallowed, so only folders left empty
        // are removed, including path itself.
        string[] dir = Directory.GetDirectories(path);

        for (int i = 0; i < dir.Length; i++)
        {
            DeleteEmptyDirectory(dir[i]);
        }

        try
        {
            Directory.Delete(path);
        }
        catch
        {

        }
    }
    #endregion

    #region 帮助页面
    public void Help_Click(Button Btn)
    {
        // Passes the button's name as the key to HelpController.HelpShowLocal, so button names
        // select the help content.
        HelpController.HelpShowLocal(Btn.name);
    }

    #endregion

    /// <summary>
    /// NonSerialized keeps Unity from saving this public field with the scene. DownFile, the worker
    /// thread and NetSpeed rewrite it at run time.
    /// </summary>
    [NonSerialized]
    public string Message = string.Empty;

    string LengthToString(long length)
    {
        // 除以1K，换算成K 
        float _size = length / 1024f;
        // Divides by 1024 until the value lies strictly between 1 and 1024: 1536 bytes gives
        // 1.50KB and 5242880 gives 5.00MB. Values that never land in that open range, such as 512
        // bytes, end in the TB branch.
        if (_size > 1 && _size < 1024)
        {
            return _size.ToString("0.00") + "KB";
        }
        // 除以1K，换算成M 
        _size = _size / 1024;
        if (_size > 1 && _size < 1024)
        {
            return _size.ToString("0.00") + "MB";
        }
        // 除以1K，换算成G 
        _size = _size / 1024;
        if (_size > 1 && _size < 1024)
        {
            return _size.ToString("0.00") + "GB";
        }
        _size = _size / 1024;
        return _size.ToString("0.00") + "TB";
    }

    /// <summary>
    /// 返回预估下载时间
    /// </summary>
    /// <returns></returns>
    string RemainingTime()
    {
        string time = string.Empty;
        // With no bytes in the last second the rate is unknown, which also avoids dividing by
        // zero.
        if (SecondDownLoadLength == 0)
        {
            return "--";
        }
        // Seconds left equal the bytes still expected divided by the bytes read in the last
        // second. For example, 10485760 bytes left at 102400 per second is 102.4 s, shown as
        // 1分42秒.
        float TotalTime = (float)(this.DownLoadMaxSize - this.DownLoadedSize) / SecondDownLoadLength;
        // Negative when more was downloaded than the size attribute declared, including when that
        // attribute was missing and counted as 0.
        if (TotalTime < 0)
        {
            return "--";
        }
        if (TotalTime < 60)
        {
            return TotalTime.ToString("0") + "秒";
        }
        if (TotalTime > 60 && TotalTime < 3600)
        {
            int minute = Mathf.FloorToInt(TotalTime / 60);
            int second = Mathf.FloorToInt(TotalTime % 60);
            return minute.ToString() + "分" + second.ToString() + "秒";
        }
        // Below a day the result shows hours, minutes and seconds; from a day up it adds days, so
        // 90000 s gives 1天1小时0分0秒.
        if (TotalTime > 3600 && TotalTime < 86400)
        {
            int Hour = Mathf.FloorToInt(TotalTime / 3600);
            int minute = Mathf.FloorToInt(TotalTime % 3600 / 60);
            int second = Mathf.FloorToInt(TotalTime % 3600 % 60);
            return Hour.ToString() + "小时" + minute.ToString() + "分" + second.ToString() + "秒";
        }
        int Day = Mathf.FloorToInt(TotalTime / 86400);
        int dayHour = Mathf.FloorToInt(TotalTime % 86400 / 3600);
        int dayMinute = Mathf.FloorToInt(TotalTime % 86400 % 3600 / 60);
        int daySecond = Mathf.FloorToInt(TotalTime % 86400 % 3600 % 60);

        return Day.ToString() + "天" + dayHour.ToString() + "小时" + dayMinute.ToString() + "分" + daySecond.ToString() + "秒";
    }

    /// <summary>
    /// Set in Awake to the first LoginController so other code can reach it statically.
    /// </summary>
    public static LoginController Init;

    public GameObject MainCamera;
    /// <summary>
    /// Parent of the skybox faces; in Awake each child's name selects its background image.
    /// </summary>
    public Transform SkyBox;
    /// <summary>
    /// Shown only when GlobalClass.IsEnableVR returns true.
    /// </summary>
    public GameObject VRButton;

    public void UpdateServerURL()
    {
        // After confirmation, deletes the Server file under persistentDataPath and loads the Load
        // scene.
        UguiMessageBox.Show("提示", "是否要更新服务器地址?", UguiMessageButtonStyle.OkAndCanel, ubtn =>
         {
             if (ubtn == UguiMessageButton.Ok)
             {
                 File.Delete(GlobalClass.persistentDataPath + "/Server");
                 SceneManager.LoadScene("Load");
             }
         });
    }

    static UguiMessageBox.MessageBoxButtonEventArgs qm = null;
}
