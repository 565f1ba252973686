/*
 * Shows products on pages of toggles and keeps the user's choice in SelectProduts, keyed by
 * product ID. Because each toggle's object name is the product ID, the choice survives page
 * changes. Start connects every toggle to Select_Click. ISetItems fills one item per frame and
 * restores its checked state from the table. Toggle changes made in code happen while IsSetItem is
 * raised, so Select_Click ignores them and only user clicks change the table.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 选择产品的分页列表：每项是一个开关，打开即选中该产品。SelectProduts 记录选中的产品（产品ID对应产品数据），
/// 翻页后选中状态保留；SelectCount 大于 0 时最多选这么多个。
/// </summary>
public class SelectProductPage : PageListBase
{
    //可选数量，0 为不限
    public int SelectCount = 0;
    //选中的产品
    public Hashtable SelectProduts = new Hashtable();
    //正在填充项（此时开关的变化不是用户选择）
    private bool IsSetItem = false;

    void Start()
    {
        for (int i = 0; i < GameObjectItems.Length; i++)
        {
            Toggle tog = GameObjectItems[i].GetComponent<Toggle>();
            // tog is declared inside the loop, so each listener captures its own toggle.
            tog.onValueChanged.AddListener((bool isOn) => { Select_Click(tog); });
        }
    }

    public override void ClearItem(GameObject Item)
    {
        // Unchecking here would otherwise reach Select_Click and remove the product from the
        // selection.
        IsSetItem = true;
        Item.GetComponent<Toggle>().isOn = false;
        IsSetItem = false;
        Item.name = "object";
        Item.transform.Find("ProductName").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("ProductImage").GetComponent<Image>().sprite = null;
        Item.SetActive(false);
    }

    public override void SetPageOrItems(ArrayList Items)
    {
        // 新的一页开始填写时，停止上一页的填写
        StopCoroutine("ISetItems");
        // Started by name so the StopCoroutine call above can stop it.
        StartCoroutine("ISetItems", Items);
    }

    /// <summary>
    /// 每帧填写一项：名称、缩略图和是否选中
    /// </summary>
    IEnumerator ISetItems(ArrayList Items)
    {
        for (int i = 0; i < Items.Count; i++)
        {
            ProductData data = (ProductData)Items[i];
            GameObject ItemObject = GameObjectItems[i];
            // Select_Click reads the product ID back from this name.
            ItemObject.name = data.Id;
            ItemObject.transform.Find("ProductName").GetComponent<Text>().text = data.Title + data.Name;
            // Loads a 168 by 168 thumbnail from the product's small image path.
            ItemObject.transform.Find("ProductImage").GetComponent<Image>().sprite = ImageTool.LoadSpritByPath(data.MinPath, 168, 168, false);
            IsSetItem = true;
            // Checks the item if the product was chosen on an earlier visit to the page.
            ItemObject.GetComponent<Toggle>().isOn = SelectProduts.Contains(data.Id);
            IsSetItem = false;
            ItemObject.SetActive(true);
            yield return null;
        }
        // Hidden only after every item on the page is filled.
        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(false);
        }
    }

    /// <summary>
    /// 选中或取消产品
    /// </summary>
    public void Select_Click(Toggle Tog)
    {
        if (IsSetItem)
        {
            return;
        }
        if (Tog.isOn)
        {
            // With SelectCount 3 and three products chosen, a fourth toggle is switched back off
            // under the guard, and a message gives the limit.
            if (SelectCount > 0 && SelectProduts.Count >= SelectCount)
            {
                IsSetItem = true;
                Tog.isOn = false;
                IsSetItem = false;
                UguiMessageBox.Show("提示", "最多可以选择" + SelectCount + "个产品");
                return;
            }
            if (!SelectProduts.Contains(Tog.name))
            {
                // Expects the ID to be in GlobalClass.Products. The Contains check stops a
                // duplicate key from being added.
                SelectProduts.Add(Tog.name, GlobalClass.Products[Tog.name]);
            }
        }
        else
        {
            // Hashtable.Remove does nothing when the key is absent.
            SelectProduts.Remove(Tog.name);
        }
    }

    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // The transform parameter is not used; the list slides 1000 units, and Complete runs when
        // the tween ends.
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000, AnimSpeed, false).OnComplete(() => { Complete(); });
    }

    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(1000, AnimSpeed, false).OnComplete(() => { Complete(); });
    }
}
