/// <summary>
/// Bundles one video's id, name, image and video file, all set together by the constructor.
/// </summary>
public struct VideoData
{
    public string Id;
    public string Name;
    public string Image;
    public string VideoFile;
    public VideoData(string _id,string _name,string _image,string _videofile)
    {
        this.Id = _id;
        this.Name = _name;
        this.Image = _image;
        this.VideoFile = _videofile;
    }
}
