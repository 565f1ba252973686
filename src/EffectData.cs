/*
 * Holds an effect's id, name, thumbnail image and list of large images; the list is kept by
 * reference.
 */
using System.Collections.Generic;

public struct EffectData
{
	public string Id;
	public string Name;
    public string Image;

    public List<string> BigImages;

    public EffectData(string _id, string _name, string _image,List<string> _bigimages) {
        Id = _id;
        Name = _name;
        Image = _image;
        BigImages = _bigimages;
    }
}
