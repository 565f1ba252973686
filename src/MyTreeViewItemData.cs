/// <summary>
/// 树形菜单项数据
/// </summary>
public class MyTreeViewItemData
{
    public string Id;
    public string ParentId;
    public string Title;

    /// <summary>
    /// Stores the three values as given, with no check for null or empty.
    /// </summary>
    public MyTreeViewItemData(string id, string parentId, string title)
    {
        Id = id;
        ParentId = parentId;
        Title = title;
    }
}
