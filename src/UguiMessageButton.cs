// 提示框被点击的按钮
public enum UguiMessageButton
{
    // 确定
    Ok,
    // 取消
    Canel
}
