/*
 * Drives a product catalogue screen from the menu XML nodes and the product table held in
 * GlobalClass. Start caches each menu node's parent and wires the navigation bar and the product
 * page. It then builds two menus over several frames: picture buttons, and level-one toggles for
 * the children of menu "6". Picking a picture button walks that node's ancestry to switch on the
 * matching level-one and level-two toggles, whose handlers call GetProduct to fill the shared
 * ProductPage with every product whose parent chain reaches the chosen menu. Search, the "new"
 * filter and the server-backed favourites list feed the same page.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.Events;

public class Product : MonoBehaviour
{
    public GameObject UICanvas;
    public RectTransform Xilie1List;               //一级菜单
    public RectTransform Xilie2List;               //二级菜单
    public GameObject FristMenu;                   //第一级菜单
    public RectTransform FristMenuList;            //第一级菜单列表
    /// <summary>
    /// Template cloned for each menu node with a non-empty src attribute; a clone needs children
    /// named "Text" and "Image" and a Button component.
    /// </summary>
    public Object MenuBase;                        //第一级菜单基物体
    public GameObject ProductPanelObjcet;          //第二级菜单物体对象
    /// <summary>
    /// Set by Product_Click to the clicked tile's name before a detail view opens; being public
    /// static, other classes can read it.
    /// </summary>
    public static string ProductId;                //产品ID
    /// <summary>
    /// One step of a menu path built by SetXilie: Parentid holds the node's own tid, not its
    /// parent's, and ParentTitle its title, left empty for the starting node.
    /// </summary>
    public class MenuItemData
    {
        public string Parentid;
        public string ParentTitle;
        /// <summary>
        /// 三级菜单
        /// </summary>
        /// <param name="pid"></param>
        /// <param name="ptitle"></param>
        public MenuItemData(string pid, string ptitle)
        {
            Parentid = pid;
            ParentTitle = ptitle;
        }
    }
    /// <summary>
    /// 顶级菜单项
    /// </summary>
    string PraentId = "6";
    /// <summary>
    /// 当前菜单名称
    /// </summary>
    string XilieName = string.Empty;

    /// <summary>
    /// 保存菜单数据
    /// </summary>
    Dictionary<string, string> MenuData = new Dictionary<string, string>();


    /// <summary>
    /// While true, CreatXiLie2 leaves every level-two toggle off so SetXilie can switch on the one
    /// on its path instead of the first child.
    /// </summary>
    bool IsSetXilie = false;   //是否设置的系列菜单

    public ProductPage PPage;
    public NavigationMenu Navigation;              //导航菜单（分隔栏和子菜单）

    /// <summary>
    /// 数据初始化
    /// </summary>
    void Start()
    {

        FloatingController.CreatFloatingBall();
        //清空内存
        Resources.UnloadUnusedAssets();
        // Tile clicks reach Product through ProductPage.ItemClick.
        PPage.Item_Click += Product_Click;

        //记载全部菜单项
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            string tid = node.Attributes["tid"].Value;
            string parentid = node.Attributes["parentid"].Value;
            // Only the first node with a given tid is kept; later duplicates are ignored, so
            // IsParentMenu follows the first node's parent.
            if (!MenuData.ContainsKey(tid))
            {
                MenuData.Add(tid, parentid);//加入菜单数据集合
            }
        }
        //导航菜单：顶级菜单项下的产品菜单，选择菜单或分隔栏时刷新产品
        Navigation.OnMenu_Click.AddListener(() => { MenuClick(Navigation); });
        // Both kinds of selection reload the product list from the id the NavigationMenu reports
        // as selected.
        Navigation.OnNavigation_Click.AddListener(() => { NavigationClick(Navigation); });
        Navigation.Initialize(GlobalClass.ProductMenuNodes, PraentId);
        //字段创建下拉列表菜单
        StartCoroutine(ICreatXiLie1());
        ProductPanelObjcet.SetActive(false);
        // Both builders yield one frame per created object, so the menus fill in gradually while
        // Start has already returned.
        StartCoroutine(LoadFristMenu());

    }



    IEnumerator LoadFristMenu()
    {
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            // Only nodes with a non-empty src get a picture button; the image path is
            // GlobalClass.GetProduct_Path() joined with src.
            if (node.Attributes["src"] != null && !string.IsNullOrEmpty(node.Attributes["src"].Value))
            {
                GameObject go = Instantiate(MenuBase) as GameObject;
                // The button's name carries the menu tid, which FristMenu_Click passes to
                // SetXilie.
                go.name = node.Attributes["tid"].Value;
                go.transform.Find("Text").GetComponent<Text>().text = node.Attributes["title"].Value;
                go.transform.Find("Image").GetComponent<Image>().sprite = ImageTool.LoadSpritByPath(GlobalClass.GetProduct_Path() + "/" + node.Attributes["src"].Value, true);
                // go is declared inside the loop body, so each listener captures its own button.
                go.GetComponent<Button>().onClick.AddListener(()=> { FristMenu_Click(go); });
                go.SetActive(true);
                go.transform.SetParent(FristMenuList, false);
                yield return null;
            }

        }
    }

    void FristMenu_Click(GameObject Btn)
    {
        // Swaps the picture menu for the product panel and opens the menu path of the clicked
        // node.
        ProductPanelObjcet.SetActive(true);
        SetXilie(Btn.name);
        FristMenu.SetActive(false);
    }

    public void BackFristMenu()
    {
        // Undoes FristMenu_Click's visibility swap only; toggles and the product list stay as they
        // are.
        ProductPanelObjcet.SetActive(false);
        FristMenu.SetActive(true);
    }
    /// <summary>
    /// 创建系列菜单项
    /// </summary>
    /// <returns></returns>
    IEnumerator ICreatXiLie1()
    {
        yield return null;
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            // Only direct children of PraentId become level-one toggles; deeper nodes are reached
            // through CreatXiLie2.
            if (node.Attributes["parentid"].Value == PraentId)
            {
                GameObject menu = Instantiate(Resources.Load("SceneApplication/TypeBase")) as GameObject;
                menu.name = node.Attributes["tid"].Value;
                menu.GetComponent<RectTransform>().Find("Label").GetComponent<Text>().text = node.Attributes["title"].Value;
                // All level-one toggles share the ToggleGroup on Xilie1List, so switching one on
                // switches the previous one off and calls its handler with isOn false.
                menu.GetComponent<Toggle>().group = Xilie1List.GetComponent<ToggleGroup>();
                menu.GetComponent<RectTransform>().SetParent(Xilie1List, false);
                menu.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                // isOn is set false before the listener is attached, so building the menu loads no
                // products.
                menu.GetComponent<Toggle>().isOn = false;
                menu.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) => { Xilie1_Click(menu.GetComponent<Toggle>()); });
                yield return null;
            }

        }
    }

    /// <summary>
    /// 系列1点击
    /// </summary>
    void Xilie1_Click(Toggle Tog)
    {
        // A selected toggle is made non-interactable so clicking it again cannot deselect it; when
        // the group switches it off, this same line makes it clickable again.
        Tog.interactable = !Tog.isOn;
        if (Tog.isOn)
        {
            //清空系列2
            GlobalClass.ClearList(Xilie2List);
            // A node with children shows them as level-two toggles; a leaf loads its own products
            // directly.
            if (IsHaveChild(Tog.name))
            {
                CreatXiLie2(Tog.name);
            }
            else
            {
                StartCoroutine(GetProduct(Tog.name));
            }
        }
    }

    /// <summary>
    /// 创建系列菜单2项
    /// </summary>
    /// <param name="pid">菜单父ID</param>
    void CreatXiLie2(string pid)
    {

        // Only called after IsHaveChild(pid) returned true, so this loop creates at least one
        // toggle.
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == pid)
            {
                GameObject menu = Instantiate(Resources.Load("SceneApplication/TypeBase")) as GameObject;
                menu.name = node.Attributes["tid"].Value;
                menu.GetComponent<RectTransform>().Find("Label").GetComponent<Text>().text = node.Attributes["title"].Value;
                menu.GetComponent<Toggle>().group = Xilie2List.GetComponent<ToggleGroup>();
                menu.GetComponent<RectTransform>().SetParent(Xilie2List, false);
                menu.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);

                menu.GetComponent<Toggle>().isOn = false;
                menu.GetComponent<Toggle>().onValueChanged.AddListener((bool isOn) => { Xilie2_Click(menu.GetComponent<Toggle>()); });
            }
        }
        //如果不是设置系列那么直接开启第一个
        if (!IsSetXilie)
        {
            // Switching the first child on raises Xilie2_Click, which loads that child's products.
            Xilie2List.GetChild(0).GetComponent<Toggle>().isOn = true;
        }
    }

    void Xilie2_Click(Toggle Tog)
    {
        // Same selection lock as Xilie1_Click.
        Tog.interactable = !Tog.isOn;
        if (Tog.isOn)
        {
            StartCoroutine(GetProduct(Tog.name));
        }
    }


    /// <summary>
    /// 根据传入的ID设置系列菜单开启及产品区生成
    /// </summary>
    void SetXilie(string id)
    {
        IsSetXilie = true;

        // The current level-one toggle is switched off first, so switching the target on below
        // always raises Xilie1_Click, even when the target was already selected.
        for (int i = 0; i < Xilie1List.childCount; i++)
        {
            if (Xilie1List.GetChild(i).GetComponent<Toggle>().isOn)
            {
                Xilie1List.GetChild(i).GetComponent<Toggle>().isOn = false;
                break;
            }

        }
        //构建菜单路径
        List<MenuItemData> res = new List<MenuItemData>();
        // Example: with nodes 25 under 10 under 6 and id "25", res ends as [(25, ""), (10, title
        // of 10)]; getMenuParents stops at PraentId, so the last entry is the level-one ancestor
        // when the chain reaches it.
        res.Add(new MenuItemData(id, string.Empty));
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == id)
            {
                getMenuParents(ref res, node.Attributes["parentid"].Value);
                break;
            }
        }

        Debug.Log(res.Count);
        if (res.Count == 0)
        {
            for (int i = 0; i < Xilie1List.childCount; i++)
            {
                if (Xilie1List.GetChild(i).name == id)
                {
                    Xilie1List.GetChild(i).GetComponent<Toggle>().isOn = true;
                    StartCoroutine(GetProduct(id));
                }
            }
        }
        else
        {

            for (int i = 0; i < Xilie1List.childCount; i++)
            {
                // For a level-one id, res holds a single entry, so this compares against the id
                // itself.
                if (Xilie1List.GetChild(i).name == res[res.Count - 1].Parentid)
                {
                    // This raises Xilie1_Click, which clears Xilie2List and, with IsSetXilie true,
                    // builds the level-two toggles without selecting any.
                    Xilie1List.GetChild(i).GetComponent<Toggle>().isOn = true;
                    // Loads every product under the first-level node. A later second-level
                    // selection loads the narrower set; a leaf's toggle has loaded its own.
                    if (IsHaveChild(Xilie1List.GetChild(i).name))
                    {
                        StartCoroutine(GetProduct(Xilie1List.GetChild(i).name));
                    }
                    break;
                }

            }
            // Walks the path from just below the level-one entry toward the clicked node; each id
            // found among the level-two toggles is switched on, raising Xilie2_Click and loading
            // that narrower set.
            for (int i = res.Count - 2; i >= 0; i--)
            {
                for (int j = 0; j < Xilie2List.childCount; j++)
                {
                    if (Xilie2List.GetChild(j).name == res[i].Parentid)
                    {
                        Xilie2List.GetChild(j).GetComponent<Toggle>().isOn = true;
                        break;
                    }
                }
            }
        }
        // Reset so later level-one clicks auto-select their first child again.
        IsSetXilie = false;
    }


    /// <summary>
    /// 获取目标菜单路径（返回值是：目标菜单及父菜单要素）
    /// </summary>
    /// <param name="ps"></param>
    /// <param name="id"></param>
    void getMenuParents(ref List<MenuItemData> ps, string id)
    {
        // Linear search for the node by tid; the recursion appends each ancestor until it reaches
        // PraentId, which is not added, or an id with no node.
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == id)
            {
                string title = node.Attributes["title"].Value;
                if (id != PraentId)
                {
                    ps.Add(new MenuItemData(id, title));
                    getMenuParents(ref ps, node.Attributes["parentid"].Value);
                }

                break;
            }
        }

    }
    /// <summary>
    /// 菜单点击
    /// </summary>
    /// <param name="Navigation"></param>
    public void MenuClick(NavigationMenu Navigation)
    {
        Debug.Log(Navigation.SelectMenuId);
        // The id "new" shows products flagged as new instead of a menu's products.
        if (Navigation.SelectMenuId == "new")
        {
            // Halts every coroutine this component started, including product loads still waiting
            // on their frame and any menu builder still running.
            StopAllCoroutines();
            StartCoroutine(GetNewProduct());
        }
        else
        {
            StartCoroutine(GetProduct(Navigation.SelectMenuId));
        }
    }

    public void NavigationClick(NavigationMenu Navigation)
    {
        Debug.Log(Navigation.SelectNavigationId);
        StartCoroutine(GetProduct(Navigation.SelectNavigationId));
    }

    /// <summary>
    /// 加载新品数据
    /// </summary>
    /// <returns></returns>
    IEnumerator GetNewProduct()
    {        
        ArrayList products = new ArrayList();
        foreach (string key in GlobalClass.Products.Keys)
        {
            ProductData product = GlobalClass.Products[key];
            if (product.IsNew && !product.ParentId.Contains("N"))
            {
                products.Add(product);
            }

        }
        PPage.SetItems(products);
       
        yield return null;
        
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "该系列暂无产品", UguiMessageButtonStyle.Ok);
        }
    }


    public void Help_Click()
    {
        HelpController.HelpShow("ProductHelp");
    }



    /// <summary>
    /// 清空列表物体
    /// </summary>
    /// <param name="List"></param>
    void ClearList(RectTransform List)
    {
        // Destroy only takes effect at the end of the frame, so DetachChildren is what empties
        // childCount at once.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 刷新当前产品列表
    /// </summary>
    IEnumerator GetProduct(string parentid)
    {
        ArrayList products = new ArrayList();
        foreach (string key in GlobalClass.Products.Keys)
        {
            ProductData product = GlobalClass.Products[key];
            // A product matches when its ParentId is parentid itself or any descendant of it.
            if (IsParentMenu(parentid, product.ParentId))
            {
                products.Add(product);
            }

        }
        PPage.SetItems(products);
        yield return null;
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "该系列暂无产品", UguiMessageButtonStyle.Ok);
        }

    }

    /// <summary>
    /// Climbs MenuData from id toward the root; with entries 25→10 and 10→6, IsParentMenu("6",
    /// "25") checks 10, then recurses on "10" and finds parent 6, returning true.
    /// </summary>
    bool IsParentMenu(string Menuid, string id)
    {
        bool res = false;

        if (Menuid == id)
        {
            return true;
        }
        else
        {
            // An id with no MenuData entry ends the climb with false.
            if (MenuData.ContainsKey(id))
            {
                if (MenuData[id] == Menuid)
                {
                    res = true;
                }
                else
                {
                    res = IsParentMenu(Menuid, MenuData[id]);
                }
            }

        }
        return res;
    }
    bool IsHaveChild(string id)
    {
        bool res = false;
        // True as soon as any menu node names id as its parentid.
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value == id)
            {
                res = true;
                break;
            }
        }
        return res;

    }
    /// <summary>
    /// 返回产品显示界面
    /// </summary>
    /// <param name="Btn"></param>
    void Product_Click(Button Btn)
    {
        ProductId = Btn.name;
        // Btn.name is the product id written by ProductPage.ISetProduct; an id missing from
        // Products does nothing.
        if (GlobalClass.Products.ContainsKey(ProductId))
        {
            ProductData data = GlobalClass.Products[ProductId];
            // A product with no scene, effect or video opens ProductContent; if any of them is
            // set, the VR scene view opens on UICanvas instead.
            if(data.Scene==null&&data.Effect==null&&data.Video==null)
            {
                ProductContent.Show(Btn.name,null);
                return;
            }
            else
            {
                 SceneVRCtontroller.Show(new string[] { ProductId }, UICanvas);
            }
        }
    }



    //搜索产品
    public void SelectProduct(InputField SelectText)
    {
        // Empty search text starts nothing.
        if (SelectText.text != string.Empty)
        {
            StartCoroutine(GetSelectProduct(SelectText.text));
        }
    }

    IEnumerator GetSelectProduct(string SelectText)
    {
        yield return null;
        ArrayList products = new ArrayList();
        foreach (string key in GlobalClass.Products.Keys)
        {
            ProductData product = GlobalClass.Products[key];
            // Case-insensitive substring match on Title or Name, done by upper-casing both sides.
            if (product.Title.ToUpper().Contains(SelectText.ToUpper()) || product.Name.ToUpper().Contains(SelectText.ToUpper()))
            {
                products.Add(product);
            }

        }
        // With no match, the list on screen stays and only a message appears.
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "没有搜索到符合条件的产品！", UguiMessageButtonStyle.Ok);

        }
        else
        {
            PPage.SetItems(products);
        }
        Resources.UnloadUnusedAssets();
    }
    //返回收藏界面
    public void Conllection_Click()
    {
        // Favourites need login mode "1"; any other mode only gets a message.
        if (UserDataHelper.Loginway == "1")
        {
            // Started by its name string, so it can also be stopped by name.
            StartCoroutine("GetConllection");
        }
        else
        {
            UguiMessageBox.Show("提示", "当前是离线登录状态，请打开网络并重新登录！");
        }
    }

    IEnumerator GetConllection()
    {
        UguiWaitingBox.Show("获取数据...");
        WWWForm message = new WWWForm();
        message.AddField("a", "Get_Userfavorite");
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("brandid", UserDataHelper.Brand);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument Doc = new XmlDocument();
            // Expects XML whose root "note" holds one child per favourite with id and proid
            // attributes; XmlDocument.LoadXml throws when the reply is not XML.
            Doc.LoadXml(NetworkObject.text);
            XmlNodeList Node = Doc.SelectSingleNode("note").ChildNodes;
            ArrayList Favorites = new ArrayList();
            // Cleared and refilled as proid mapped to favourite id, the same shape
            // ProductPage.UpdateCollection adds to and ProductPage.Collection_Click checks
            // against.
            ProductConllection.ConllectionList.Clear();
            foreach (XmlNode node in Node)
            {
                Favorites.Add(new ProductFavoriteData(node.Attributes["id"].Value, node.Attributes["proid"].Value));
                ProductConllection.ConllectionList.Add(node.Attributes["proid"].Value, node.Attributes["id"].Value);
            }

            ProductConllection.ShowProductConllection(Favorites);
        }
        else
        {
            UguiMessageBox.Show("提示", "获取失败，请重试");
        }
    }


    public void PrintListShow()
    {
        PrintListController.Show();
    }
}
