/*
 * Bundles one scene's atdata fields. The constructor copies its ten arguments one to one into the
 * matching public fields and keeps the two array references as passed, without copying them.
 */
using System;

public class SceneAtData
{
    /**介绍
     * 1.这个类为了更好的将atdata的数据添加到场景列表中
     * 2.将造成添加场景列表时传入10个字符串参数现象彻底转变成 传入一个类
     **/
    public string Id;
    public string[] ProductIds;
    public string Title;
    public string Type;
    public string ImagePath;
    public string Space;
    public string Color;
    public string Style;
    public string Host;
    public string[] VRImages;
    public SceneAtData(string _id, string[] _productids, string _title, string _type, string _imagepath, string _space, string _color, string _style, string _host, string[] _vrimages)
    {
        this.Id= _id;
        this.ProductIds= _productids;
        this.Title= _title;
        this.Type= _type;
        this.ImagePath= _imagepath;
        this.Space= _space;
        this.Color= _color;
        this.Style= _style;
        this.Host= _host;
        this.VRImages = _vrimages;
    }
}
