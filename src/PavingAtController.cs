/*
 * Builds a two-level toggle menu from the XML nodes in GlobalClass.PavingMenu and fills PPage with
 * the PavingData entries whose ParentId matches the chosen menu id. Start loads the paving data,
 * records each node's tid and parentid in MenuData, then starts a coroutine that builds the first
 * row. Turning a first-row toggle on either builds a second row from that toggle's children or, if
 * it has none, loads products for it directly. Turning a second-row toggle on loads products for
 * that toggle. Clicking a product item opens ImagePanel with the product's images in Adv, and
 * clicking one of those images shows it through uguiShowProduct.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Xml;
using UnityEngine.Events;

public class PavingAtController : MonoBehaviour {
    public RectTransform Xilie1List;
    public RectTransform Xilie2List;
    public NavigationMenu Menu;
    public PavingAtPage PPage;
    public GameObject ImagePanel;
    public Advertising Adv;

    /// <summary>
    /// Maps each menu tid to its parentid. When a tid appears more than once, the first node wins
    /// because later ones are skipped. Only IsParentMenu reads it.
    /// </summary>
    private Dictionary<string, string> MenuData = new Dictionary<string, string>();

    void Start()
    {
        FloatingController.CreatFloatingBall();
        // Must run before the loop, because the loop and every later lookup read
        // GlobalClass.PavingMenu and GlobalClass.Pavings.
        GlobalClass.SetPavingData();
        foreach (XmlNode item in GlobalClass.PavingMenu)
        {
            string id = item.Attributes["tid"].Value;
            string parentid = item.Attributes["parentid"].Value;
            if (!MenuData.ContainsKey(id))
	        {
		        MenuData.Add(id,parentid);
	        }
        }
        StartCoroutine(ICreatXiLie1());

        Adv.ItemClick += new UnityAction<Sprite>(Adv_ItemClick);
    }

    /// <summary>
    /// Waits one frame, then creates one TypeBase toggle for each node whose parentid is "672",
    /// adding one per frame. Each toggle is named with its tid so the click handlers can use
    /// Tog.name as the menu id. At the end the first child is switched on, which fires Xilie1_Click
    /// and loads the default selection. This needs at least one matching node, since GetChild(0) on
    /// an empty list throws.
    /// </summary>
    private IEnumerator ICreatXiLie1()
    {
        yield return null;
        foreach (XmlNode item in GlobalClass.PavingMenu)
        {
            if (item.Attributes["parentid"].Value == "672")
            {
                GameObject menu = Instantiate(Resources.Load("SceneApplication/TypeBase")) as GameObject;
                menu.name = item.Attributes["tid"].Value;
                menu.GetComponent<RectTransform>().Find("Label").GetComponent<Text>().text = item.Attributes["title"].Value;
                menu.GetComponent<Toggle>().group = Xilie1List.GetComponent<ToggleGroup>();
                menu.GetComponent<RectTransform>().SetParent(Xilie1List, false);
                menu.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                // Set before the listener is attached, so this initial value does not call
                // Xilie1_Click.
                menu.GetComponent<Toggle>().isOn = false;
                menu.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
                {
                    Xilie1_Click(menu.GetComponent<Toggle>());
                });
                yield return null;
            }
        }
        Xilie1List.GetChild(0).GetComponent<Toggle>().isOn = true;
    }

    /// <summary>
    /// Runs when a toggle turns on and when it turns off. The selected toggle is made
    /// non-interactable so clicking it again cannot deselect it, and the toggle the group switched
    /// off becomes clickable again. Only the on event rebuilds Xilie2List or loads products.
    /// </summary>
    private void Xilie1_Click(Toggle Tog)
    {
        Tog.interactable = !Tog.isOn;
        if (Tog.isOn)
        {
            GlobalClass.ClearList(Xilie2List);
            
            if (IsHaveChild(Tog.name))
            {
                StartCoroutine(ICreatXiLie2(Tog.name));
            }
            else
            {
                StartCoroutine(GetData(Tog.name));
            }
        }
    }

    /// <summary>
    /// Same steps as ICreatXiLie1, but for the children of pid, placed into Xilie2List. Switching
    /// on the first child at the end runs Xilie2_Click, and so GetData, for that child. It is only
    /// started after IsHaveChild found at least one child.
    /// </summary>
    private IEnumerator ICreatXiLie2(string pid)
    {
        yield return null;
        foreach (XmlNode item in GlobalClass.PavingMenu)
        {
            if (item.Attributes["parentid"].Value == pid)
            {
                GameObject menu = Instantiate(Resources.Load("SceneApplication/TypeBase")) as GameObject;
                menu.name = item.Attributes["tid"].Value;
                menu.GetComponent<RectTransform>().Find("Label").GetComponent<Text>().text = item.Attributes["title"].Value;
                menu.GetComponent<Toggle>().group = Xilie2List.GetComponent<ToggleGroup>();
                menu.GetComponent<RectTransform>().SetParent(Xilie2List, false);
                menu.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                menu.GetComponent<Toggle>().isOn = false;
                menu.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) =>
                {
                    Xilie2_Click(menu.GetComponent<Toggle>());
                });
                yield return null;
            }
        }
        Xilie2List.GetChild(0).GetComponent<Toggle>().isOn = true;
    }

    private void Xilie2_Click(Toggle Tog)
    {
        Tog.interactable = !Tog.isOn;
        if (Tog.isOn)
        {
            StartCoroutine(GetData(Tog.name));
        }
    }

    /// <summary>
    /// These three entry points take a NavigationMenu, and each loads products for the menu id it
    /// reads from it. MenuStart also selects the first menu item on the navigation itself.
    /// </summary>
    public void MenuStart(NavigationMenu Navigation)
    {
        Navigation.Item_Click(Navigation.FristSelectMenuId);
        StartCoroutine(GetData(Navigation.FristSelectMenuId));
    }
    public void MenuClick(NavigationMenu Navigation)
    {
        StartCoroutine(GetData(Navigation.SelectMenuId));
    }
    public void NavigationClick(NavigationMenu Navigation)
    {
        Debug.Log(Navigation.SelectNavigationId);
        StartCoroutine(GetData(Navigation.SelectNavigationId));
    }

    /// <summary>
    /// Linear scan over PavingMenu that stops at the first node whose parentid equals id.
    /// </summary>
    private bool IsHaveChild(string id)
    {
        bool IsHave = false;
        foreach (XmlNode item in GlobalClass.PavingMenu)
        {
            if (item.Attributes["parentid"].Value == id)
            {
                IsHave = true;
                break;
            }
        }
        return IsHave;
    }

    /// <summary>
    /// Collects, in dictionary enumeration order, every PavingData whose ParentId equals parentid
    /// exactly. Products of deeper descendants are not included. The page is filled first, and
    /// after one frame a message box appears if nothing matched.
    /// </summary>
    private IEnumerator GetData(string parentid)
    {
        ArrayList products = new ArrayList();
        foreach (string key in GlobalClass.Pavings.Keys)
        {
            PavingData paving = GlobalClass.Pavings[key];
            if (paving.ParentId == parentid)
            {
                products.Add(paving);
            }
        }
        PPage.SetItems(products);
        yield return null;
        if (products.Count==0)
        {
            UguiMessageBox.Show("提示", "该系列暂无内容");
        }
    }
    
    /// <summary>
    /// Walks up the tid chain in MenuData. Example with MenuData {"5":"3","3":"672"}:
    /// IsParentMenu("672","5") finds "3", which is not "672", so it recurses with id "3" and finds
    /// "672", giving true. It returns false once the chain reaches an id that MenuData does not
    /// contain.
    /// </summary>
    private bool IsParentMenu(string Menuid,string id)
    {
        bool IsTrue=false;
        if (Menuid==id)
        {
            return true;
        }
        if (MenuData.ContainsKey(id))
        {
            if (MenuData[id]==Menuid)
            {
                IsTrue = true;
            }
            else
            {
                IsTrue = IsParentMenu(Menuid, MenuData[id]);
            }
        }
        return IsTrue;
    }

    /// <summary>
    /// PavingAtPage names each item after PavingData.Id, so the GameObject name is the key into
    /// Pavings. Names that are not keys are ignored.
    /// </summary>
    public void Item_Click(GameObject Item)
    {
        
        if (GlobalClass.Pavings.ContainsKey(Item.name))
        {
            PavingData paving = GlobalClass.Pavings[Item.name];
            ImagePanel.SetActive(true);
            Adv.TexturePaths = paving.Images;
            Adv.SetImages();
        }
    }

    /// <summary>
    /// Hides the image panel and lets Adv release what SetImages loaded.
    /// </summary>
    public void Close()
    {
        ImagePanel.SetActive(false);
        Adv.Clear();
    }

    /// <summary>
    /// Subscribed to Adv.ItemClick in Start. It passes the clicked sprite with an empty string as
    /// the second argument.
    /// </summary>
    void Adv_ItemClick(Sprite sprit)
    {
        uguiShowProduct.Show(sprit, string.Empty);
    }
}
