using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

// Starts behind the sign-in: the test sets the user's state as a successful sign-in leaves it (m_login is always refused).
public abstract class SignedInTest : AppTest
{
    protected const string User = "zhang";
    protected static string FilesPath { get { return GlobalClass.persistentDataPath + "/Files"; } }

    /// <summary>Opens the login screen and sets what a successful sign-in sets: the user's fields, the databases, the brand row and the use counts.</summary>
    protected LoginController SignIn()
    {
        // A fresh app: the catalogues of an earlier run are gone.
        GlobalClass.ProductMenuNodes = null;
        GlobalClass.Products = null;
        GlobalClass.Scenes = null;
        GlobalClass.Effects = null;
        GlobalClass.Videos = null;
        GlobalClass.SceneClicks = new Hashtable();
        var login = StartApp();
        UserDataHelper.User_Name = User;
        UserDataHelper.Brand = "65";
        UserDataHelper.Permissions = "111102";
        UserDataHelper.Role = "4";
        UserDataHelper.ExpirationTime = DateTime.Now.AddDays(30);
        DataHelper.CreateAllSceneDataBase();
        UserDataHelper.CreatUserSceneDataBase();
        DataHelper.SetBrandAndIsInvitecode(User, "65", "111102", UserDataHelper.ExpirationTime.ToString("yyyy-MM-dd"), "4");
        login.StartCoroutine("GetSceneClickCount");
        RunUntil(() => UguiWaitingBox.WaitingBox == null);
        return login;
    }

    /// <summary>Chooses a Manage menu entry by switching its toggle on, as a click does, and gives the page's script.</summary>
    protected static T ChooseManageEntry<T>(string entry) where T : Component
    {
        var tog = Headless.FindObject<ManageMenu>().GetComponentsInChildren<UnityEngine.UI.Toggle>(true).First(t => t.name == entry);
        tog.isOn = true;
        Headless.Step(2);
        return Headless.FindObject<T>();
    }

    /// <summary>The download that the Ok of the sign-in's "sync" box starts.</summary>
    protected static void StartDownFile(LoginController login)
    {
        typeof(LoginController).GetMethod("StartDownFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(login, null);
    }

    protected static UnityEngine.UI.Button Btn(string name) { return new GameObject(name).AddComponent<UnityEngine.UI.Button>(); }
    /// <summary>The names of a list's children, in order.</summary>
    protected static string[] Names(Transform list) { return list.Cast<Transform>().Select(t => t.name).ToArray(); }
    protected static GameObject Tile(PageListBase page, string id) { return page.GameObjectItems.First(t => t.name == id); }

    /// <summary>The ids a page's grid shows, once its thumbnails have loaded.</summary>
    protected static string[] Shown(PageListBase page)
    {
        Headless.Step(2);
        RunUntil(() => !page.ColliderGamgObject.activeSelf);
        return page.GameObjectItems.Where(t => t.activeSelf).Select(t => t.name).ToArray();
    }

    protected static string ActiveScene() { return SceneManager.GetActiveScene().name; }

    /// <summary>Runs until the sync's worker thread has finished and Main has loaded (the thread runs in real time).</summary>
    protected static void WaitForMain()
    {
        RunUntil(() => { System.Threading.Thread.Sleep(5); return ActiveScene() == "Main"; });
    }

    /// <summary>Opens a synced help page by its button, and closes it by the page's close link.</summary>
    protected static void OpenAndCloseHelp(Action button, string key)
    {
        string page = GlobalClass.GetHelp_Path() + "/" + key + ".html";
        button();
        Headless.Step();
        var view = Headless.FindObject<UniWebView>();
        Xunit.Assert.Equal("file://" + page, view.Url);
        view.Load(System.Text.RegularExpressions.Regex.Match(File.ReadAllText(page), "href=\"(uniwebview://[^\"]*)\"").Groups[1].Value);
        Headless.Step();
        Xunit.Assert.Null(Headless.FindObject<UniWebView>());
    }

    /// <summary>Signs in, syncs and runs until Main has loaded its catalogues.</summary>
    protected MainController SyncToMain()
    {
        StartDownFile(SignIn());
        WaitForMain();
        RunUntil(() => UguiWaitingBox.WaitingBox == null);
        return Headless.FindObject<MainController>();
    }
}
