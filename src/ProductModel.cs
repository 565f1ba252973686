/// <summary>
/// 点击房间的面时做什么：铺贴所选产品，或在面上创建创意铺贴
/// </summary>
public enum ProductModel
{
    Paving,
    Creat
}
