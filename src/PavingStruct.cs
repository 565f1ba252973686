/// <summary>
/// 一个面的铺贴记录：纹理（JPG）、名字、缩放、偏移和砖缝，撤消和还原时写回这个面。
/// Vectors and the colour are kept as their ToString text.
/// </summary>
public class PavingStruct
{
    public string ModeName;
    public string ModeLocalScale;
    public byte[] MainTexture;
    public string MainTextureName;
    public string PavingPropertie;
    public float OpenZF;
    public string MainTextureScale;
    public string MainTextureOffset;
    public float ZFWidth;
    public float ZFType;
    public float TypeWidth;
    public float TypeDirection;
    public string ZFColor;
    public string ZhuanFeng;
}
