/// <summary>
/// 组合铺贴的类型：花片，或转角波打线
/// </summary>
public enum CombinationType
{
    huapian,
    zjbdx
}
