/*
 * Loads an image file into a UI Image on demand and releases it when it is no longer wanted.
 * Setting IsLoadImage to true starts the LoadFile coroutine unless a load was already requested.
 * LoadFile fetches ImagePath, turns the texture into a sprite using Size, and shows the image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 将图片变为Item用来控制 图片是否显示 与 是否加载
/// </summary>
public class ImageItem : MonoBehaviour {
    bool _isLoadImage = false;
    public bool IsLoadImage {
        get { return _isLoadImage; }
        set {
            if (value)
            {
                if (!_isLoadImage)
                    StartCoroutine("LoadFile");
            }
            else
            {
                // Turning off stops a load still running, drops the sprite and hides the image, so
                // it can be loaded again later.
                StopCoroutine("LoadFile");
                ImageBase.GetComponent<Image>().sprite = null;
                ImageBase.gameObject.SetActive(false);
            }
            // The flag is stored after the branch, so the check above sees the previous value, and
            // setting true twice starts only one load.
            _isLoadImage = value;

        }
    }
    /// <summary>
    /// Not saved with the component, so it must be assigned in code before IsLoadImage is set to
    /// true.
    /// </summary>
    [System.NonSerialized]
    public string ImagePath;
    public Image ImageBase;
    public Vector2 Size;
    IEnumerator LoadFile()
    {
        WWW Load = new WWW(ImagePath);
        yield return Load;
        if (string.IsNullOrEmpty(Load.error))
        {

            // Size is floored before it is passed on; for example, (120.7, 80.2) becomes 120 and
            // 80.
            ImageBase.GetComponent<Image>().sprite = GlobalClass.CreatSprite(Load.texture, Mathf.FloorToInt(Size.x), Mathf.FloorToInt(Size.y));
            ImageBase.gameObject.SetActive(true);
            Load.Dispose();
            Load = null;
        }
        else
        {
            // On failure the image is still shown, with whatever sprite it already had.
            ImageBase.gameObject.SetActive(true);
            Debug.Log(Load.error);
            Load.Dispose();
        }
        
    }
}
