using UnityEngine;

/// <summary>
/// 保存场景数据集合
/// </summary>
[System.Serializable]
public struct MySceneFile
{
    /// <summary>
    /// 压缩后的场景数据
    /// </summary>
    public byte[] AbByte;
    /// <summary>
    /// 版本号
    /// </summary>
    public string Version;

    /// <summary>
    /// The array is stored by reference. The struct is [Serializable], which BinaryFormatter in
    /// PressData requires.
    /// </summary>
    public MySceneFile(byte[] abbyte, string version)
    {
        AbByte = abbyte;
        Version = version;
    }

}
