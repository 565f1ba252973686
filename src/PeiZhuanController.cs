/*
 * Lists scenes filtered by three category toggle groups, a 720 flag, a sort order and download
 * state, and passes them to SPage as SceneInformation items. Start builds the category toggles
 * from GlobalClass.SceneTypeNodes and loads the first list. Each filter change queries DataHelper
 * again through LoadSceneList, while text typed in the search box queries by text instead. Both
 * query paths map each DataTable row the same way and keep all rows, only those whose scene_path
 * file exists under GetApp_FilePath(), or only those whose file is missing, depending on
 * LoadClass.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Xml;
using UnityEngine.UI;
using System.Data;
using System;
using UnityEngine.Networking;

public class PeiZhuanController : MonoBehaviour {
    public ScenePage SPage;
    private bool Is720 = false;
    /// <summary>
    /// Each category filter starts as "all" and is replaced by the name of the toggle the user
    /// selects in its group.
    /// </summary>
    private string FunctionSpace = "all";
    private string SpaceStyle = "all";
    private string ProductCate = "all";
    /// <summary>
    /// Name of the selected sort toggle, passed to both the filter query and the text query.
    /// </summary>
    private string Sort = "New";
    public RectTransform FunctionList;
    public RectTransform SpaceStyleList;
    public RectTransform ProductCateList;
    /// <summary>
    /// Chosen by toggle name. Only "AllScene", "DownLoad" and "NotDownload" have cases, so any
    /// other value yields an empty list.
    /// </summary>
    private string LoadClass = "AllScene";
    public static AssetBundle SceneTemp;
    public InputField SelectTextBox;
    /// <summary>
    /// Last search text handled, so SelectScene ignores a call whose text has not changed.
    /// </summary>
    string SelectText = string.Empty;

    void Start()
    {        
        FloatingController.CreatFloatingBall();
        LoadSceneType();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Loads SceneTypeNodes on first use. Nodes with parentid "0", "1" and "2" become toggles in
    /// FunctionList, SpaceStyleList and ProductCateList, and all other nodes are skipped. Each
    /// toggle is named with its node id, which the change handlers store as the filter value. No
    /// toggle is switched on here, so every filter stays "all" until the user picks one.
    /// </summary>
    void LoadSceneType()
    {
        if (GlobalClass.SceneTypeNodes == null)
        {
            GlobalClass.GetSceneType();
        }
        foreach (XmlNode item in GlobalClass.SceneTypeNodes)
        {
            if (item.Attributes["parentid"].Value == "0" || item.Attributes["parentid"].Value == "1" || item.Attributes["parentid"].Value == "2")
            {
                GameObject type = Instantiate(Resources.Load("Peizhuan/TypeBase")) as GameObject;
                type.name = item.Attributes["id"].Value;
                type.transform.Find("Label").GetComponent<Text>().text = item.Attributes["name"].Value;
                type.GetComponent<Toggle>().isOn = false;
                switch (item.Attributes["parentid"].Value)
                {
                    case "0":
                        type.GetComponent<Toggle>().group = FunctionList.GetComponent<ToggleGroup>();
                        type.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(FunctionSpaceChange);
                        type.transform.SetParent(FunctionList, false);
                        break;
                    case "1":
                        type.GetComponent<Toggle>().group = SpaceStyleList.GetComponent<ToggleGroup>();
                        type.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(SpaceStyleChange);
                        type.transform.SetParent(SpaceStyleList, false);
                        break;
                    case "2":
                        type.GetComponent<Toggle>().group = ProductCateList.GetComponent<ToggleGroup>();
                        type.GetComponent<ToggleValueChange>().ValueChange += new ToggleValueChange.ToggleValueChangeEventHandler(ProductCateChange);
                        type.transform.SetParent(ProductCateList, false);
                        break;
                    default:
                        break;
                }
            }
        }
        LoadSceneList();
    }

    /// <summary>
    /// 模糊场景查询
    /// </summary>
    /// <param name="InputText">输入框组件</param>
    public void SelectScene(InputField InputText)
    {
        // SelectText is updated before querying. Clearing the box goes back to the filtered list,
        // and any other text runs the text search.
        if (InputText.text != SelectText)
        {
            SelectText = InputText.text;
            if (InputText.text == string.Empty)
            {
                LoadSceneList();
            }
            else
            {
                SelectSceneList(InputText.text);
            }
        } 
    }

    /// <summary>
    /// The text search ignores the filter toggles and 720° flag and uses only Sort.
    /// </summary>
    private void SelectSceneList(string text)
    {
        ArrayList SceneItems = new ArrayList();
        DataTable dt = DataHelper.SelectSceneByText(text, Sort);
        // The three cases build SceneInformation identically and differ only in the file check on
        // GetApp_FilePath() + "/" + scene_path.
        switch (LoadClass)
        {
            case "AllScene":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string id = dt.Rows[i]["id"].ToString();
                    string number = dt.Rows[i]["scene_number"].ToString();
                    string image = dt.Rows[i]["scene_image"].ToString();
                    string path = dt.Rows[i]["scene_path"].ToString();
                    string istour = dt.Rows[i]["scene_istour"].ToString();
                    string area = dt.Rows[i]["scene_area"].ToString();
                    SceneItems.Add(new SceneInformation(id, number, image, path, istour, area));
                }
                break;
            case "DownLoad":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (File.Exists(GlobalClass.GetApp_FilePath() + "/" + dt.Rows[i]["scene_path"].ToString()))
                    {
                        string id = dt.Rows[i]["id"].ToString();
                        string number = dt.Rows[i]["scene_number"].ToString();
                        string image = dt.Rows[i]["scene_image"].ToString();
                        string path = dt.Rows[i]["scene_path"].ToString();
                        string istour = dt.Rows[i]["scene_istour"].ToString();
                        string area = dt.Rows[i]["scene_area"].ToString();
                        SceneItems.Add(new SceneInformation(id, number, image, path, istour, area));
                    }
                }
                break;
            case "NotDownload":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!File.Exists(GlobalClass.GetApp_FilePath() + "/" + dt.Rows[i]["scene_path"].ToString()))
                    {
                        string id = dt.Rows[i]["id"].ToString();
                        string number = dt.Rows[i]["scene_number"].ToString();
                        string image = dt.Rows[i]["scene_image"].ToString();
                        string path = dt.Rows[i]["scene_path"].ToString();
                        string istour = dt.Rows[i]["scene_istour"].ToString();
                        string area = dt.Rows[i]["scene_area"].ToString();
                        SceneItems.Add(new SceneInformation(id, number, image, path, istour, area));
                    }
                }
                break;
        }
        SPage.Type = LoadClass;
        SPage.SetItems(SceneItems);
    }

    /// <summary>
    /// Turning the toggle on makes its normal color white; turning it off sets RGB 24, 16, 13 out
    /// of 255, about (0.094, 0.063, 0.051). The list is then reloaded with the new Is720 value.
    /// </summary>
    public void Change720(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.GetComponent<ColorAnim>().NormalColor = Color.white;
        }
        else
        {
            Tog.GetComponent<ColorAnim>().NormalColor = new Color(24 / 255f, 16 / 255f, 13 / 255f);
        }
        Is720 = Tog.isOn;
        LoadSceneList();
    }

    /// <summary>
    /// The selected toggle is locked so clicking it again cannot clear the only selection. When
    /// another toggle in the group turns on, this one receives the off event and is unlocked. Only
    /// the on event reloads, so one switch triggers exactly one query.
    /// </summary>
    public void SortChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            Sort = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    public void Help_Click()
    {
        HelpController.HelpShow("PeizhuanHelp");
    }

    /// <summary>
    /// Same lock and reload pattern as SortChange, storing the toggle name as FunctionSpace.
    /// </summary>
    public void FunctionSpaceChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            FunctionSpace = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// Same pattern, storing the toggle name as SpaceStyle.
    /// </summary>
    public void SpaceStyleChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            SpaceStyle = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// Same pattern, storing the toggle name as ProductCate.
    /// </summary>
    public void ProductCateChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            ProductCate = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// Same pattern, storing the toggle name as LoadClass, which decides which download state is
    /// listed.
    /// </summary>
    public void LoadClassChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable = false;
            LoadClass = Tog.name;
            LoadSceneList();
        }
        else
        {
            Tog.interactable = true;
        }
    }

    /// <summary>
    /// Clears the search box first so the box does not show text that the filtered list ignores.
    /// The query then uses all three category filters, Is720 and Sort.
    /// </summary>
    void LoadSceneList()
    {
        SelectTextBox.text = string.Empty;
        ArrayList SceneItems = new ArrayList();
        DataTable dt = DataHelper.SelectSceneByTypeAndStyle(FunctionSpace, SpaceStyle, ProductCate,Is720,Sort);
        switch (LoadClass)
        {
            case "AllScene":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string id = dt.Rows[i]["id"].ToString();
                    string number = dt.Rows[i]["scene_number"].ToString();
                    string image = dt.Rows[i]["scene_image"].ToString();
                    string path = dt.Rows[i]["scene_path"].ToString();
                    string istour = dt.Rows[i]["scene_istour"].ToString();
                    string area = dt.Rows[i]["scene_area"].ToString();
                    SceneItems.Add(new SceneInformation(id, number, image, path, istour, area));
                }
                break;
            // Keeps only rows whose file exists. A scene_path of "x" is checked at
            // GetApp_FilePath() + "/x".
            case "DownLoad":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    
                    if (File.Exists(GlobalClass.GetApp_FilePath() + "/" + dt.Rows[i]["scene_path"].ToString()))
                    {
                        string id = dt.Rows[i]["id"].ToString();
                        string number = dt.Rows[i]["scene_number"].ToString();
                        string image = dt.Rows[i]["scene_image"].ToString();
                        string path = dt.Rows[i]["scene_path"].ToString();
                        string istour = dt.Rows[i]["scene_istour"].ToString();
                        string area = dt.Rows[i]["scene_area"].ToString();
                        SceneItems.Add(new SceneInformation(id, number, image, path, istour, area));
                    }
                    
                }
                break;
            // The inverse of the DownLoad case: keeps only rows whose file is not at that path.
            case "NotDownload":
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!File.Exists(GlobalClass.GetApp_FilePath() + "/" + dt.Rows[i]["scene_path"].ToString()))
                    {
                        string id = dt.Rows[i]["id"].ToString();
                        string number = dt.Rows[i]["scene_number"].ToString();
                        string image = dt.Rows[i]["scene_image"].ToString();
                        string path = dt.Rows[i]["scene_path"].ToString();
                        string istour = dt.Rows[i]["scene_istour"].ToString();
                        string area = dt.Rows[i]["scene_area"].ToString();
                        SceneItems.Add(new SceneInformation(id, number, image, path, istour, area));
                    }
                }
                break;
        }
        // SPage.Type receives the current LoadClass before the items are handed over, in the same
        // order as SelectSceneList.
        SPage.Type = LoadClass;
        SPage.SetItems(SceneItems);
    }

    public void ShowDownList()
    {
        DownSceneController.Init.ShowDownSceneList();
    }
}

/// <summary>
/// Holds one scene row's columns as strings. The constructor takes id first, although the fields
/// declare Scene_Number first.
/// </summary>
public struct SceneInformation
{
    public string Scene_Number;
    public string Scene_Image;
    public string Scene_Path;
    public string Scene_ID;
    public string Istour;
    public string Area;
    public SceneInformation(string id, string number, string image, string path, string istour, string area)
    {
        this.Scene_ID = id;
        this.Scene_Number = number;
        this.Scene_Image = image;
        this.Scene_Path = path;
        this.Istour = istour;
        this.Area = area;
    }
}
