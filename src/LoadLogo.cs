/*
 * On start, picks a logo file name according to Type and appends it to the brand folder path. If
 * that file exists, the Image's sprite is replaced with it. Otherwise the Image keeps the sprite
 * it already had.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class LoadLogo : MonoBehaviour
{
    public enum LogoType
    {
        MainMenu,
        Main,
        DIY
    }

    public Image LogoImage;
    /// <summary>
    /// Defaults to Main, which selects MainLogo.png.
    /// </summary>
    public LogoType Type = LogoType.Main;
    // Use this for initialization
    void Start()
    {
        string LogoPath = GlobalClass.GetBrand_FilePath();
        switch (Type)
        {
            case LogoType.Main:
                LogoPath += "/MainLogo.png";
                break;
            case LogoType.DIY:
                LogoPath += "/DIYLogo.png";
                break;
            case LogoType.MainMenu:
                LogoPath += "/MenuLogo.png";
                break;
        }

        if (File.Exists(LogoPath))
        {
            LogoImage.sprite = ImageTool.LoadSpritByPath(LogoPath, true);
        }
    }
}
