/// <summary>
/// 拼花种类：一圈波打线（ph01）、两圈波打线（ph02）或单体拼花
/// </summary>
public enum PinhuaType
{
    oneBodaxian,
    twoBodaxian,
    monomer
}
