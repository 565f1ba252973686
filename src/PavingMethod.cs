/// <summary>
/// 铺贴方式：常规铺贴或不规则铺贴
/// </summary>
public enum PavingMethod
{
    Convention,
    Irregular
}
