using System;
using System.IO;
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
        Registration.RegisterAll();
        Headless.Log.Clear();
        Headless.Exceptions.Clear();
        UguiMessageBox.IsShow = false;
    }

    public virtual void Dispose() { Headless.Reset(); }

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
