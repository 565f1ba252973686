using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 保存图片到相册。Off the device the album is the Pictures folder in the data folder.
/// </summary>
public static class ImageViewer
{
    /// <summary>
    /// 把 JPG 图片以 name 为名保存到相册，成功返回 true
    /// </summary>
    public static bool SaveImage(byte[] bytes, string name)
    {
        try
        {
            File.WriteAllBytes(GlobalClass.GetPath(GlobalClass.persistentDataPath + "/Pictures") + "/" + name + ".jpg", bytes);
            return true;
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
            return false;
        }
    }
}
