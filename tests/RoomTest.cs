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
}
