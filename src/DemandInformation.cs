/// <summary>
/// DemandInformation:实体类
/// </summary>
public struct DemandInformation
{
    /// <summary>
    /// 需求数据实体，所有字段都以字符串保存；构造函数按参数顺序逐一赋值，包括状态。
    /// </summary>
    public DemandInformation(string demand_number, string scene_image, string scene_number, string scene_style, string putintheposition, string putinthepositioninformation, string state, string products)
    {
        Demand_Number = demand_number;
        Scene_Image = scene_image;
        Scene_Number = scene_number;
        Scene_Style = scene_style;
        PutInThePosition = putintheposition;
        PutInThePositionInformation = putinthepositioninformation;
        State = state;
        Products = products;
    }

    /// <summary>
    /// 需求编号
    /// </summary>
    public string Demand_Number;

    /// <summary>
    /// 场景图片
    /// </summary>
    public string Scene_Image;

    /// <summary>
    /// 场景编号
    /// </summary>
    public string Scene_Number;

    /// <summary>
    /// 场景风格
    /// </summary>
    public string Scene_Style;

    /// <summary>
    /// 投放地点
    /// </summary>
    public string PutInThePosition;

    /// <summary>
    /// 投放地点信息
    /// </summary>
    public string PutInThePositionInformation;

    /// <summary>
    /// 状态
    /// </summary>
    public string State;

    /// <summary>
    /// 商品名称及链接
    /// </summary>
    public string Products;

}
