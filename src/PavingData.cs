/*
 * Describes a paving entry with its id, parent id, title, thumbnail and image list. Being a class
 * rather than a struct, every assignment shares one instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PavingData
{
    public string Id;
    public string ParentId;
    public string Title;
    public string MinImage;

    public List<string> Images;

    public PavingData(string id, string parentid, string title, string minimage, List<string> images)
    {
        Id = id;
        ParentId = parentid;
        Title = title;
        MinImage = minimage;
        Images = images;
    }
}
