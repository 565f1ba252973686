/*
 * Lists pattern images for a chosen category and hands them to one of two list views. Three toggle
 * handlers each change one piece of state: the category in type, the all-or-saved switch IsAll, or
 * the combination sub-choice IsZjbdx. Each handler then calls GetModeList to rebuild the list.
 * GetModeList maps the category to an image folder and a type tag, and shows the matching panels.
 * It builds ModeItem entries either from every .jpg in the folder not yet saved or from the saved
 * records for that tag, and passes them to RectangleList or SquarePage.
 */
using System;
using System.Collections;
using DG.Tweening;
using System.Data;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// One list entry: the image name without extension, the image's full path, and the type tag used
/// for saved records.
/// </summary>
public struct ModeItem
{
    public string  Mode_Name, Mode_Ipath,Mode_Type;
    public ModeItem(string mode_name,string mode_ipath,string mode_type)
    {
        Mode_Name = mode_name;
        Mode_Ipath = mode_ipath;
        Mode_Type = mode_type;
    }
}

public class ModeManagement : MonoBehaviour
{
    /// <summary>
    /// Category matched in GetModeList. It takes the name of the category toggle last turned on and
    /// starts as Convention.
    /// </summary>
    private string type="Convention";
    /// <summary>
    /// True lists the folder's images, false lists only saved ones.
    /// </summary>
    private bool IsAll = true;
    //菜单加载面板
    public GameObject BottomObject, SquareObject, RectangleObject,CombinationMenuObject;
    /// <summary>
    /// Chooses between the two combination sub-lists, and only matters while type is Combination.
    /// </summary>
    private bool IsZjbdx = false;
    #region UnityMethod
    void Start ()
    {
        GetModeList();
	}
    #endregion
    #region UserDefineMethod
    public void ChangeModeType(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            type = Tog.name;
            GetModeList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    public void ChangeSet(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "All":
                    IsAll = true;
                    break;
                case "IsSelect":
                    IsAll = false;
                    break;
                default:
                    break;
            }
            GetModeList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    public void CombinationType(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "huapian":
                    IsZjbdx = false;
                    break;
                case "zjbdx":
                    IsZjbdx = true;
                    break;
            }
            GetModeList();
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// 加载模型列表
    /// </summary>
    public void GetModeList()
    {
        string Mode_IPath = string.Empty;
        string Mode_Type = string.Empty;
        // Only Combination shows the combination menu, using the rectangle panel for zjbdx and the
        // square panel otherwise. The other three categories hide that menu and use the square
        // panel.
        switch (type)
        {
            case "Combination":
                CombinationMenuObject.SetActive(true);
                if (IsZjbdx)
                {
                    SquareObject.SetActive(false);
                    RectangleObject.SetActive(true);
                    Mode_IPath = GlobalClass.GetZjbdxImage_Path();
                    Mode_Type = "Combination-zjbdx";
                }
                else
                {
                    SquareObject.SetActive(true);
                    RectangleObject.SetActive(false);
                    Mode_IPath = GlobalClass.GetHuapianImage_Path();
                    Mode_Type = "Combination-huapian";
                }
                break;
            case "Convention":
                Mode_IPath = GlobalClass.GetConventionImage_Path();
                CombinationMenuObject.SetActive(false);
                SquareObject.SetActive(true);
                RectangleObject.SetActive(false);
                Mode_Type = "Convention";
                break;
            case "Irregular":
                Mode_IPath = GlobalClass.GetIrregularImage_Path();
                CombinationMenuObject.SetActive(false);
                SquareObject.SetActive(true);
                RectangleObject.SetActive(false);
                Mode_Type = "Irregular";
                break;
            case "Pinhua":
                Mode_IPath = GlobalClass.GetPinhuaImage_Path();
                CombinationMenuObject.SetActive(false);
                SquareObject.SetActive(true);
                RectangleObject.SetActive(false);
                Mode_Type = "Pinhua";
                break;
            default:
                break;
        }
        if (IsAll)
        {
            //全部
            FileInfo[] OfflineFiles = new DirectoryInfo(Mode_IPath).GetFiles("*.jpg");
            ArrayList Items = new ArrayList();
            foreach (FileInfo Off_file in OfflineFiles)
            {
                // The extension is stripped to give the name checked against saved records, so
                // A01.jpg gives A01.
                string Mode_Name = Off_file.Name.Replace(Off_file.Extension, string.Empty);
                // Images already saved are left out, so the all view shows only images not yet
                // saved.
                if (!UserDataHelper.ExistsModeByName(Mode_Name))
                {
                    Items.Add(new ModeItem(Mode_Name,Off_file.FullName, Mode_Type));
                }
            }
            if (type=="Combination"&&IsZjbdx)
            {
                // IsAll is set on the view before SetItems, so the view knows which mode the items
                // come from.
                RectangleObject.GetComponent<RectangleList>().IsAll = true;
                RectangleObject.GetComponent<RectangleList>().SetItems(Items);
            }
            else
            {
               
                SquareObject.GetComponent<SquarePage>().IsAll = true;
                SquareObject.GetComponent<SquarePage>().SetItems(Items);
            }
        }
        else
        {
            DataTable SavedModes = UserDataHelper.SelectModeByType(Mode_Type);
            ArrayList Items = new ArrayList();
            for (int i = 0; i < SavedModes.Rows.Count; i++)
            {
                string Mode_Name = SavedModes.Rows[i]["mode_name"].ToString();
                // The path is rebuilt from folder, name and .jpg, matching the names stripped in
                // the all branch. A record whose image no longer exists is deleted from the saved
                // data instead of being listed.
                if (File.Exists(Mode_IPath + "/" + Mode_Name + ".jpg"))
                {
                    Items.Add(new ModeItem(Mode_Name, Mode_IPath + "/" + Mode_Name + ".jpg", Mode_Type));
                }
                else
                {
                    UserDataHelper.DeleteModeByName(Mode_Name);
                }
            }
            if (type == "Combination" && IsZjbdx)
            {
                RectangleObject.GetComponent<RectangleList>().IsAll = false;
                RectangleObject.GetComponent<RectangleList>().SetItems(Items);
            }
            else
            {
                SquareObject.GetComponent<SquarePage>().IsAll = false;
                SquareObject.GetComponent<SquarePage>().SetItems(Items);
            }
        }
    }
    #endregion
}
