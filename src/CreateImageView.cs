/*
 * Builds a share picture. The QR code and title are shown on a canvas, and after the frame is
 * drawn, the centred screen area the size of View is read back. The canvas is destroyed and the
 * picture is passed to the callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 生成分享图片：二维码配上标题，显示一帧后截下这块屏幕，交给回调。
/// </summary>
public class CreateImageView : MonoBehaviour
{
    public RawImage QRImage;
    public Text Title;
    //要截取的区域
    public RectTransform View;

    public static void Creat(Texture2D QR, string title, Action<Texture2D> callback)
    {
        GameObject Display = Instantiate(Resources.Load("CreateImageViewCanvas")) as GameObject;
        Display.name = "CreateImageViewCanvas";
        CreateImageView view = Display.GetComponent<CreateImageView>();
        view.QRImage.texture = QR;
        view.Title.text = title;
        view.StartCoroutine(view.Capture(callback));
    }

    IEnumerator Capture(Action<Texture2D> callback)
    {
        // The view is read back from the screen once it has been drawn.
        yield return new WaitForEndOfFrame();
        // The capture is View's size capped at the screen and centred: an 800×1200 view on a
        // 1080×1920 screen is read from (140, 360).
        int width = Mathf.Min(Screen.width, Mathf.FloorToInt(View.sizeDelta.x));
        int height = Mathf.Min(Screen.height, Mathf.FloorToInt(View.sizeDelta.y));
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), 0, 0, false);
        texture.Apply();
        Destroy(gameObject);
        callback(texture);
    }
}
