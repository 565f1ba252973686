/*
 * Builds a full-screen image viewer from a prefab: Show loads each ImageItem's file into a texture
 * and keeps the title of every image that loaded, in the same order, then hands the textures to
 * the Advertising slider. Update then writes the title at the slider's current Index each frame,
 * so Titles and Adv.Textures have to stay the same length and order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 全屏图片列表：左右滑动切换图片（Advertising），下方显示当前图片的说明。
/// </summary>
public class uguiShowImageList : MonoBehaviour
{
    /// <summary>
    /// 一张图片：说明文字和图片文件路径
    /// </summary>
    public class ImageItem
    {
        public string Title;
        public string ImagePath;

        public ImageItem(string title, string imagePath)
        {
            Title = title;
            ImagePath = imagePath;
        }
    }

    //图片滑动栏
    public Advertising Adv;
    //说明文字
    public Text TitleText;
    private List<string> Titles = new List<string>();

    /// <summary>
    /// 显示图片列表（ImageItem），从第一张开始；读不到的图片不显示
    /// </summary>
    public static void Show(ArrayList Items)
    {
        GameObject Display = Instantiate(Resources.Load("ShowImageListCanvas")) as GameObject;
        Display.name = "ShowImageListCanvas";
        uguiShowImageList View = Display.GetComponent<uguiShowImageList>();
        List<Texture2D> textures = new List<Texture2D>();
        // Items is a non-generic ArrayList, so foreach casts each element to ImageItem and throws
        // InvalidCastException on any other type.
        foreach (ImageItem item in Items)
        {
            Texture2D tex = ImageTool.LoadTexture2DByPath(item.ImagePath, false);
            // A file that fails to load is skipped together with its title, so items A, B
            // (unreadable), C give two textures with titles A and C at indices 0 and 1.
            if (tex != null)
            {
                textures.Add(tex);
                View.Titles.Add(item.Title);
            }
        }
        View.Adv.Textures = textures.ToArray();
        View.Adv.SetImages();
        View.UpdateTitle();
    }

    void Update()
    {
        UpdateTitle();
    }

    void UpdateTitle()
    {
        // The bound check keeps an Index past the last title from throwing; when every file
        // failed, Titles is empty and the text stays as it was.
        if (Adv.Index < Titles.Count)
        {
            TitleText.text = Titles[Adv.Index];
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close_Click()
    {
        Destroy(gameObject);
    }
}
