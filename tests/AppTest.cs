using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine stand-in and the app keep static state: tests run one at a time, each from a fresh engine and an empty data folder.
public abstract class AppTest : IDisposable
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "showroom-tests-" + Environment.ProcessId);

    [ModuleInitializer]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("HEADLESS_DATA_PATH", Path.Combine(DataPath, "data"));
        Environment.SetEnvironmentVariable("HEADLESS_CACHE_PATH", Path.Combine(DataPath, "cache"));
        Environment.SetEnvironmentVariable("HEADLESS_QUIET", "1");
    }

    protected AppTest()
    {
        Headless.Reset();
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        Directory.CreateDirectory(Application.persistentDataPath);
        Directory.CreateDirectory(Application.temporaryCachePath);
        Headless.Log.Clear();
        Headless.Exceptions.Clear();
        Restart();
    }

    /// <summary>Quits the app and starts the engine again, keeping the data folder.</summary>
    protected static void Restart()
    {
        Headless.Reset();
        Registration.RegisterAll();
        UguiMessageBox.IsShow = false;
        PlanController.IsLoadPlan = false;
    }

    WebApplication server;
    protected string ServerUrl;

    /// <summary>Starts the brand's server stand-in on this machine and names it in the data folder's Server file.</summary>
    protected BrandServerState StartServer()
    {
        server = BrandServer.Start("http://127.0.0.1:0");
        ServerUrl = BrandServer.Address(server);
        File.WriteAllText(Path.Combine(GlobalClass.persistentDataPath, "Server"), ServerUrl);
        return BrandServer.State(server);
    }

    /// <summary>Stops the server stand-in, as a dropped connection would.</summary>
    protected void StopServer()
    {
        server.StopAsync().Wait();
        server = null;
    }

    /// <summary>A Server file naming an address where nothing answers.</summary>
    protected void ServerDown()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        ServerUrl = "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        File.WriteAllText(Path.Combine(GlobalClass.persistentDataPath, "Server"), ServerUrl);
    }

    /// <summary>Starts the app as the Player does, from the Load scene, and runs it to the login screen.</summary>
    protected LoginController StartApp()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Load");
        RunUntil(() => LoginController.Init != null && Headless.FrameCount > 2);
        Headless.Step(2);
        return LoginController.Init;
    }

    public virtual void Dispose()
    {
        Headless.Reset();
        if (server != null) server.StopAsync().Wait();
    }

    /// <summary>The message of the open message box, or null.</summary>
    protected static string ShownMessage()
    {
        var box = MessageBox();
        return box != null ? box.Message.text : null;
    }

    /// <summary>Runs until a message box shows, and gives its text.</summary>
    protected static string WaitForMessage(int maxFrames = 2000)
    {
        RunUntil(() => MessageBox() != null, maxFrames);
        return ShownMessage();
    }

    /// <summary>Presses the open box's Ok and runs until it is gone.</summary>
    protected static void PressOk()
    {
        MessageBox().OkButton_Click();
        RunUntil(() => MessageBox() == null);
    }

    /// <summary>Runs frames until the condition holds, failing the test if it does not.</summary>
    protected static void RunUntil(Func<bool> condition, int maxFrames = 2000)
    {
        Assert.True(Headless.RunUntil(condition, maxFrames), "condition not reached; log:\n" + string.Join("\n", Headless.Log));
    }

    protected static void AssertNoExceptions()
    {
        Assert.True(Headless.Exceptions.Count == 0, string.Join("\n", Headless.Exceptions));
    }

    /// <summary>The open message box, or null.</summary>
    protected static UguiMessageBox MessageBox()
    {
        var go = Headless.FindObject<UguiMessageBox>();
        return go;
    }
}
