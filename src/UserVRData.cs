/// <summary>
/// Holds one user VR record (id, scene number, creation time, image and url), all set by the
/// constructor. ToString returns only the Id.
/// </summary>
public struct UserVRData
{
    public string Id;
    public string SceneNumber;
    public string CreatTime;
    public string Image;
    public string Url;
    public UserVRData(string _id,string _scenenumber,string _creattime,string _image,string _url)
    {
        this.Id = _id;
        this.SceneNumber = _scenenumber;
        this.CreatTime = _creattime;
        this.Image = _image;
        this.Url = _url;
    }
    public override string ToString()
    {
        return this.Id;
    }
}
