using System.Collections;

/// <summary>
/// 产品收藏
/// </summary>
public static class ProductConllection
{
    //产品ID对应收藏ID
    public static Hashtable ConllectionList = new Hashtable();
}
