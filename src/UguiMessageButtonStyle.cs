// 提示框按钮样式
public enum UguiMessageButtonStyle
{
    // 只有确定按钮
    Ok,
    // 确定和取消按钮
    OkAndCanel
}
