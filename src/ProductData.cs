/*
 * Holds a full product record: ids, type, names, image paths, size and page text, string arrays of
 * scenes, effects and videos, a new flag, a list of Xiaoguo strings and a list of PeiJian
 * accessories. ToString returns Id.
 */
using System.Collections.Generic;
using UnityEngine;

public struct ProductData
{
    public string Id;
    public string ParentId;
    public string Type;
    public string Title;
    public string Name;
    public string MinPath;
    public string PavPath;
    public string BigPath;
    public string Size;
    public string Ptitle;
    public string Page;
    public string DefaultVR;
    public string[] Scene;
    public string[] Effect;
    public string[] Video;
    public bool IsNew;
    public List<string> Xiaoguo;
    public List<PeiJian> Peijian;

    public ProductData(string id, string parentid, string type, string title, string name, string minpath, string pavpath,
        string bigpath, string size, string ptitle, string page, string defaultVR, string[] scene, string[] effect, string[] video,
        bool isnew, List<string> xiaoguo, List<PeiJian> peijian)
    {
        Id = id;
        ParentId = parentid;
        Type = type;
        Title = title;
        Name = name;
        MinPath = minpath;
        PavPath = pavpath;
        BigPath = bigpath;
        Size = size;
        Ptitle = ptitle;
        Page = page;
        DefaultVR = defaultVR;
        Scene = scene;
        Effect = effect;
        Video = video;
        IsNew = isnew;
        Xiaoguo = xiaoguo;
        Peijian = peijian;
    }
    public override string ToString()
    {
        return Id;
    }
    /// <summary>
    /// Strings come back empty and the arrays have length zero, but Xiaoguo and Peijian are null,
    /// so callers must check them before iterating.
    /// </summary>
    public static ProductData GetEmpty()
    {
        return new ProductData(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
            string.Empty, string.Empty, string.Empty, string.Empty, new string[0], new string[0], new string[0], false, null, null);
    }
}
/// <summary>
/// Accessory entry with image, name and size. As a class, an instance held in several Peijian lists
/// is shared, and ToString returns Name.
/// </summary>
public class PeiJian
{
    public string Image;
    public string Name;
    public string Size;

    public PeiJian(string image,string name,string size)
    {
        Image = image;
        Name = name;
        Size = size;
    }

    public override string ToString()
    {
        return Name;
    }
}
