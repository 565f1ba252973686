/*
 * Opens a full-screen viewer for one picture with a title, given either as a Sprite or as an image
 * file loaded by URL. The static Init holds the single open viewer: Open destroys any earlier one
 * before instantiating the prefab. Close_Click clears Init only when the viewer closing is Init,
 * so a late close of a viewer that was already replaced does not lose track of the newer one.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// 全屏图片查看
public class uguiShowProduct : MonoBehaviour
{
    // 图片
    public Image ProductImage;
    // 说明文字
    public Text TitleText;
    private static uguiShowProduct Init;

    static uguiShowProduct Open(string title)
    {
        // Only one viewer at a time: a newer one replaces the open one.
        if (Init != null)
            Destroy(Init.gameObject);
        GameObject Display = Instantiate(Resources.Load("ShowProductCanvas")) as GameObject;
        Display.name = "ShowProductCanvas";
        Init = Display.GetComponent<uguiShowProduct>();
        Init.TitleText.text = title;
        Init.ProductImage.preserveAspect = true;
        return Init;
    }

    /// <summary>
    /// 显示图片
    /// </summary>
    public static void Show(Sprite sprite, string title)
    {
        Open(title).ProductImage.sprite = sprite;
    }

    /// <summary>
    /// 显示图片文件（file:// 地址）
    /// </summary>
    public static void Show(string url, string title)
    {
        uguiShowProduct Viewer = Open(title);
        Viewer.StartCoroutine(Viewer.LoadImage(url));
    }

    IEnumerator LoadImage(string url)
    {
        using (WWW LoadTexture = new WWW(url))
        {
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                Texture2D tex = LoadTexture.texture;
                // The sprite covers the whole texture and is pivoted at its centre;
                // preserveAspect, set in Open, keeps the texture's proportions on screen.
                ProductImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            }
            else
            {
                // The viewer closes itself before the message box appears, so a file that fails to
                // load leaves no empty viewer behind.
                Close_Click();
                UguiMessageBox.Show("提示", "图片加载失败");
            }
        }
    }

    /// <summary>
    /// 关闭（界面上的关闭按钮）
    /// </summary>
    public void Close_Click()
    {
        if (Init == this)
            Init = null;
        Destroy(gameObject);
    }
}
