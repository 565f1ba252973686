/*
 * Drop-down list built on uGUI. Each option is a MyComboBoxItem in the Items ArrayList plus a row
 * GameObject under ItemsList whose name is the option's index, so a click maps back to its data by
 * parsing that name. Awake creates the list and registers rows already in the scene, so AddItem
 * needs Awake to have run first. Show and Hide animate ItemsPanel's height with DOTween, and
 * Update hides the panel on a click that misses it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System;

public struct MyComboBoxItem
{
    public string Text;
    /// <summary>
    /// Null for rows registered by AddItemByObject.
    /// </summary>
    public object Value;

    public MyComboBoxItem(string _text, object _value)
    {
        Text = _text;
        Value = _value;
    }
}

public class MyComboBox : MonoBehaviour
{
    /// <summary>
    /// Item项集
    /// </summary>
    private ArrayList _items;
    /// <summary>
    /// 选项集
    /// </summary>
    public ArrayList Items
    {
        get { return _items; }
        set { _items = value; }
    }

    // 选项的索引
    public int SelectIndex = 0;

    public RectTransform ItemsPanel;            // 选项放置区位置
    public Text MyComboBoxText;             // 显示用的文本
    public RectTransform ItemsList;             // 列表集
    public Vector2 ItemsPanelSize;              //选项放置区大小
    public UnityEngine.Object ItemObject;                //生成选项的物件
    public object SelectItem;
    public string DefaultText;              // 默认的显示文本
    /// <summary>
    /// 动画效果的速度，单位 秒
    /// </summary>
    public float AnimationSpeed = 0.2f;

    // 委托
    public delegate void ItemClickEventHandler(MyComboBoxItem Item);

    // 事件
    /// <summary>
    /// 选实项
    /// </summary>
    public event ItemClickEventHandler ItemOnClick;

    /// <summary>
    /// 初始化
    /// </summary>
    void Awake()
    {
        Items = new ArrayList();
        ItemsPanel.gameObject.SetActive(false);
        // Collapses the panel to zero height so that Show grows it from nothing to ItemsPanelSize.
        ItemsPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(ItemsPanelSize.x, 0.0f);
        if (ItemsList.childCount > 0)
        {
            for (int i = 0; i < ItemsList.childCount; i++)
            {
                AddItemByObject(ItemsList.GetChild(i).gameObject);
            }
        }

        MyComboBoxText.text = DefaultText;
    }

    /// <summary>
    /// 添加选项
    /// </summary>
    /// <param name="_Text"></param>
    /// <param name="_Value"></param>
    public void AddItem(string _Text, object _Value)
    {
        _items.Add(new MyComboBoxItem(_Text, _Value));
        GameObject Item = Instantiate(ItemObject) as GameObject;
        // The name is the new item's index: with two items already present, the third is named
        // "2".
        Item.name = (_items.Count - 1).ToString();
        Item.transform.Find("Text").GetComponent<Text>().text = _Text;
        Item.GetComponent<RectTransform>().SetParent(ItemsList, false);
        Item.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        // The prefab needs a child named Text and a ButtonClick component.
        Item.GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(this.ItemsClick);
    }

    /// <summary>
    /// 直接用物件添加Item
    /// </summary>
    /// <param name="Item"></param>
    public void AddItemByObject(GameObject Item)
    {
        //添加项数据，预留扩展
        _items.Add(new MyComboBoxItem(Item.transform.Find("Text").GetComponent<Text>().text, null));
        Item.name = (_items.Count - 1).ToString();
        Item.GetComponent<ButtonClick>().ButtonOnClick += new ButtonClick.ButtonClickEventHandler(this.ItemsClick);
    }

    /// <summary>
    /// 选择项触发事件
    /// </summary>
    /// <param name="Btn"></param>
    public void ItemsClick(Button Btn)
    {

        // Row names must be the index strings set by AddItem and AddItemByObject; any other name
        // makes int.Parse throw.
        SelectIndex = int.Parse(Btn.name);
        // 获取时从选项数据里获取。
        SelectItem = Items[SelectIndex];
        MyComboBoxText.text = ((MyComboBoxItem)SelectItem).Text;
        // The panel starts closing before ItemOnClick runs, and the label already shows the new
        // text.
        Hide();
        if (this.ItemOnClick != null)
        {
            this.ItemOnClick((MyComboBoxItem)SelectItem);
        }
    }



    /// <summary>
    /// 显示选项区
    /// </summary>
    public void Show()
    {
        // Also ignored while a Hide animation runs, since the panel stays active until that
        // animation completes.
        if (ItemsPanel.gameObject.activeSelf == false)
        {
            ItemsPanel.gameObject.SetActive(true);
            ItemsPanel.DOSizeDelta(ItemsPanelSize, AnimationSpeed, true);
        }
    }

    /// <summary>
    /// 隐藏选项区
    /// </summary>
    void Hide()
    {
        ItemsPanel.DOSizeDelta(new Vector2(ItemsPanelSize.x, 0.0f), AnimationSpeed, true).OnComplete(() =>
        {
            ItemsPanel.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// 检测隐藏事件
    /// </summary>
    void Update()
    {
        // 如果点击非选项区隐藏选项
        if (Input.GetMouseButtonDown(0) && ItemsPanel.gameObject.activeSelf)
        {
            // Casts a 3D physics ray of length 10 from the main camera, so only a collider on an
            // object named like ItemsPanel keeps the panel open.
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;

            // 判断射线碰撞
            Physics.Raycast(ray, out hit, 10);
            if (hit.collider != null && hit.collider.gameObject.name == ItemsPanel.name)
            {
                return;
            }
            Hide();
        }
    }

    /// <summary>
    /// 清空选项和选择项
    /// </summary>
    public void ClearItem()
    {
        for (int i = 0; i < ItemsList.childCount; i++)
        {
            Destroy(ItemsList.GetChild(i).gameObject);
        }
        // Destroy only acts at frame end; detaching now empties ItemsList at once, so rows added
        // in the same frame don't sit with the old ones.
        ItemsList.DetachChildren();
        ItemsList.anchoredPosition = new Vector2(ItemsList.anchoredPosition.x, 0);
        // -1 means nothing is chosen, unlike the start value 0.
        SelectIndex = -1;
        SelectItem = null;
        Items.Clear();
        MyComboBoxText.text = DefaultText;
        Resources.UnloadUnusedAssets();
    }
}
