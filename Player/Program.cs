// The host's part: registers the app's scenes and prefabs, loads the first scene and runs the frame loop until the app quits.
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        Registration.RegisterAll();
        SceneManager.LoadScene("Load");
        while (!Headless.QuitRequested)
        {
            Headless.Step();
            Thread.Sleep((int)(Headless.FrameTime * 1000));
        }
    }
}
