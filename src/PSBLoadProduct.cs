/// <summary>
/// 当前打开的房间的场景编号：场景页打开房间时写入，方案保存为 psbparent，读取方案时还原。
/// </summary>
public static class PSBLoadProduct
{
    public static string ParentName;
}
