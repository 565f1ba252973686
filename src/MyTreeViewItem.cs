/*
 * One row of MyTreeView: assigning Data names the GameObject after the item id, so the tree can
 * find the row by name, sets the label and lays out the indent, icon and label. ShowOrHide reacts
 * to the row's toggle by asking the tree to insert or remove child rows and rotating the State
 * arrow for parents, or by locking the toggle for leaves. It also updates the tree's SelectItem
 * and DisenableItemId and raises OnItem_Click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MyTreeViewItem : MonoBehaviour
{
    #region 
    /// <summary>
    /// 组件
    /// </summary>
    /// 
    public MyTreeView Tree;
    /// <summary>
    /// 数据
    /// </summary>
    private MyTreeViewItemData _data;
    /// <summary>
    /// 缩进量
    /// </summary>
    public float shrinkage;
    /// <summary>
    /// 标签rect
    /// </summary>
    public Text Label;
    /// <summary>
    /// 状态icorect
    /// </summary>
    public RectTransform State;
    /// <summary>
    /// icorect
    /// </summary>
    public RectTransform IcoRect;
    public Toggle UITog;
    /// <summary>
    /// 是否子级
    /// </summary>
    private bool _haveChild;
    /// <summary>
    /// 控件标准宽度
    /// </summary>
    public float Width;
    /// <summary>
    /// The LayoutElement
    /// </summary>
    [NonSerialized]
    public LayoutElement LElement; 
    #endregion

    #region Properties
    public MyTreeViewItemData Data
    {
        get { return _data; }
        set
        {
            _data = value;
            name = _data.Id;
            Label.text = _data.Title;
            StartCoroutine(UpdateWidth());
        }
    }

    /// <summary>
    /// Also shows the State arrow only for rows that have children.
    /// </summary>
    public bool HaveChild
    {
        get { return _haveChild; }
        set
        {
            _haveChild = value;
            State.gameObject.SetActive(value);
        }
    }
    #endregion

    void Start()
    {
        LElement = GetComponent<LayoutElement>();
    }

    /// <summary>
    /// Places the icon at Padding plus indent and the label Padding past the icon's right edge,
    /// then waits a frame so preferredWidth is ready. With Padding 5, shrinkage 10, icon width 20
    /// and label width 100, the icon is at 15, the label at 40 and Width is 140. Width then raises
    /// minWidth, or takes minWidth if that is larger.
    /// </summary>
    private IEnumerator UpdateWidth()
    {
        IcoRect.anchoredPosition = new Vector2(Padding + shrinkage, 0);
        RectTransform LabelRect = Label.GetComponent<RectTransform>();
        LabelRect.anchoredPosition = new Vector2(Padding + IcoRect.anchoredPosition.x + IcoRect.sizeDelta.x, 0);
        yield return null;
        Width = Label.preferredWidth + LabelRect.anchoredPosition.x;
        if (Width > LElement.minWidth)
            LElement.minWidth = Width;
        else
            Width = LElement.minWidth;
    }
 public float Padding = 5;
    /// <summary>
    /// Shows the or hide.
    /// </summary>
    /// <param name="Tog">Tog.</param>
    public void ShowOrHide(Toggle Tog)
    {
        // Ignores the change while the tree is adding rows.
        if (Tree.IsSetState)
        {
            return;
        }
        if (Tog.isOn)
        {
            // With IsParentClick, turning on any row releases a previously locked leaf selection
            // by unlocking it and turning it off.
            if (Tree.IsParentClick && Tree.SelectItem)
                if (!Tree.SelectItem.GetComponent<Toggle>().interactable)
                {
                    Tree.SelectItem.GetComponent<Toggle>().interactable = true;
                    Tree.SelectItem.GetComponent<Toggle>().isOn = false;
                }
            Tree.SelectItem = this;
            if (_haveChild)
            {
                Tree.CreatItemChild(Tog.GetComponent<MyTreeViewItem>());
                State.DOLocalRotate(new Vector3(0, 0, -90), 0.3f);
            }
            else
            {
                // A selected leaf is locked so clicking it again cannot turn it off, and its id is
                // kept so CreatItemChild can restore it after collapse and re-expand.
                Tree.DisenableItemId = Data.Id;
                Tog.interactable = false;
            }
            if (Tree.OnItem_Click != null && !IsNoItemClick)
            {
                Tree.OnItem_Click.Invoke();
            }
        }
        else
        {
            if (_haveChild)
            {
                Tree.DeleteItemChild(Tog.GetComponent<MyTreeViewItem>());
                State.DOLocalRotate(new Vector3(0, 0, 0), 0.3f);
            }
            else
            {
                // A leaf turned off, for example by the ToggleGroup when another leaf is chosen,
                // becomes clickable again.
                Tog.interactable = true;
            }
        }
    }

    public bool IsNoItemClick;
    private IEnumerator Close()
    {
        yield return null;
        bool close = true;
        for (int i = 0; i < Tree.List.childCount; i++)
        {
            Toggle tog = Tree.List.GetChild(i).GetComponent<Toggle>();
            // The tree counts as closed only if no root row is on and no child rows remain in the
            // list.
            if ((tog.GetComponent<MyTreeViewItem>().Data.ParentId == Tree.RootId && tog.isOn) || tog.GetComponent<MyTreeViewItem>().Data.ParentId != Tree.RootId)
            {
                Debug.Log(Tree.List.GetChild(i).name);
                close = false;
                break;
            }
        }
        if (close && Tree.TreeViewClose != null)
        {
            Tree.TreeViewClose.Invoke();
        }
    }
}
