/*
 * Builds a collapsible tree menu as a flat list of rows under one RectTransform, where expanding a
 * row inserts its children just below it and collapsing removes them. Item data comes from XML
 * nodes with title, tid and parentid attributes, either from the MenuText asset in Start or from
 * Initialize; only rows whose parent is RootId are created at first. MyTreeViewItem rows call back
 * into CreatItemChild and DeleteItemChild when their toggles change, and IsSetState, SelectItem
 * and DisenableItemId are the state both classes read and write. After rows are added or removed,
 * a one-frame-delayed pass gives every row the widest row's width.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using System.Xml;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyTreeView : MonoBehaviour
{
    #region public Field
    public UnityEngine.Object ItemTemplete;
    public RectTransform List;
    public string RootId = "6";
    public float Shrinkage = 10;
    public MyTreeViewItem SelectItem;
    public TextAsset MenuText;
    [NonSerialized]
    public bool IsSetState;
    public bool IsParentClick;
    #endregion

    #region private Filed
    private List<MyTreeViewItemData> _items = new List<MyTreeViewItemData>();
    /// <summary>
    /// 把项id赋值此变量后停用点击
    /// </summary>
    public string DisenableItemId = string.Empty;
    [SerializeField]
    TreeItemEvent onItem_Click = new TreeItemEvent();
    [SerializeField]
    TreeItemEvent onTreeViewStart = new TreeItemEvent();
    //记录第一个选中项
    [NonSerialized]
    public string FristSelectItemId = string.Empty;
    #endregion

    public TreeItemEvent OnItem_Click
    {
        set { onItem_Click = value; }
        get { return onItem_Click; }
    }
    /// <summary>
    /// 把项id赋值FirstSelectItemId后生效
    /// </summary>
    /// <value>The tree view start.</value>
    public TreeItemEvent TreeViewStart
    {
        set { onTreeViewStart = value; }
        get { return onTreeViewStart; }
    }
    [SerializeField]
    TreeItemEvent onTreeViewClose = new TreeItemEvent();
    public TreeItemEvent TreeViewClose
    {
        set { onTreeViewClose = value; }
        get { return onTreeViewClose; }
    }
    /// <summary>
    /// A parameterless UnityEvent, so listeners read the tree's fields (such as FristSelectItemId)
    /// rather than receiving arguments.
    /// </summary>
    [Serializable]
    public class TreeItemEvent : UnityEvent { }
    public List<MyTreeViewItemData> Items
    {
        get { return _items; }
        set
        {
            // Replaces the whole tree: existing rows are cleared and only rows whose ParentId
            // equals RootId are created, so RootId must already be set before assigning.
            _items = value;
            GlobalClass.ClearList(List);
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].ParentId == RootId)
                {
                    GameObject go = Instantiate(ItemTemplete) as GameObject;
                    go.SetActive(true);
                    go.GetComponent<MyTreeViewItem>().Data = _items[i];
                    bool haveChild = HaveChild(_items[i].Id);
                    // Only leaf rows join the ToggleGroup, so at most one leaf is on while parent
                    // rows stay on independently to keep their branches expanded.
                    if (!haveChild)
                    {
                        go.GetComponent<MyTreeViewItem>().UITog.group = List.GetComponent<ToggleGroup>();
                    }
                    go.GetComponent<MyTreeViewItem>().HaveChild = haveChild;
                    go.transform.SetParent(List, false);
                }
            }
            StartCoroutine(UpdateItemWidth());
        }
    }

    /// <summary>
    /// Waits one frame, then finds the widest row's Width and sets it as every row's minWidth; for
    /// example, widths 120, 90 and 150 leave all rows at minWidth 150.
    /// </summary>
    private IEnumerator UpdateItemWidth()
    {
        yield return null;
        float width = 0;
        for (int i = 0; i < List.childCount; i++)
        {
            if (List.GetChild(i).GetComponent<MyTreeViewItem>().Width > width)
                width = List.GetChild(i).GetComponent<MyTreeViewItem>().Width;
        }
        for (int i = 0; i < List.childCount; i++)
        {
            List.GetChild(i).GetComponent<MyTreeViewItem>().LElement.minWidth = width;
        }
    }
    /// <summary>
    /// This method active when you need create treeView from you xmlfile
    /// And main attention that MenuText must be nullptr that is empty
    /// </summary>
    /// <param name="nodes">Nodes.</param>
    /// <param name="pid">Pid.</param>
    public void Initialize(XmlNodeList nodes, string pid)
    {
        // Skipped when MenuText is set, because Start builds the tree from that asset instead.
        if (MenuText == null && nodes != null)
        {
            RootId = pid;
            foreach (XmlNode node in nodes)
            {
                string id = node.Attributes["tid"].Value;
                string parentId = node.Attributes["parentid"].Value;
                // MenuData maps each id to its parent id for IsParentMenu; for a repeated id, only
                // the first parent is kept. It is filled only here, so on the MenuText path
                // ItemClick matches only a row whose name equals the id.
                if (!MenuData.ContainsKey(id))
                {
                    MenuData.Add(id, parentId);
                }
            }
            // After MenuData, so a start listener's ItemClick finds the ancestors.
            InitializeItems(nodes);
        }
    }
    /// <summary>
    /// when by manual you need ouput some menu xml
    /// </summary>
    void Start()
    {
        if (MenuText != null)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(MenuText.text);
            // Reads the child nodes of the "note" element, and those rows hang from the parent id
            // "Menu".
            XmlNodeList nodes = doc.SelectSingleNode("note").ChildNodes;
            RootId = "Menu";
            InitializeItems(nodes);
        }
    }
    /// <summary>
    /// Initializes the items with creating your menu items by xmlNodeList
    /// </summary>
    /// <param name="Nodes">Nodes.</param>
    private void InitializeItems(XmlNodeList Nodes)
    {
        List<MyTreeViewItemData> items = new List<MyTreeViewItemData>();
        for (int i = 0; i < Nodes.Count; i++)
        {
            XmlNode node = Nodes[i];
            // Each node needs all three attributes; a missing one makes Attributes[...] return
            // null, and reading Value then throws.
            string title = node.Attributes["title"].Value;
            string id = node.Attributes["tid"].Value;
            string parentId = node.Attributes["parentid"].Value;
            items.Add(new MyTreeViewItemData(id, parentId, title));
        }
        Items = items;
        // Set before onTreeViewStart fires so a start listener can select the first leaf.
        FristSelectItemId = GetFristChild(RootId);
        if (onTreeViewStart != null)
        {
            onTreeViewStart.Invoke();
        }
    }

    Dictionary<string, string> MenuData = new Dictionary<string, string>();
    /// <summary>
    /// Determines whether this instance is parent menu the specified Menuid id.
    /// </summary>
    /// <returns><c>true</c> if this instance is parent menu the specified Menuid id; otherwise, <c>false</c>.</returns>
    /// <param name="Menuid">Menuid.</param>
    /// <param name="id">Identifier.</param>
    private bool IsParentMenu(string Menuid, string id)
    {
        bool isParent = false;
        if (Menuid == id)
        {
            return true;
        }
        if (MenuData.ContainsKey(id))
        {
            if (MenuData[id] == Menuid)
            {
                isParent = true;
            }
            else
            {
                isParent = IsParentMenu(Menuid, MenuData[id]);
            }
        }
        return isParent;
    }
    /// <summary>
    /// Item the specified ItemName.
    /// </summary>
    /// <param name="ItemName">Item name.</param>
    public void ItemClick(string ItemName)
    {
        // Rows are named after their ids, so the first row in sibling order that is ItemName or
        // one of its ancestors is the one turned on.
        for (int i = 0; i < List.childCount; i++)
        {
            Toggle tog = List.GetChild(i).GetComponent<Toggle>();


            if (IsParentMenu(tog.name, ItemName))
            {
                if (SelectItem)
                {
                    SelectItem.GetComponent<Toggle>().isOn = false;

                }
                Debug.Log("select:" + tog.name);

                // When an ancestor row is turned on on the way to ItemName, IsNoItemClick stops
                // that row's ShowOrHide from raising OnItem_Click, and the flag is cleared right
                // after.
                if (ItemName != tog.name)
                    tog.GetComponent<MyTreeViewItem>().IsNoItemClick = true;
                tog.isOn = true;
                tog.GetComponent<MyTreeViewItem>().IsNoItemClick = false;

                StartCoroutine(Item_Click(tog.name));
                break;
            }
        }
    }

    /// <summary>
    /// One frame later, turns on the first row whose parent is ItemName, then repeats for that row
    /// if it has children. This follows first children down, not the path to a particular id.
    /// </summary>
    private IEnumerator Item_Click(string ItemName)
    {
        yield return null;
        for (int i = 0; i < List.childCount; i++)
        {
            Toggle tog = List.GetChild(i).GetComponent<Toggle>();
            if (tog.GetComponent<MyTreeViewItem>().Data.ParentId == ItemName)
            {
                tog.isOn = true;
                if (tog.GetComponent<MyTreeViewItem>().HaveChild)
                {
                    StartCoroutine(Item_Click(tog.name));
                }
                break;

            }
        }
    }

    /// <summary>
    /// Creatit item child.
    /// </summary>
    /// <param name="ParentItem">Parent item.</param>
    public void CreatItemChild(MyTreeViewItem ParentItem)
    {
        // IsSetState makes ShowOrHide ignore toggle changes on the new rows while they are set up,
        // such as the isOn change for the disabled row.
        IsSetState = true;
        // Children go right after the parent: a parent at sibling 3 gets children at 4, 5 and so
        // on, in _items order.
        int index = GetItemIndex(ParentItem.transform) + 1;
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i].ParentId == ParentItem.Data.Id)
            {
                GameObject go = Instantiate(ItemTemplete) as GameObject;
                go.SetActive(true);
                // Indent adds up by depth: with Shrinkage 10, a root row is at 0, its child at 10
                // and a grandchild at 20.
                go.GetComponent<MyTreeViewItem>().shrinkage = ParentItem.shrinkage + Shrinkage;
                go.GetComponent<MyTreeViewItem>().Data = _items[i];
                bool haveChild = HaveChild(_items[i].Id);
                if (!haveChild)
                {
                    go.GetComponent<MyTreeViewItem>().UITog.group = List.GetComponent<ToggleGroup>();
                }
                // The row recorded as the selected leaf comes back on and locked when its branch
                // is expanded again.
                if (go.GetComponent<MyTreeViewItem>().Data.Id == DisenableItemId)
                {
                    go.GetComponent<Toggle>().isOn = true;
                    go.GetComponent<Toggle>().interactable = false;
                }
                go.GetComponent<MyTreeViewItem>().HaveChild = haveChild;
                go.transform.SetParent(List, false);
                go.transform.SetSiblingIndex(index++);
            }
        }
        StartCoroutine(UpdateItemWidth());
        IsSetState = false;
    }
    /// <summary>
    /// Deletes the item child.
    /// </summary>
    /// <param name="ParentItem">Parent item.</param>
    public void DeleteItemChild(MyTreeViewItem ParentItem)
    {
        // Removes descendants before each direct child, working backwards. Destroy takes effect at
        // the end of the frame, so GetChild(i) still returns the same row after the call.
        for (int i = List.childCount - 1; i >= 0; i--)
        {
            MyTreeViewItem item = List.GetChild(i).GetComponent<MyTreeViewItem>();
            if (item.Data.ParentId == ParentItem.Data.Id)
            {
                if (item.HaveChild)
                    DeleteItemChild(item);
                Destroy(List.GetChild(i).gameObject);
                if (List.GetChild(i).GetComponent<MyTreeViewItem>().Data.Id == ParentItem.Data.Id)
                {
                    break;
                }
            }
        }
        StartCoroutine(UpdateItemWidth());
    }

    private bool HaveChild(string id)
    {
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i].ParentId == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns -1 when Item is not a child of List, so CreatItemChild would then insert at index 0.
    /// </summary>
    private int GetItemIndex(Transform Item)
    {
        int index = -1;
        for (int i = 0; i < List.childCount; i++)
        {
            if (Item == List.GetChild(i))
            {
                index = i;
                break;
            }
        }
        return index;
    }
    /// <summary>
    /// Follows the first child in _items order down to a leaf and returns its id, or id itself if
    /// it has no children. For example, with a under 6 and b under a, GetFristChild("6") returns
    /// "b".
    /// </summary>
    public string GetFristChild(string id)
    {
        string leafId = string.Empty;
        for (int i = 0; i < _items.Count; i++)
        {
            if (_items[i].ParentId == id)
            {
                leafId = GetFristChild(_items[i].Id);
                break;
            }
        }
        if (leafId == string.Empty)
        {
            leafId = id;
        }
        return leafId;
    }
}
