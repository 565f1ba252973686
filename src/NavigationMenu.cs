/*
 * Breadcrumb navigation bar over a horizontal list of child menus, fed by a flat list of XML nodes
 * that each carry tid, parentid and title attributes. The tree comes from MenuText in Start
 * (children of the note element, root id "Menu") or from Initialize. NavigationList holds the
 * breadcrumbs, starting with "全部" named ParentId. ChildMenuList holds the children of the
 * SelectNavigationId breadcrumb, each named by tid. A child with children adds a breadcrumb and
 * lists them; a leaf sets SelectMenuId and fires OnMenu_Click.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml;
using UnityEngine.Events;

/// <summary>
/// NavigationMenu菜单组件
/// </summary>
public class NavigationMenu : MonoBehaviour
{
    // NabigationList分隔栏列表
    public RectTransform NavigationList;
    // ChildMenuList子菜单列表
    public RectTransform ChildMenuList;
    // ChildMenuList后面的more按钮
    public GameObject MoreBtn;
    // 菜单数据节点
    [NonSerialized]
    public XmlNodeList Menus;
    // 菜单文本，不动态加载，如果有菜单文本Initialize则不执行
    public TextAsset MenuText;
    // 启用“全部”按钮，启用后更新成菜单树形式
    public bool AllEnable = false;
    // 当前选中的分隔栏ID
    [NonSerialized]
    public string SelectNavigationId = string.Empty;
    // 当前选择的菜单ID
    [NonSerialized]
    public string SelectMenuId = string.Empty;
    // 当前选中的菜单Text
    [NonSerialized]
    public string SelectMenuText = string.Empty;
    // 获取菜单中第一个子项，用于启动菜单调整用
    [NonSerialized]
    public string FristSelectMenuId = string.Empty;

    /// <summary>
    /// Fired when a leaf menu is chosen, after SelectMenuId and SelectMenuText are set.
    /// </summary>
    [SerializeField]
    private MenuEvent onMenu_Click = new MenuEvent();
    /// <summary>
    /// Fired by every LoadChildMenu after SelectNavigationId changes, not only on breadcrumb
    /// clicks.
    /// </summary>
    [SerializeField]
    private MenuEvent onNavigation_Click = new MenuEvent();
    /// <summary>
    /// Fired once the first load is done and FristSelectMenuId is known.
    /// </summary>
    [SerializeField]
    private MenuEvent onNavigationStart = new MenuEvent();

    public MenuEvent OnMenu_Click
    {
        get { return onMenu_Click; }
        set { onMenu_Click = value; }
    }
    public MenuEvent OnNavigation_Click
    {
        get { return onNavigation_Click; }
        set { onNavigation_Click = value; }
    }

    public MenuEvent NabigationStart
    {
        get { return onNavigationStart; }
        set { onNavigationStart = value; }
    }

    // 菜单的父项ID，初始化菜单树用。
    [NonSerialized]
    public string ParentId = string.Empty;

    /// <summary>
    /// 菜单初始化
    /// </summary>
    /// <param name="nodes">菜单数据源，传入菜单data节点下的所有子节点。</param>
    /// <param name="pid">菜单的父ID</param>
    public void Initialize(XmlNodeList nodes, string pid)
    {
        // 有菜单文本则使用菜单文本里的
        if (MenuText != null)
        {
            return;
        }
       
        Debug.Log(pid + ":" + nodes.Count);
        Menus = nodes;
        ParentId = pid;
        LoadParentMenu();
        FristSelectMenuId = GetChildMenu(this.ParentId);
        if (onNavigationStart != null)
        {
            onNavigationStart.Invoke();
        }
    }

    void Start()
    {
        // 有菜单文本则使用菜单文本里的
        if (MenuText != null)
        {
            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml(MenuText.text);
            // Each child node of note must carry tid, parentid and title; a missing attribute
            // makes .Value throw in the lookups below.
            Menus = Doc.SelectSingleNode("note").ChildNodes;
            ParentId = "Menu";
            LoadParentMenu();
            FristSelectMenuId = GetChildMenu(this.ParentId);

            if (onNavigationStart != null)
            {
                onNavigationStart.Invoke();
            }
        }
    }

    // 清除菜单
    public void ClearMenu()
    {
        // ParentId is not reset; Initialize and Start set it anew.
        Menus = null;
        ClearList(NavigationList);
        ClearList(ChildMenuList);
        SelectMenuId = string.Empty;
        SelectMenuText = string.Empty;
        SelectNavigationId = string.Empty;
        FristSelectMenuId = string.Empty;
        MoreBtn.SetActive(false);
        Resources.UnloadUnusedAssets();
    }

    // 加载父菜单
    private void LoadParentMenu()
    {
        if (Menus != null)
        {
            // Assumes NavigationList is empty, so the root breadcrumb is child 0; the simulated
            // click then lists the top-level children.
            AddNavigation(ParentId, "全部", true);
            Navigation_Click((NavigationList.GetChild(0)).GetComponent<Button>());
        }
    }
    // 添加分隔栏
    private void AddNavigation(string Id, string Title, bool Interacable = true)
    {
        // The NavigationBase prefab needs a child named Text plus Selectable, ButtonClick and
        // NavigationBase components; the breadcrumb's name is the menu id that clicks read back.
        GameObject Display = Instantiate(Resources.Load("NavigationBase")) as GameObject;
        Display.name = Id;
        // 如果是第一个分隔栏类型就是左，第二个就是右，中间的是中，是中就是和左判断，最后一个就是和右进行判断
        if (NavigationList.childCount < 1)
        {
            Display.GetComponent<NavigationBase>().SetType(NavigationBase.NavigationType.Left);
        }
        else if (NavigationList.childCount == 1)
        {
            Display.GetComponent<NavigationBase>().SetType(NavigationBase.NavigationType.Right);
        }
        else if (NavigationList.childCount > 1)
        {
            // 把最后一个分隔栏改成中间栏样式和自已变成有箭头样式		
            NavigationBase lastNavigation = NavigationList.GetChild(NavigationList.childCount - 1).GetComponent<NavigationBase>();
            // Styling goes by position: the first is Left and the second Right. From the third on,
            // the previous last turns Middle, so [Left, Right] becomes [Left, Middle, Right].
            lastNavigation.SetType(NavigationBase.NavigationType.Middle);
            Display.GetComponent<NavigationBase>().SetType(NavigationBase.NavigationType.Right);
        }
        Display.transform.Find("Text").GetComponent<Text>().text = Title;
        Display.GetComponent<Selectable>().interactable = Interacable;
        Display.GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(this.Navigation_Click);
        Display.transform.SetParent(NavigationList, false);
    }
    // 分隔栏被点击
    void Navigation_Click(Button Btn)
    {
        // With AllEnable the root breadcrumb always reloads and stays clickable. Any other
        // breadcrumb reloads only when it isn't already current, and it is disabled while current.
        if (AllEnable == true && Btn.name == ParentId)
        {
            SelectMenuId = string.Empty;
            SelectMenuText = string.Empty;
            Btn.interactable = true;
            LoadChildMenu(Btn.name);
        }
        else
        {
            if (SelectNavigationId != Btn.name)
            {
                SelectMenuId = string.Empty;
                SelectMenuText = string.Empty;
                Btn.interactable = false;
                LoadChildMenu(Btn.name);
            }
        }


    }
    // 菜单加载
    private void LoadChildMenu(string Pid)
    {
        // Stops scroll inertia and returns to the left edge; ChildMenuList's grandparent must hold
        // the ScrollRect.
        ChildMenuList.parent.parent.GetComponent<ScrollRect>().velocity = Vector2.zero;
        ChildMenuList.anchoredPosition = new Vector2(0, ChildMenuList.anchoredPosition.y);
        SelectNavigationId = Pid;

        if (onNavigation_Click != null)
        {
            onNavigation_Click.Invoke();
        }

        // 如果不父节点是全部的才清除
        for (int i = NavigationList.childCount - 1; i > 0; i--)
        {
            // Walks back from the last breadcrumb, never touching the root at index 0, and removes
            // each one after Pid. If Pid isn't among them, every breadcrumb but the root goes.
            if (NavigationList.GetChild(i).name != Pid)
            {
                Destroy(NavigationList.GetChild(i).gameObject);
            }
            else {
                // The breadcrumb now last takes the right-end style.
                NavigationList.GetChild(i).GetComponent<NavigationBase>().SetType(NavigationBase.NavigationType.Right);
                break;
            }
        }
        ClearList(ChildMenuList);
        // 子菜单节点列表是从data下面0开始的，所以这里只是需要传菜单节点data
        for (int i = 0; i < Menus.Count; i++)
        {
            XmlNode Menu = Menus[i];
            // Each node whose parentid equals Pid becomes a ChildMenuBase button named by its tid,
            // in node order.
            if (Menu.Attributes["parentid"].Value == Pid)
            {
                GameObject Display = Instantiate(Resources.Load("ChildMenuBase")) as GameObject;
                Display.name = Menu.Attributes["tid"].Value;
                Display.transform.Find("Text").GetComponent<Text>().text = Menu.Attributes["title"].Value;
                Display.GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(this.ChildMenu_Click);
                Display.transform.SetParent(ChildMenuList, false);
            }
        }
        // Started by name; it runs a frame later, once layout has sized the new buttons.
        StartCoroutine("UpdateMoreState");

    }


    IEnumerator UpdateMoreState()
    {
        // 延迟更新状态
        yield return null;
        RectTransform Viewport = ChildMenuList.parent.GetComponent<RectTransform>();
        float MoreWidth = MoreBtn.GetComponent<RectTransform>().sizeDelta.x;
        // If the buttons are wider than the menu minus the More button, the More button shows and
        // the viewport's right edge moves in by its width; otherwise the viewport spans the full
        // width.
        if (LayoutUtility.GetPreferredWidth(ChildMenuList) > (GetMenuWidth() - MoreWidth))
        {
            MoreBtn.SetActive(true);
            Viewport.offsetMax = new Vector2(-MoreWidth, Viewport.offsetMax.y);
        }
        else
        {
            Viewport.offsetMax = new Vector2(0, Viewport.offsetMax.y);
            MoreBtn.SetActive(false);
        }

    }

    /// <summary>
    /// 获取菜单组件宽度
    /// </summary>
    /// <returns></returns>
    private float GetMenuWidth()
    {
        return new Bounds(GetComponent<RectTransform>().rect.center, GetComponent<RectTransform>().rect.size).size.x;
    }

    /// <summary>
    /// more按钮是被，移动菜单列表
    /// </summary>
    public void More_Click()
    {
        float MoreWidth = MoreBtn.GetComponent<RectTransform>().sizeDelta.x;
        float MenuWidth = GetMenuWidth() - MoreWidth;
        // Pages left by one visible width and snaps to the end once the next page would pass it.
        // With menu 400, More 100 and list 1000, the visible width is 300: 0 → -300 → -600, then
        // 600 + 300 is not below 700, so it snaps to -700.
        if (Mathf.Abs(ChildMenuList.anchoredPosition.x) + MenuWidth < (ChildMenuList.sizeDelta.x - MenuWidth))
        {
            ChildMenuList.DOAnchorPosX(ChildMenuList.anchoredPosition.x - MenuWidth, 0.3f, true);
        }
        else
        {
            ChildMenuList.DOAnchorPosX(-(ChildMenuList.sizeDelta.x - MenuWidth), 0.3f, true);
        }
    }

    // 子菜单被点击
    void ChildMenu_Click(Button Btn)
    {
        string Id = Btn.name;
        string Text = Btn.transform.Find("Text").GetComponent<Text>().text;
        if (SelectMenuId != Id)
        {
            Transform lastNavigation = NavigationList.GetChild(NavigationList.childCount - 1);
            // The last breadcrumb differs from the listed parent when it is a leaf chosen earlier,
            // and the new choice replaces it. Unparenting drops it from childCount at once, which
            // AddNavigation's styling needs.
            if (lastNavigation.name != SelectNavigationId)
            {
                lastNavigation.parent = null;
                if (ChildMenuList.childCount > 0)
                {
                    Destroy(lastNavigation.gameObject);
                }
            }
            AddNavigation(Id, Text, false);
            // 如果这个菜单有子节点就刷新菜单
            if (IsHaveChild(Id) == true)
            {
                LoadChildMenu(Id);
            }
            else
            {
                // 把当前选择的赋值
                SelectMenuId = Id;
                SelectMenuText = Text;

                if (onMenu_Click != null)
                {
                    onMenu_Click.Invoke();
                }
            }
            // 前面的分割栏变成可交互状态
            if (NavigationList.GetChild(NavigationList.childCount - 2).name != SelectNavigationId)
            {
                // The breadcrumb before the new one reopens only when it is no longer current.
                // After descending into a child it becomes the way back; after picking a leaf it
                // is still the listed parent and stays disabled.
                NavigationList.GetChild(NavigationList.childCount - 2).GetComponent<Selectable>().interactable = true;
            }
        }
    }
    // 清空列表
    private void ClearList(RectTransform List)
    {
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        // Destroy acts at frame end, so detaching empties the list now, before LoadChildMenu adds
        // new items.
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
    // 是否具有子菜单
    private bool IsHaveChild(string id)
    {
        bool bResult = false;
        foreach (XmlNode xnode in Menus)
        {
            if (xnode.Attributes["parentid"].Value == id)
            {
                bResult = true;
                break;
            }
        }
        return bResult;
    }
    /// <summary>
    /// 获取精确菜单，用于一级菜单显示多位数菜单无任何子菜单情况
    /// </summary>
    /// <param name="id"></param>
    public string GetChildMenu(string id)
    {
        // Follows the first child at each level until a node has none. With Menu → 1 → 2,
        // GetChildMenu("Menu") reaches 1, then 2, and returns "2"; an id without children returns
        // itself. parentid links must not loop.
        string MenuId = string.Empty;
        foreach (XmlNode xnode in Menus)
        {
            if (xnode.Attributes["parentid"].Value == id)
            {
                MenuId = GetChildMenu(xnode.Attributes["tid"].Value);
                break;
            }
        }
        // 如果父项为空，则代表没有子菜单，返回原菜单ID
        if (MenuId == string.Empty)
        {
            MenuId = id;
        }
        return MenuId;
    }

    public void Item_Click(string MenuId)
    {
        // Rebuilds the bar for a jump straight to MenuId: the root breadcrumb, then its ancestors
        // from the top down, then the menu itself. SelectMenuId keeps MenuId even when it has
        // children.
        ClearList(NavigationList);
        ClearList(ChildMenuList);
        SelectMenuId = MenuId;
        SelectNavigationId = string.Empty;
        MoreBtn.SetActive(false);
        Resources.UnloadUnusedAssets();
        AddNavigation(ParentId, "全部", true);
        List<MenuData> Parents = new List<MenuData>();  // 临时保存父菜单用

        foreach (XmlNode xnode in Menus)
        {
            // Only the first node with this tid counts; if none matches, only the root breadcrumb
            // is added.
            if (xnode.Attributes["tid"].Value == MenuId)
            {
                // 开始寻找父菜单
                getMenuParents(ref Parents, xnode.Attributes["parentid"].Value);
                break;
            }
        }
        // 添加父菜单
        Debug.Log(Parents.Count);
        // Parents runs from the nearest ancestor upward, so it is added in reverse. For Menu → 1 →
        // 5 → 9 and MenuId 9, Parents is [5, 1] and the bar becomes 全部, 1, 5.
        for (int i = Parents.Count - 1; i >= 0; i--)
        {
            Debug.Log(Parents[i].ParentTitle);
            AddNavigation(Parents[i].Parentid, Parents[i].ParentTitle, true);
        }
        // 新加当前选中的菜单，并且启动子菜单刷新
        foreach (XmlNode Menu in Menus)
        {
            if (Menu.Attributes["tid"].Value == MenuId)
            {
                SelectMenuText = Menu.Attributes["title"].Value;
                // 如果具有子节点，则开始刷新子菜单
                // Its breadcrumb comes first, so LoadChildMenu keeps the path up to it.
                if (IsHaveChild(MenuId))
                {
                    AddNavigation(MenuId, Menu.Attributes["title"].Value, false);
                    LoadChildMenu(MenuId);
                }
                else
                {
                    Debug.Log("have");
                    // A leaf lists its siblings: the parent's children load first, then the leaf's
                    // breadcrumb is added, and the parent's breadcrumb, now second from last, is
                    // disabled as current.
                    LoadChildMenu(Menu.Attributes["parentid"].Value);
                    AddNavigation(MenuId, Menu.Attributes["title"].Value, false);
                    this.NavigationList.GetChild(NavigationList.childCount - 2).GetComponent<Button>().interactable = false;
                }

                break;
            }
        }

    }

    /// <summary>
    /// 递归寻找子节点的父项
    /// </summary>
    /// <param name="ps"></param>
    /// <param name="id"></param>
    private void getMenuParents(ref List<MenuData> ps, string id)
    {
        // 先添加当前父菜单，然后再寻找父菜单
        foreach (XmlNode Menu in Menus)
        {
            // Adds the node with tid id and climbs to its parent. It stops at ParentId, which is
            // never added, or when no node has that tid.
            if (Menu.Attributes["tid"].Value == id)
            {
                string Title = Menu.Attributes["title"].Value;
                if (id != ParentId)  //去除最顶级的菜单
                {
                    ps.Add(new MenuData(id, Title));
                    getMenuParents(ref ps, Menu.Attributes["parentid"].Value);
                }

                break;
            }
        }
    }

    public class MenuData
    {
        public string Parentid;
        public string ParentTitle;
        public MenuData(string pid, string ptitle)
        {
            Parentid = pid;
            ParentTitle = ptitle;
        }
    }

    public void _MenuClick(NavigationMenu Navigation)
    {
        Debug.Log("menu:" + Navigation.SelectMenuId);

    }

    public void _NavigationClick(NavigationMenu Navigation)
    {
        Debug.Log("navigation:" + Navigation.SelectNavigationId);
    }

    /// <summary>
    /// 委托
    /// </summary>
    #region
    [Serializable]
    public class MenuEvent : UnityEvent
    {
    }
    #endregion
}
