/// <summary>
/// 画波打线的工具
/// </summary>
public enum ToolsState
{
    None,
    Brush,
    Delete,
    Rotate,
    Move
}
