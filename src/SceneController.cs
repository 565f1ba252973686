/*
 * Builds the Style, Space and Color filter toggles from an XML file, then shows the scenes in
 * GlobalClass.Scenes that pass all three filters in the SceneAtPage list. Each toggle's name holds
 * its tid, which becomes the filter value when that toggle turns on. Any filter change rebuilds
 * the matching list.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Xml;
using UnityEngine.Events;

public class SceneController : MonoBehaviour
{
    public SceneAtPage SPage;

    public RectTransform StyleList;    //风格列表
    public RectTransform SpaceList;    //居室列表
    public RectTransform ColorList;    //色系列表

    private string MenuPath;
    private string Style = "all";      //风格 筛选条件 
    private string Space = "all";      //居室 筛选条件
    private string Color = "all";      //色系 筛选条件

    void Start()
    {
        FloatingController.CreatFloatingBall();

        // The root element must be note, and each child needs tid, title and parentid attributes.
        MenuPath = GlobalClass.GetXml_Path() + "/cjshuxing.xml";
        XmlDocument xml = new XmlDocument();
        xml.Load(MenuPath);
        XmlNodeList nodeItems = xml.SelectSingleNode("note").ChildNodes;
        foreach (XmlNode node in nodeItems)
        {
            GameObject go = Instantiate(Resources.Load("SceneApplication/TypeBase")) as GameObject;
            go.name = node.Attributes["tid"].Value;
            go.transform.Find("Label").GetComponent<Text>().text = node.Attributes["title"].Value;
            // Turned off before the group and listener are attached, so no change event fires
            // during setup.
            go.GetComponent<Toggle>().isOn = false;
            // parentid picks the group: 670 for Style, 671 for Space, 669 for Color. Any other
            // value leaves the instance unparented, with no group or listener.
            switch (node.Attributes["parentid"].Value)
            {
                case "670":
                    go.GetComponent<Toggle>().group = StyleList.GetComponent<ToggleGroup>();
                    // go is declared inside the loop, so each listener captures its own toggle.
                    go.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool isOn)
                    {
                        StyleChange(go.GetComponent<Toggle>());
                    });
                    go.transform.SetParent(StyleList, false);
                    break;
                case "671":
                    go.GetComponent<Toggle>().group = SpaceList.GetComponent<ToggleGroup>();
                    go.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool isOn)
                    {
                        SpaceChange(go.GetComponent<Toggle>());
                    });
                    go.transform.SetParent(SpaceList, false);
                    break;
                case "669":
                    go.GetComponent<Toggle>().group = ColorList.GetComponent<ToggleGroup>();
                    go.GetComponent<Toggle>().onValueChanged.AddListener(delegate (bool isOn)
                    {
                        ColorChange(go.GetComponent<Toggle>());
                    });
                    go.transform.SetParent(ColorList, false);
                    break;
            }
        }
        // Called before the first LoadData, which reads GlobalClass.Scenes.
        GlobalClass.SetSceneATContent();
        LoadData();
    }

    /// <summary>
    /// 风格按下时筛选条件发生变化
    /// </summary>
    public void StyleChange(Toggle Tog)
    {
        // A toggle that is on cannot be clicked off. It becomes clickable again when another
        // toggle in its group turns on and this one turns off, which reloads nothing.
        Tog.interactable = !Tog.isOn;
        if (Tog.isOn)
        {
            Style = Tog.name;
            LoadData();
        }
    }
    /// <summary>
    /// 居室按下时筛选条件发生变化
    /// </summary>
    public void SpaceChange(Toggle Tog)
    {
        Tog.interactable = !Tog.isOn;
        if (Tog.isOn)
        {
            Space = Tog.name;
            LoadData();
        }
    }
    /// <summary>
    /// 色系按下时筛选条件发生变化
    /// </summary>
    public void ColorChange(Toggle Tog)
    {
        Tog.interactable = !Tog.isOn;
        if (Tog.isOn)
        {
            Color = Tog.name;
            LoadData();
        }
    }

    /// <summary>
    /// 根据改变加载场景
    /// </summary>
    private void LoadData()
    {
        ArrayList Data = new ArrayList();
        {
            foreach (string key in GlobalClass.Scenes.Keys)
            {
                SceneAtData Info = GlobalClass.Scenes[key];
                if (SelectData(Info))
                {
                    Data.Add(Info);
                }

            }
        }
        // Every reload sends a new list and restarts the page view at page 1.
        SPage.SetItems(Data);
    }

    private bool SelectData(SceneAtData Data)
    {

        // The value all disables a filter; otherwise the value must match exactly.
        if (Style != "all" && Data.Style != Style) return false;
        if (Space != "all" && Data.Space != Space) return false;
        if (Color != "all" && Data.Color != Color) return false;


        return true;
    }

}
