/*
 * Checks the sign-in sync against a local test server: the list request, every listed file
 * fetched, the scene table filled, the progress bar and the IsDown flag. The later tests restart
 * the app after a first sync. They check that only changed versions are fetched and unlisted files
 * removed, and that a failed file leaves IsDown at -1 until the next sign-in. The last checks that
 * with the server down the user stays on Login with a retry offer.
 */
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

public class SyncTests : SignedInTest
{
    /// <summary>
    /// Reads a file list: one note/xml element per file, with title as its path under FilesPath and
    /// a version.
    /// </summary>
    static XmlNodeList Listed(string path) { var doc = new XmlDocument(); doc.Load(path); return doc.SelectNodes("note/xml"); }

    [Fact]
    public void SyncDownloadsEveryListedFileFillsTheScenesAndOpensMain()
    {
        var server = StartServer();
        var login = SignIn();
        var progress = login.DownLoadProgress;
        StartDownFile(login);
        WaitForMain();

        var form = server.PostsOf("rlistxml").Single().Fields;
        Assert.Equal(new[] { "65", User, "androidphone" }, new[] { form["brandid"], form["username"], form["type"] });
        var listed = Listed(FilesPath + "/65/zips.xml");
        // Every file the server holds for brand 65, for this user and in help must appear exactly
        // once in the list.
        int files = Directory.GetFiles(server.DataDir + "/65", "*", SearchOption.AllDirectories).Length
            + Directory.GetFiles(server.DataDir + "/user/" + User, "*", SearchOption.AllDirectories).Length
            + Directory.GetFiles(server.DataDir + "/help").Length;
        Assert.Equal(files, listed.Count);
        foreach (XmlNode node in listed)
            Assert.True(File.Exists(FilesPath + "/" + node.Attributes["title"].Value), node.Attributes["title"].Value);
        Assert.Equal(File.ReadAllBytes(server.DataDir + "/65/MainLogo.png"), File.ReadAllBytes(FilesPath + "/65/MainLogo.png"));
        // The downloaded VR scene xml names the server's brand vr folder as its host.
        Assert.Contains("host=\"" + ServerUrl + "/files/65/vr/\"", File.ReadAllText(FilesPath + "/65/xml/changjing.xml"));
        Assert.False(File.Exists(FilesPath + "/65/temp/zips.xml"));

        Assert.Equal(3, DataHelper.GetSceneClick().Rows.Count);
        var row = DataHelper.SelectSceneBySceneId("1002").Rows[0];
        Assert.Equal(new[] { "CF1002", "scene/1002.unity3d", ServerUrl + "/files/scene/1002.unity3d", "31,32", "5" },
            new[] { "scene_number", "scene_path", "scene_url", "product_cate", "scene_clicksum" }.Select(c => row[c].ToString()));

        // The bar's maximum is one step per listed file plus four more, and it is full once Main
        // opens.
        Assert.Equal(files + 3 + 1, progress.MaxValue);
        Assert.Equal(progress.MaxValue, progress.SliderValue);
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("IsDown"));
        AssertNoExceptions();
    }

    [Fact]
    public void SecondSyncFetchesChangedVersionsOnlyAndDropsUnlistedFiles()
    {
        var server = StartServer();
        SyncToMain();
        Restart();
        var login = SignIn();
        // Local files are changed before the second sync. video.xml gets a newer server version
        // and is replaced, and effect.xml keeps its listed version, so its local text is left as
        // is. A file absent from the list is deleted, and a downloaded room in the scene folder is
        // kept.
        File.WriteAllText(FilesPath + "/65/xml/video.xml", "old");
        File.WriteAllText(FilesPath + "/65/xml/effect.xml", "unchanged");
        File.WriteAllText(FilesPath + "/65/uploadfile/gone.png", "removed on the server");
        File.WriteAllText(GlobalClass.GetScene_Path() + "/1001.unity3d", "a downloaded room");
        server.FileVersions["65/xml/video.xml"] = "2";
        StartDownFile(login);
        WaitForMain();

        Assert.Contains("<note>", File.ReadAllText(FilesPath + "/65/xml/video.xml"));
        Assert.Equal("unchanged", File.ReadAllText(FilesPath + "/65/xml/effect.xml"));
        Assert.False(File.Exists(FilesPath + "/65/uploadfile/gone.png"));
        Assert.True(File.Exists(FilesPath + "/scene/1001.unity3d"));
        Assert.Equal("2", Listed(FilesPath + "/65/zips.xml").Cast<XmlNode>()
            .Single(n => n.Attributes["title"].Value == "65/xml/video.xml").Attributes["version"].Value);
        Assert.Equal(3, DataHelper.GetSceneClick().Rows.Count);
        AssertNoExceptions();
    }

    [Fact]
    public void AFileThatFailsToDownloadLeavesTheSyncToBeDoneAgain()
    {
        var server = StartServer();
        SyncToMain();
        server.FileVersions["65/xml/video.xml"] = "2";
        Restart();
        var login = SignIn();
        File.WriteAllText(FilesPath + "/65/xml/video.xml", "old");
        // The disk refuses the new copy: a folder stands where its temporary file goes.
        Directory.CreateDirectory(FilesPath + "/65/xml/video.xml.tmp");
        StartDownFile(login);
        // The sync thread runs in real time, so each poll sleeps briefly until the failure message
        // appears.
        RunUntil(() => { System.Threading.Thread.Sleep(5); return MessageBox() != null; });
        Assert.Equal("部分文件下载失败，下次登录时将重新同步", ShownMessage());
        // IsDown at -1 marks the sync as unfinished, and the old video.xml stays in place.
        Assert.Equal(-1, UnityEngine.PlayerPrefs.GetInt("IsDown"));
        Assert.Equal("old", File.ReadAllText(FilesPath + "/65/xml/video.xml"));
        PressOk();
        WaitForMain();

        // The next sync fetches it.
        Restart();
        // With the blocking folder removed, the next sign-in fetches the file and sets IsDown to
        // 1.
        Directory.Delete(FilesPath + "/65/xml/video.xml.tmp");
        StartDownFile(SignIn());
        WaitForMain();
        Assert.Contains("<note>", File.ReadAllText(FilesPath + "/65/xml/video.xml"));
        Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("IsDown"));
        AssertNoExceptions();
    }

    [Fact]
    public void WithTheServerDownTheListFailsAndOffersARetry()
    {
        ServerDown();
        var login = SignIn();
        StartDownFile(login);
        // Ok retries the list request, which fails again with the same offer, and the app stays on
        // Login.
        Assert.Equal("获取配置文件失败，是否需要重试", WaitForMessage());
        PressOk();
        Assert.Equal("获取配置文件失败，是否需要重试", WaitForMessage());
        Assert.Equal("Login", ActiveScene());
    }
}
