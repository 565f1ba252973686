using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Starts in an opened room: signed in, synced, the scene downloaded from the scene library and opened from its tile.
public abstract class RoomTest : SignedInTest
{
    protected BrandServerState Server;

    /// <summary>From Main to the scene library; downloads the scene and opens it as a room, then runs until its scripts have started.</summary>
    protected UIController OpenRoom(string id = "1002")
    {
        Server = StartServer();
        GlobalClass.SceneTypeNodes = null;
        SyncToMain().Menu_Click(new GameObject("PeiZhuan").AddComponent<Button>());
        RunUntil(() => Headless.FindObject<ScenePage>() != null && Headless.FindObject<ScenePage>().GameObjectItems.Any(t => t.name == id && t.activeSelf));
        var page = Headless.FindObject<ScenePage>();
        var tile = page.GameObjectItems.First(t => t.name == id);
        page.Item_Click(tile);
        RunUntil(() => tile.transform.Find("Delete").gameObject.activeSelf);
        page.Item_Click(tile);
        RunUntil(() => SceneManager.GetSceneByName(GlobalClass.OpenSceneName).IsValid() && UIController.UIObject != null);
        Headless.Step(5);
        return UIController.UIObject;
    }

    /// <summary>The list's entry of that name once the list holds it (Find would make a blank one).</summary>
    protected static Toggle Entry(Transform list, string name)
    {
        Headless.RunUntil(() => list.Cast<Transform>().Any(t => t.name == name));
        return list.Cast<Transform>().First(t => t.name == name).GetComponent<Toggle>();
    }

    /// <summary>Opens a bottom panel by its toggle, as the bottom bar does.</summary>
    protected static void OpenPanel(UIController ui, RectTransform button)
    {
        var tog = button.GetComponent<Toggle>();
        tog.isOn = true;
        ui.BottomButtonValueChange(tog);
    }

    protected static Toggle On(string name) { var t = new GameObject(name).AddComponent<Toggle>(); t.isOn = true; return t; }

    /// <summary>A click of the left button, read in the frame run.</summary>
    protected static void Click()
    {
        Input.ButtonsUp.Add(0);
        Headless.Step();
        Input.ButtonsUp.Clear();
    }
}
