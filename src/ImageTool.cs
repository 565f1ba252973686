using System.IO;
using UnityEngine;

/// <summary>
/// 图片工具：从文件加载纹理和精灵。The other image helpers (ApplyTextureByTexture,
/// ApplyTextureOfMips, PinhuaScale, ApplyTextureByScale) are in GlobalClass.
/// The mipmap flag gives the loaded texture a mip chain.
/// </summary>
public static class ImageTool
{
    /// <summary>
    /// 加载图片文件为纹理；文件不存在或不是 PNG/JPEG 时返回 null
    /// </summary>
    public static Texture2D LoadTexture2DByPath(string path, bool mipmap)
    {
        if (!File.Exists(path))
            return null;
        Texture2D texture = new Texture2D(2, 2, TextureFormat.RGBA32, mipmap);
        if (!texture.LoadImage(File.ReadAllBytes(path)))
            return null;
        texture.name = Path.GetFileNameWithoutExtension(path);
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// 加载图片文件为精灵（整张图）
    /// </summary>
    public static Sprite LoadSpritByPath(string path)
    {
        return LoadSpritByPath(path, false);
    }

    public static Sprite LoadSpritByPath(string path, bool mipmap)
    {
        Texture2D texture = LoadTexture2DByPath(path, mipmap);
        if (texture == null)
            return null;
        return CreatSprite(texture);
    }

    /// <summary>
    /// 加载图片文件并缩放到 width x height 之内（保持宽高比）
    /// </summary>
    public static Sprite LoadSpritByPath(string path, int width, int height, bool mipmap)
    {
        Texture2D texture = LoadTexture2DByPath(path, false);
        if (texture == null)
            return null;
        return LoadSpritSelfZoomByPath(texture, width, height, true, false, mipmap);
    }

    /// <summary>
    /// 把纹理缩放为精灵：keepAspect 时缩放到 width x height 之内并保持宽高比，否则正好缩放到
    /// width x height；zoomWithScreen 时在宽于 1024 的屏幕上尺寸加倍（同 GlobalClass.CreatSprite）。
    /// </summary>
    public static Sprite LoadSpritSelfZoomByPath(Texture2D tex, int width, int height, bool keepAspect, bool zoomWithScreen, bool mipmap)
    {
        if (zoomWithScreen && Screen.width > 1024)
        {
            width *= 2;
            height *= 2;
        }
        if (keepAspect)
        {
            if ((float)tex.width / tex.height >= (float)width / height)
            {
                height = Mathf.Max(1, Mathf.FloorToInt((float)tex.height * width / tex.width));
            }
            else
            {
                width = Mathf.Max(1, Mathf.FloorToInt((float)tex.width * height / tex.height));
            }
        }
        return CreatSprite(GlobalClass.ApplyTextureByScale(tex, width, height, mipmap));
    }

    /// <summary>
    /// 用整张纹理创建精灵（不缩放）
    /// </summary>
    public static Sprite CreatSprite(Texture2D tex)
    {
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// 按拼花比例（GlobalClass.PinhuaScale）缩放纹理，带 mipmap，保留纹理名
    /// </summary>
    public static Texture2D ZoomPinHuaTexture(Texture2D tex)
    {
        return GlobalClass.ApplyTextureByTextureOfMips(tex);
    }
}
