/*
 * Turns a string into a QR code texture using ZXing. Both public overloads go to CreatQRTexture,
 * which encodes the text as UTF-8 in a 256 by 256 code and copies the pixels into a new RGB24
 * texture.
 */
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
        return CreatQRTexture(text, margin, false);
    }

    /// <summary>
    /// 生成二维码图片
    /// </summary>
    /// <param name="text">二维码内容</param>
    /// <param name="margin">四周是否留出标准的空白（4码元）</param>
    /// <param name="mipmap">纹理是否带 mipmap</param>
    public static Texture2D CreatQRTextureForString(string text, bool margin, bool mipmap)
    {
        // true gives a margin of 4 modules, false gives none.
        return CreatQRTexture(text, margin ? 4 : 0, mipmap);
    }

    static Texture2D CreatQRTexture(string text, int margin, bool mipmap)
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
        Texture2D tex = new Texture2D(Size, Size, TextureFormat.RGB24, mipmap);
        // The writer returns Width times Height pixels, 65536 here, which matches the texture
        // size. Apply uploads them.
        tex.SetPixels32(writer.Write(text));
        tex.Apply();
        return tex;
    }
}
