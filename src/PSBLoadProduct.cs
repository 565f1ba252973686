/// <summary>
/// 打开的房间的场景编号（场景库打开房间时设置，随方案保存和还原）
/// </summary>
public static class PSBLoadProduct
{
    public static string ParentName = string.Empty;
}
