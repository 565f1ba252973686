using System.Collections.Generic;

/// <summary>
/// 数据工具
/// </summary>
public static class DataTools
{
    /// <summary>
    /// 是否已有这个名字的波打线
    /// </summary>
    public static bool ExistsName(List<BodaxianData> List, string Name)
    {
        return List.Exists(data => data.Name == Name);
    }
}
