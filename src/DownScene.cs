/// <summary>
/// 下载队列中的一个场景：场景 Id、场景编号和状态（0 等待中，1 下载中，-1 下载失败）。
/// 值类型：DownSceneController 改了 State 之后会把它写回 HTList。
/// </summary>
public struct DownScene
{
    public string Id;
    public string SceneNumber;
    public int State;

    public DownScene(string id, string sceneNumber, int state)
    {
        Id = id;
        SceneNumber = sceneNumber;
        State = state;
    }
}
