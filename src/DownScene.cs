/// <summary>
/// 下载队列中的一个场景：Id、场景编号和状态（0 等待，1 下载中，-1 失败）
/// </summary>
public struct DownScene
{
    public string Id;
    public string SceneNumber;
    public int State;

    public DownScene(string _id, string _sceneNumber, int _state)
    {
        Id = _id;
        SceneNumber = _sceneNumber;
        State = _state;
    }
}
