using UnityEngine;
using ZXing;
using ZXing.QrCode;

/// <summary>
/// 二维码工具
/// </summary>
public static class QRTool
{
    //二维码图片大小
    const int Size = 256;

    /// <summary>
    /// 生成二维码图片
    /// </summary>
    /// <param name="text">二维码内容</param>
    /// <param name="margin">二维码四周的空白宽度(码元)</param>
    public static Texture2D CreatQRTextureForString(string text, int margin)
    {
        var writer = new BarcodeWriter
        {
            Format = BarcodeFormat.QR_CODE,
            Options = new QrCodeEncodingOptions
            {
                CharacterSet = "UTF-8",
                Height = Size,
                Width = Size,
                Margin = margin
            }
        };
        Texture2D tex = new Texture2D(Size, Size, TextureFormat.RGB24, false);
        tex.SetPixels32(writer.Write(text));
        tex.Apply();
        return tex;
    }
}
