/*
 * Plain record of an id, title, image source and large image; ToString returns only the Id.
 */
using UnityEngine;

public struct ChamferZFData
{
    public string Id;
    public string Title;
    public string Src;
    public string BigImage;
    public ChamferZFData(string _id, string _title, string _src, string _bigimage)
    {
        Id = _id;
        Title = _title;
        Src = _src;
        BigImage = _bigimage;
    }

    public override string ToString()
    {
        return Id;
    }
}
