/*
 * Drives the scene library through a headless run of the app. Each test signs in and syncs to Main
 * through OpenLibrary, then taps tiles, toggles and buttons. It asserts on four things: the grid's
 * shown tiles, the download queue in memory and in DownList.xml, the scene files saved under
 * FilesPath, and the test server's recorded posts. Downloads run across frames, so every step that
 * starts one is followed by RunUntil on a visible outcome, such as a file existing or a tile's
 * Delete badge turning on. The server field is set by OpenLibrary and read by Bundle, so Bundle
 * only works after OpenLibrary has run.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The tests rely on the server's scene list holding scenes 1001, 1002 and 1003, which the library
/// lists by id from highest to lowest unless sorted otherwise.
/// </summary>
public class SceneLibraryTests : SignedInTest
{
    /// <summary>
    /// Set by OpenLibrary and null before it runs; Bundle reads this server's data directory to
    /// compare against what the app saved locally.
    /// </summary>
    BrandServerState server;

    /// <summary>From Main to the scene library, run until its first page is filled.</summary>
    ScenePage OpenLibrary()
    {
        server = StartServer();
        // Static state outlives a single test in the same process, so the cached value is cleared
        // before Main is reached.
        GlobalClass.SceneTypeNodes = null;
        // Menu_Click is given a new Button named PeiZhuan as its sender; the library scene opened
        // this way is the one later checked by that name.
        SyncToMain().Menu_Click(new GameObject("PeiZhuan").AddComponent<Button>());
        // The page is looked up again on every poll because it only exists once its scene has
        // loaded; the wait ends when at least one tile is active.
        RunUntil(() => Headless.FindObject<ScenePage>() != null && Shown(Headless.FindObject<ScenePage>()).Length > 0);
        return Headless.FindObject<ScenePage>();
    }

    /// <summary>The scene ids of the grid's shown tiles, in order, once the page's fill has run.</summary>
    static new string[] Shown(PageListBase page)
    {
        // Six frames give the page's fill time to run before the active tiles are read.
        Headless.Step(6);
        return page.GameObjectItems.Where(t => t.activeSelf).Select(t => t.name).ToArray();
    }

    /// <summary>None thrown by the scene list's scripts (the room editor's own scripts run in the opened room too).</summary>
    static void AssertNoExceptionsInTheSceneList()
    {
        // An exception counts when any of these class names appears anywhere in its stack trace;
        // one with a null trace is never counted.
        var mine = new[] { "ScenePage", "DIYScene", "DownSceneController", "PeiZhuanController", "SendMessageToServer", "PageListBase" };
        Assert.DoesNotContain(Headless.Exceptions, e => mine.Any(c => e.StackTrace != null && e.StackTrace.Contains(c)));
    }
    /// <summary>
    /// Transform.Find returns null for a missing child, so a misspelled part name throws here
    /// rather than reading as false.
    /// </summary>
    static bool On(GameObject tile, string part) { return tile.transform.Find(part).gameObject.activeSelf; }
    /// <summary>
    /// For id 1002 this gives FilesPath + "/scene/1002.unity3d".
    /// </summary>
    static string SceneFile(string id) { return FilesPath + "/scene/" + id + ".unity3d"; }

    /// <summary>Turns a toggle on as a tap does, with the handler the toggle's prefab or scene wires to it.</summary>
    static void Tap(Toggle tog, Action<Toggle> handler)
    {
        // isOn is set first so the handler sees the toggle already on when it runs.
        tog.isOn = true;
        handler(tog);
    }
    static Toggle Filter(RectTransform list, string id) { return list.Find(id).GetComponent<Toggle>(); }
    /// <summary>
    /// Unlike Tap, no handler is called; the grid refresh that follows comes from the filter
    /// toggle's own value-changed listeners, as the next assertions show.
    /// </summary>
    static void TapFilter(RectTransform list, string id) { Filter(list, id).isOn = true; }

    [Fact]
    public void FiltersAndSearchListTheMatchingScenes()
    {
        var page = OpenLibrary();
        var pz = Headless.FindObject<PeiZhuanController>();
        // The filter groups are named by id: 11 to 13 for function, 21 to 23 for space style, 31
        // and 32 for product category; passing true also lists inactive toggles.
        Assert.Equal(new[] { "11", "12", "13" }, pz.FunctionList.GetComponentsInChildren<Toggle>(true).Select(t => t.name));
        Assert.Equal(new[] { "21", "22", "23" }, pz.SpaceStyleList.GetComponentsInChildren<Toggle>(true).Select(t => t.name));
        Assert.Equal(new[] { "31", "32" }, pz.ProductCateList.GetComponentsInChildren<Toggle>(true).Select(t => t.name));
        Assert.Equal("北欧", Filter(pz.SpaceStyleList, "22").transform.Find("Label").GetComponent<Text>().text);

        // Default order is by id from highest to lowest.
        Assert.Equal(new[] { "1003", "1002", "1001" }, Shown(page));
        var tile = Tile(page, "1002");
        // The click count of 5 on tile 1002 is the click sum the sync stores for that scene.
        Assert.Equal(new[] { "型号：CF1002", "风格：北欧", "12m²", "5" }, new[] { "SceneNumber", "SceneText", "Area/Text", "ClickCount/Text" }.Select(p => tile.transform.Find(p).GetComponent<Text>().text));
        // A scene not yet downloaded shows DownLoad and hides Delete; 360Label is on for 1002, the
        // only scene the 720 toggle keeps later.
        Assert.True(On(tile, "360Label") && On(tile, "DownLoad") && !On(tile, "Delete"));

        // Sorting by area turns the order around to 1001, 1002, 1003.
        Tap(pz.transform.Find("Sort/Area").GetComponent<Toggle>(), pz.SortChange);
        Assert.Equal(new[] { "1001", "1002", "1003" }, Shown(page));
        // Filters narrow together: category 32 drops 1001, the 720 toggle leaves only 1002, and
        // function 11 leaves nothing.
        TapFilter(pz.ProductCateList, "32");
        Assert.Equal(new[] { "1002", "1003" }, Shown(page));
        Tap(pz.transform.Find("720").GetComponent<Toggle>(), pz.Change720);
        Assert.Equal(new[] { "1002" }, Shown(page));
        TapFilter(pz.FunctionList, "11");
        Assert.Empty(Shown(page));

        // The search ignores the filters; it keeps the sort and the download view.
        pz.SelectTextBox.text = "100";
        // SelectScene is called with the text box directly; "100" matches all three scenes even
        // with the filters set, and "CF" matches only CF1002.
        pz.SelectScene(pz.SelectTextBox);
        Assert.Equal(new[] { "1001", "1002", "1003" }, Shown(page));
        pz.SelectTextBox.text = "CF";
        pz.SelectScene(pz.SelectTextBox);
        Assert.Equal(new[] { "1002" }, Shown(page));
        // Switching to the not-downloaded view clears the search box, and the grid is empty again
        // because the earlier filters still apply.
        Tap(pz.transform.Find("Load/NotDownload").GetComponent<Toggle>(), pz.LoadClassChange);
        Assert.Equal("", pz.SelectTextBox.text);
        Assert.Empty(Shown(page));
        pz.SelectTextBox.text = "100";
        pz.SelectScene(pz.SelectTextBox);
        Assert.Equal(new[] { "1001", "1002", "1003" }, Shown(page));
        AssertNoExceptions();
    }

    /// <summary>
    /// Each queued download as id:state; in these tests 1 is downloading, 0 is stopped or waiting,
    /// and -1 is failed.
    /// </summary>
    static string[] Queue() { return DownSceneController.Init.HTList.Cast<DownScene>().Select(d => d.Id + ":" + d.State).ToArray(); }
    /// <summary>
    /// The queue as persisted in DownList.xml, one note/xml element per scene, read as
    /// id:scenenumber, for example 1002:CF1002.
    /// </summary>
    static string[] QueueFile()
    {
        var doc = new XmlDocument();
        doc.Load(FilesPath + "/DownList.xml");
        return doc.SelectNodes("note/xml").Cast<XmlElement>().Select(e => e.GetAttribute("id") + ":" + e.GetAttribute("scenenumber")).ToArray();
    }
    /// <summary>
    /// Walks up to the top-level transform so that objects under the same UI root can be found by
    /// path.
    /// </summary>
    static Transform Root(Transform t) { while (t.parent != null) t = t.parent; return t; }
    /// <summary>
    /// Reads a saved scene file back into its struct: AbByte holds the bundle bytes and Version the
    /// scene version it was saved with.
    /// </summary>
    static MySceneFile Saved(string id) { return PressData.ByteToStruct<MySceneFile>(File.ReadAllBytes(SceneFile(id))); }
    byte[] Bundle(string id) { return File.ReadAllBytes(server.DataDir + "/scene/" + id + ".unity3d"); }

    [Fact]
    public void AQueuedSceneDownloadsByItselfAndIsSavedWithItsVersion()
    {
        var page = OpenLibrary();
        var tile = Tile(page, "1002");
        // Clicking a tile that is not downloaded queues it; with nothing ahead of it, it starts at
        // once in state 1 and is written to DownList.xml.
        page.Item_Click(tile);
        Assert.Equal(new[] { "1002:1" }, Queue());
        Assert.Equal(new[] { "1002:CF1002" }, QueueFile());
        Assert.True(On(tile, "DownLoadPanel") && !On(tile, "DownLoad"));

        // Delete turning on marks the download finished. The saved file must hold the server's
        // bundle byte for byte, the queue must be empty in memory and on disk, and the tile's
        // progress fill must be back at 0.
        RunUntil(() => On(tile, "Delete"));
        Assert.Equal(Bundle("1002"), Saved("1002").AbByte);
        Assert.Equal("1", Saved("1002").Version);
        Assert.Empty(Queue());
        Assert.Empty(QueueFile());
        Assert.False(On(tile, "DownLoadPanel"));
        Assert.Equal(0, tile.transform.Find("DownLoadPanel/FillArea").GetComponent<Image>().fillAmount);
        AssertNoExceptions();
    }

    [Fact]
    public void TheListWindowStopsDeletesAndStartsTheQueue()
    {
        var page = OpenLibrary();
        // 1001 starts at once and 1003 waits behind it, so the first row shows a slider and the
        // second row the waiting text.
        page.Item_Click(Tile(page, "1001"));
        page.Item_Click(Tile(page, "1003"));
        Headless.FindObject<PeiZhuanController>().ShowDownList();
        // The list window is reached through the root of its ButtonClick object, because its rows
        // and bottom buttons sit under that same UI root.
        var content = Root(Headless.FindObject<ButtonClick>().transform).Find("UI/Window/ScrollView/Viewport/Content");
        Func<string, Button> button = name => Root(content).Find("UI/Window/Bottom/" + name).GetComponent<Button>();
        Assert.Equal(new[] { "1001", "1003" }, content.Cast<Transform>().Select(r => r.name));
        Assert.True(content.GetChild(0).Find("Slider").gameObject.activeSelf);
        Assert.Equal("等待中...", content.GetChild(1).Find("State").GetComponent<Text>().text);
        Assert.True(button("StopBtn").gameObject.activeSelf && !button("StartBtn").gameObject.activeSelf);

        button("StopBtn").onClick.Invoke();
        // Stopping takes a few frames to apply; afterwards both entries are at state 0, and the
        // first tile shows Waiting.
        Headless.Step(5);
        Assert.Equal(new[] { "1001:0", "1003:0" }, Queue());
        Assert.Equal("等待中...", content.GetChild(0).Find("State").GetComponent<Text>().text);
        Assert.True(On(Tile(page, "1001"), "Waiting"));
        Assert.True(button("StartBtn").gameObject.activeSelf);

        // Deleting a row removes the entry from both the memory queue and DownList.xml, and the
        // tile goes back to its DownLoad badge.
        content.GetChild(1).Find("Edit/DeleteBtn").GetComponent<Button>().onClick.Invoke();
        Assert.Equal(new[] { "1001:0" }, Queue());
        Assert.Equal(new[] { "1001:KT1001" }, QueueFile());
        Assert.True(On(Tile(page, "1003"), "DownLoad"));

        button("StartBtn").onClick.Invoke();
        RunUntil(() => File.Exists(SceneFile("1001")));
        // One more frame lets the window drop the finished row; with the queue empty, Start and
        // Stop are both hidden, and the deleted 1003 was never saved.
        Headless.Step();
        Assert.Equal(0, content.childCount);
        Assert.False(button("StartBtn").gameObject.activeSelf || button("StopBtn").gameObject.activeSelf);
        Assert.True(On(Tile(page, "1001"), "Delete"));
        Assert.False(File.Exists(SceneFile("1003")));
        AssertNoExceptions();
    }

    [Fact]
    public void ASceneQueuedAfterTheListWindowOpenedDownloadsAndStopsWithoutARow()
    {
        var page = OpenLibrary();
        page.Item_Click(Tile(page, "1001"));
        Headless.FindObject<PeiZhuanController>().ShowDownList();
        var content = Root(Headless.FindObject<ButtonClick>().transform).Find("UI/Window/ScrollView/Viewport/Content");
        // Queued after the window opened, 1003 has no row in it: it downloads, and Stop stops it.
        page.Item_Click(Tile(page, "1003"));
        RunUntil(() => File.Exists(SceneFile("1001")));
        // By the time 1001 is saved, 1003 has started on its own, yet the window still has no row
        // for it.
        Assert.Equal(new[] { "1003:1" }, Queue());
        Assert.Equal(0, content.childCount);
        Root(content).Find("UI/Window/Bottom/StopBtn").GetComponent<Button>().onClick.Invoke();
        Headless.Step(5);
        Assert.Equal(new[] { "1003:0" }, Queue());
        Assert.Equal(0, content.childCount);
        Assert.True(On(Tile(page, "1003"), "Waiting"));
        AssertNoExceptions();
    }

    [Fact]
    public void AFailedDownloadIsMarkedAndQueuedAgain()
    {
        var page = OpenLibrary();
        // 1003's scene_url is pointed at gone.unity3d so that its download fails; the queue then
        // moves on to 1002.
        DataHelper.ExecuteNonQuery("update scenelist set scene_url='" + ServerUrl + "/files/scene/gone.unity3d' where id='1003'");
        page.Item_Click(Tile(page, "1003"));
        page.Item_Click(Tile(page, "1002"));
        RunUntil(() => File.Exists(SceneFile("1002")));
        Headless.Step(3);
        // After 1002 is saved, 1003 stays queued at -1 in memory and in the file, and its tile
        // shows Waiting.
        Assert.Equal(new[] { "1003:-1" }, Queue());
        Assert.Equal(new[] { "1003:WSJ1003" }, QueueFile());
        Assert.True(On(Tile(page, "1003"), "Waiting"));

        // Restarted from the list, it is tried again.
        DataHelper.ExecuteNonQuery("update scenelist set scene_url='" + ServerUrl + "/files/scene/1003.unity3d' where id='1003'");
        Headless.FindObject<PeiZhuanController>().ShowDownList();
        // The failed row is found through its delete button, which sits under Edit, two levels
        // below the row.
        var row = Headless.FindObjects<ButtonClick>().First(b => b.name == "DeleteBtn").transform.parent.parent;
        Assert.Equal("下载失败！", row.Find("State").GetComponent<Text>().text);
        Root(row).Find("UI/Window/Bottom/StartBtn").GetComponent<Button>().onClick.Invoke();
        RunUntil(() => File.Exists(SceneFile("1003")));
        // 1003 is saved with version 2, the version the scene list holds for it before the later
        // update to 3.
        Assert.Equal("2", Saved("1003").Version);
        AssertNoExceptions();
    }

    [Fact]
    public void ADownloadedSceneOpensAsARoomAndItsFileCanBeDeleted()
    {
        var page = OpenLibrary();
        var tile = Tile(page, "1002");
        page.Item_Click(tile);
        RunUntil(() => On(tile, "Delete"));
        // A second click on a downloaded tile opens it as a room; the library scene PeiZhuan stays
        // loaded and is recorded as the hidden scene.
        page.Item_Click(tile);
        RunUntil(() => SceneManager.GetSceneByName("CF1002").IsValid());
        Assert.True(SceneManager.GetSceneByName("PeiZhuan").IsValid());
        Assert.Equal(new[] { "CF1002", "PeiZhuan", "CF1002" }, new[] { PSBLoadProduct.ParentName, GlobalClass.HideSceneName, GlobalClass.OpenSceneName });
        // The room is loaded from the saved bytes, which equal the server's bundle.
        Assert.Equal(Bundle("1002"), PeiZhuanController.SceneTemp.bytes);
        // Opening counts a click: 1002's count goes from 5 to 6, and the server records exactly
        // one opening, with user and brand 65.
        RunUntil(() => GlobalClass.SceneClicks["1002"].ToString() == "6");
        Assert.Equal(("1002", User, "65"), server.Openings.Select(o => (o.SceneId, o.UserName, o.BrandId)).Single());

        // Deleting asks for confirmation first; after Ok the file is gone and the tile offers
        // download again.
        page.Delete_Click(tile);
        Assert.Equal("您确定要删除该场景文件吗", ShownMessage());
        PressOk();
        Assert.False(File.Exists(SceneFile("1002")));
        Assert.True(On(tile, "DownLoad") && !On(tile, "Delete"));
        AssertNoExceptionsInTheSceneList();
    }

    [Fact]
    public void AnUpdatedSceneIsOfferedAgainAndTheBigImageIsFetchedOnce()
    {
        var page = OpenLibrary();
        var tile = Tile(page, "1003");
        page.Item_Click(tile);
        RunUntil(() => On(tile, "Delete"));
        // A later sync brought version 3.
        DataHelper.ExecuteNonQuery("update scenelist set scene_version='3' where id='1003'");
        // A downloaded tile whose scene list version is now newer than its saved one asks to
        // update. After Ok the old file is deleted and downloaded again as version 3, and the room
        // is not opened.
        page.Item_Click(tile);
        Assert.Equal("该文件已经更新，是否需要更新？", WaitForMessage());
        PressOk();
        Assert.False(File.Exists(SceneFile("1003")));
        RunUntil(() => File.Exists(SceneFile("1003")));
        Assert.Equal("3", Saved("1003").Version);
        Assert.False(SceneManager.GetSceneByName("WSJ1003").IsValid());

        // The first request fetches the big image from the server into Temp; a second request for
        // 1002 makes no new showsceneimage post.
        page.ShowBigImage(Tile(page, "1002"));
        RunUntil(() => Headless.FindObject<uguiShowProduct>()?.ProductImage.sprite != null);
        Assert.Equal("型号：CF1002", Headless.FindObject<uguiShowProduct>().TitleText.text);
        Assert.Equal(File.ReadAllBytes(server.DataDir + "/sceneimage/1002.jpg"), File.ReadAllBytes(FilesPath + "/Temp/1002.jpg"));
        page.ShowBigImage(Tile(page, "1002"));
        Assert.Single(server.PostsOf("showsceneimage"));
        // For 1003 no image is found: a message is shown and nothing is written to Temp.
        page.ShowBigImage(tile);
        Assert.Equal("没有找到文件", WaitForMessage());
        Assert.False(File.Exists(FilesPath + "/Temp/1003.jpg"));
        AssertNoExceptions();
    }

    [Fact]
    public void TheRoomsSceneListFiltersOpensAnotherRoomAndDeletes()
    {
        var page = OpenLibrary();
        page.Item_Click(Tile(page, "1002"));
        RunUntil(() => On(Tile(page, "1002"), "Delete"));
        page.Item_Click(Tile(page, "1002"));
        RunUntil(() => Headless.FindObject<DIYSceneController>() != null);
        // One more frame is stepped before the room's controller is used.
        Headless.Step();
        var diy = Headless.FindObject<DIYSceneController>();
        diy.ShowScene();
        Assert.True(diy.ScenePanel.activeSelf);
        // The room's list has its own page, SPage, with the same default order as the library.
        Assert.Equal(new[] { "1003", "1002", "1001" }, Shown(diy.SPage));
        Assert.Equal(new[] { "31", "32" }, diy.ProductCateList.GetComponentsInChildren<Toggle>(true).Select(t => t.name));
        TapFilter(diy.ProductCateList, "31");
        Assert.Equal(new[] { "1002", "1001" }, Shown(diy.SPage));
        // After category 31 keeps 1002 and 1001, the downloaded view keeps only 1002 and the
        // not-downloaded view only 1001.
        Tap(diy.transform.Find("Load/DownLoad").GetComponent<Toggle>(), diy.LoadClassChange);
        Assert.Equal(new[] { "1002" }, Shown(diy.SPage));
        Tap(diy.transform.Find("Load/NotDownload").GetComponent<Toggle>(), diy.LoadClassChange);
        Assert.Equal(new[] { "1001" }, Shown(diy.SPage));

        var tile = Tile(diy.SPage, "1001");
        // A tile in the room's list downloads and then opens like a library tile; the new room
        // KT1001 records CF1002 as the room opened before it.
        diy.SPage.Item_Click(tile);
        RunUntil(() => File.Exists(SceneFile("1001")) && On(tile, "Delete"));
        diy.SPage.Item_Click(tile);
        RunUntil(() => SceneManager.GetSceneByName("KT1001").IsValid());
        Assert.Equal(new[] { "KT1001", "CF1002", "KT1001" }, new[] { PSBLoadProduct.ParentName, GlobalClass.ProOpenSceneName, GlobalClass.OpenSceneName });
        // The new room's own list, once the room left is unloaded.
        RunUntil(() => !diy);
        // Looked up again because the previous controller went away with the room that was
        // unloaded.
        diy = Headless.FindObject<DIYSceneController>();
        diy.ShowScene();

        Tap(diy.transform.Find("Load/DownLoad").GetComponent<Toggle>(), diy.LoadClassChange);
        Assert.Equal(new[] { "1002", "1001" }, Shown(diy.SPage));
        // Deleting from the downloaded view removes 1002 from the grid, and 1001 moves into the
        // slot 1002 held.
        diy.SPage.Delete_Click(Tile(diy.SPage, "1002"));
        PressOk();
        Assert.Equal(new[] { "1001" }, Shown(diy.SPage));
        // The tile moved up shows its own badges.
        Assert.False(On(Tile(diy.SPage, "1001"), "360Label"));
        Assert.False(File.Exists(SceneFile("1002")));
        AssertNoExceptionsInTheSceneList();
    }
}
