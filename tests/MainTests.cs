/*
 * Covers the Main scene after a signed-in start: loading the catalogues, moving between modules
 * with the floating ball, the brand's web pages, and the scene and product use counts exchanged
 * with the server. Sign-in and sync come from SignedInTest, and the server state is then queried
 * for what the app posted. Some cases post to the server themselves or change the static user
 * data, so that the app's periodic polling reacts to it.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MainTests : SignedInTest
{

    [Fact]
    public void MainLoadsTheCataloguesBehindTheWaitingBox()
    {
        StartServer();
        StartDownFile(SignIn());
        WaitForMain();
        // The waiting box is up when Main arrives, and the catalogue is only checked after it has
        // closed.
        Assert.Equal("数据载入中...", UguiWaitingBox.WaitingBox.Message.text);
        RunUntil(() => UguiWaitingBox.WaitingBox == null);

        // Seven menu nodes; the six products include the user's own product 9001.
        Assert.Equal(7, GlobalClass.ProductMenuNodes.Count);
        Assert.Equal(new[] { "101", "102", "103", "104", "105", "9001" }, GlobalClass.Products.Keys.OrderBy(k => k));
        // The user's own product hangs under a node named u plus the user name, and its thumbnail
        // lies in that user's folder.
        Assert.Equal("u" + User, GlobalClass.Products["9001"].ParentId);
        Assert.Equal(GlobalClass.persistentDataPath + "/Files/user/" + User + "/9001.png", GlobalClass.Products["9001"].MinPath);
        // The paving file is downloaded to disk, not only named.
        Assert.True(File.Exists(GlobalClass.Products["101"].PavPath));
        Assert.Equal(new[] { "201", "202", "203" }, GlobalClass.Scenes.Keys.OrderBy(k => k));
        Assert.Equal(2, GlobalClass.Effects["31"].BigImages.Count);
        Assert.True(File.Exists(GlobalClass.Videos["41"].VideoFile));
        AssertNoExceptions();
    }

    [Fact]
    public void ModuleButtonsLoadTheirScenesAndTheBallComesBack()
    {
        StartServer();
        var main = SyncToMain();
        // The logo sprite is built from the server's logo image, which is eight pixels wide.
        Assert.Equal(8, Headless.FindObject<LoadLogo>().LogoImage.sprite.texture.width);
        foreach (string module in new[] { "PeiZhuan", "Product", "Scene", "Paving", "Manage" })
        {
            main.Menu_Click(Btn(module));
            RunUntil(() => ActiveScene() == module);
            // The module's Start creates the ball.
            FloatingController.CreatFloatingBall();
            Assert.NotNull(FloatingController.Init.FloatingBall.GetComponent<Image>().sprite);
            // Releasing the pointer on the ball goes back to Main. Main remembers the module in
            // SelectToggle, and the ball's object is deactivated.
            FloatingController.Init.FloatingBall.OnPointerUp(new PointerEventData(null));
            RunUntil(() => ActiveScene() == "Main");
            Assert.Equal(module, MainController.SelectToggle);
            Assert.False(FloatingController.Init.gameObject.activeSelf);
            // Main is loaded anew on every return, so the controller found before is replaced.
            main = Headless.FindObject<MainController>();
        }
        // The menu controller opens modules too, not only MainController.
        Headless.FindObject<MainMenuController>().Menu_Click(Btn("Paving"));
        RunUntil(() => ActiveScene() == "Paving");
        AssertNoExceptions();
    }

    [Fact]
    public void BrandPagesOpenInTheWebViewAndLeadBack()
    {
        StartServer();
        var main = SyncToMain();
        // Each brand has one index.html under its folder, 65 here, and a name query picks the
        // page.
        string index = FilesPath + "/65/index.html";
        main.Menu_Click(Btn("About"));
        RunUntil(() => Headless.FindObject<UniWebView>() != null);
        var view = Headless.FindObject<UniWebView>();
        Assert.Equal("file://" + index + "?name=ap_about", view.Url);
        Assert.False(main.MainUI.activeSelf);

        // A uniwebview link with SceneName=Close closes the view; the UI is back once its canvas
        // group reaches full alpha.
        view.Load("uniwebview://LoadScene?SceneName=Close");
        RunUntil(() => Headless.FindObject<UniWebView>() == null && main.MainUI.GetComponent<CanvasGroup>().alpha == 1);
        Assert.True(main.MainUI.activeSelf);

        // With the index missing, the menu refuses at once with a box; the file is put back for
        // the next step.
        File.Move(index, index + ".bak");
        main.Menu_Click(Btn("Case"));
        Assert.Equal("缺少文件", ShownMessage());
        PressOk();
        File.Move(index + ".bak", index);

        main.Menu_Click(Btn("Honor"));
        RunUntil(() => Headless.FindObject<UniWebView>() != null);
        Assert.EndsWith("?name=ap_honor", Headless.FindObject<UniWebView>().Url);
        // Any other SceneName loads that scene.
        Headless.FindObject<UniWebView>().Load("uniwebview://LoadScene?SceneName=Product");
        RunUntil(() => ActiveScene() == "Product");
        AssertNoExceptions();
    }

    [Fact]
    public void WhileSignedInUseCountsArePolledAndAnExpiredSessionEnds()
    {
        var server = StartServer();
        SyncToMain();
        // Right after sync, scene 1003 has no opens.
        Assert.Equal("0", GlobalClass.SceneClicks["1003"]);
        // Scene 1002 is new to the app, as if added on the server while it runs.
        GlobalClass.SceneClicks.Remove("1002");
        // Another showroom opens scene 1003.
        new HttpClient().Send(new HttpRequestMessage(HttpMethod.Post, ServerUrl + "/front/?m=api") { Content = new FormUrlEncodedContent(
            new Dictionary<string, string> { { "a", "openscenenum" }, { "sceneid", "1003" }, { "username", "li" }, { "brandid", "65" } }) });
        // The app's polling picks up the server's count within 1500 frames and updates the table
        // in memory.
        RunUntil(() => "1".Equals(GlobalClass.SceneClicks["1003"]), 1500);
        // The database row is checked as well. RunUntil checks once per frame, and the 5 ms sleep
        // lets real time pass between checks.
        RunUntil(() => { System.Threading.Thread.Sleep(5); return DataHelper.SelectSceneBySceneId("1003").Rows[0]["scene_clicksum"].ToString() == "1"; });
        // The same poll puts 1002 back with the server's count of 5 and keeps 12 for 1001.
        Assert.Equal(new[] { "12", "5" }, new[] { GlobalClass.SceneClicks["1001"], GlobalClass.SceneClicks["1002"] });

        // Once the session's end lies in the past, the polling sends the app back to Login.
        UserDataHelper.ExpirationTime = System.DateTime.Now.AddMinutes(-1);
        RunUntil(() => ActiveScene() == "Login", 1500);
        AssertNoExceptions();
    }

    [Fact]
    public void OpeningASceneAndChoosingAProductAreReported()
    {
        var server = StartServer();
        SyncToMain();
        // Opening 1001 raises its count from 12 to 13 on the server, in memory and in the
        // database.
        SendMessageToServer.SendSceneMessage("1001");
        RunUntil(() => "13".Equals(GlobalClass.SceneClicks["1001"]));
        Assert.Equal(13, server.UseCount("1001"));
        Assert.Equal("13", DataHelper.SelectSceneBySceneId("1001").Rows[0]["scene_clicksum"].ToString());
        var opened = server.PostsOf("openscenenum").Single().Fields;
        Assert.Equal(new[] { User, "65" }, new[] { opened["username"], opened["brandid"] });

        SendMessageToServer.SendProductMessage("101");
        RunUntil(() => server.PostsOf("productclick").Count == 1);
        var click = server.PostsOf("productclick")[0].Fields;
        // The click names the opening record the server created, by its Id, rather than the scene
        // number, so each click is tied to one opening.
        Assert.Equal(new[] { server.Openings[0].Id, "101", User }, new[] { click["sceneid"], click["productid"], click["username"] });
        AssertNoExceptions();
    }
}
