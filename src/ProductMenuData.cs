/*
 * Menu entry with id, name, parent id, Prodiy and type; ToString returns Id.
 */
using UnityEngine;

public struct ProductMenuData
{
    public string Id;
    public string Name;
    public string ParentId;
    public string Prodiy;
    public string Type;
    public ProductMenuData(string _id, string _name, string _parentid, string _prodiy, string _type)
    {
        Id = _id;
        Name = _name;
        ParentId = _parentid;
        Prodiy = _prodiy;
        Type = _type;
    }
    public override string ToString()
    {
        return Id;
    }
    /// <summary>
    /// Every field is an empty string, unlike default(ProductMenuData), whose fields are null.
    /// </summary>
    public static ProductMenuData GetEmpty()
    {
        return new ProductMenuData(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
    }
}
