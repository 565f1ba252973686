/*
 * Pairs an inlay image with the GameObject that shows it, holding both as Unity object references.
 */
using UnityEngine;

public struct PinhuaData
{
    public Texture2D Image;
    public GameObject PinhuaObject;

    public PinhuaData(Texture2D _image, GameObject _pinhuaObject)
    {
        Image = _image;
        PinhuaObject = _pinhuaObject;
    }
}
