/*
 * Describes one editable product entry: id, name, three image paths, type, parent id and name, and
 * size, all kept as strings.
 */
using UnityEngine;

public struct EditProductData
{
    public string Id;
    public string Name;
    public string MinImage;
    public string PutieImage;
    public string BigImage;
    public string Type;
    public string ParentId;
    public string Size;
    public string ParentName;
    /// <summary>
    /// Arguments run in a different order from the fields, with parent name eighth and size ninth,
    /// so a caller swapping them stores the values in the wrong fields.
    /// </summary>
    public EditProductData(string _id, string _name, string _minimage, string _putieimage, string _bigimage, string _type, string _parendid, string _parentname, string _size)
    {
        Id = _id;
        Name = _name;
        MinImage = _minimage;
        PutieImage = _putieimage;
        BigImage = _bigimage;
        Type = _type;
        ParentId = _parendid;
        ParentName = _parentname;
        Size = _size;
    }
    public override string ToString()
    {
        return Id;
    }
}
