using System;


/// <summary>
/// Value record for one scene row; strings stay as read, so Istour and Area are not parsed here.
/// </summary>
public struct SceneData
{
    /// <summary>
    /// 场景编号
    /// </summary>
    public  string Scene_Number;
    /// <summary>
    /// 场景封面（缩略图）
    /// </summary>
    public  string Scene_Image;
    /// <summary>
    /// 场景 工程文件夹路径
    /// </summary>
    public  string Scene_Path;
    /// <summary>
    /// 场景 ID
    /// </summary>
    public  string Scene_ID;
    /// <summary>
    /// 场景 是否是全景漫游 （‘0’ 普通场景、‘1’ 全景漫游、‘2’ 迷你空间）
    /// </summary>
    public  string Istour;
    /// <summary>
    /// 场景实际面积
    /// </summary>
    public  string Area;
    /// <summary>
    /// 场景描述
    /// </summary>
    public  string Scene_Text;
    /// <summary>
    /// 场景类型   1：正常场景；2：基础场景；3：量房模式；4：测风格场景；5：测场景名称场景；20：现场功能场景
    /// </summary>
    public int Type;
    /// <summary>
    /// 场景版本
    /// </summary>
    public string Version;

    public SceneData(string id,string number, string image, string path, string istour, string area,string text,  int type, string  version)
    {
        Scene_ID = id;
        Scene_Number = number;
        Scene_Image = image;
        Scene_Path = path;
        Istour = istour;
        Area = area;
        Scene_Text = text;
        Type = type;
        Version =version;
    }
    /// <summary>
    /// Short form for callers without text, type or version: those fall back to empty strings and
    /// Type 0.
    /// </summary>
    public SceneData(string id, string number, string image, string path, string istour, string area)
    {
        Scene_ID = id;
        Scene_Number = number;
        Scene_Image = image;
        Scene_Path = path;
        Istour = istour;
        Area = area;
        Scene_Text = string.Empty;
        Type =0;
        Version = string.Empty;
    }
    /// <summary>
    /// Ignores this instance and returns a record whose fields are all empty strings.
    /// </summary>
    public SceneData GetEmpty()
    {
        return new SceneData(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }
    /// <summary>
    /// Only the ID is printed, so two records with the same ID look alike in logs.
    /// </summary>
    public override string ToString()
    {
        return Scene_ID;
    }
}
