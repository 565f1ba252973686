/*
 * Runs a product-picker window: the static Show overloads load and instantiate the
 * "SelectProductCanvas" prefab, then give its component either an id table of products to exclude
 * or a selection limit for PList, plus a callback. Tree-menu events and the search box start
 * coroutines that scan GlobalClass.Products, skip excluded ids, and place each match's spare-part
 * entries right after it before handing the list to PList.SetItems. AddProduct sends the keys of
 * PList.SelectProduts to the callback, then CloseAddProductWindows resets the toggles and destroys
 * the window.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;
using System;
using UnityEngine.EventSystems;

public class SelectProducCompent : MonoBehaviour {

    public SelectProductPage PList;

    public MyTreeView TreeViewMenu;

    public static SelectProducCompent Init;
    UnityAction<ArrayList> CallBack;
    /// <summary>
    /// Checked by product id with Contains. It starts empty, so when the count-limited Show is used
    /// nothing is excluded.
    /// </summary>
    private Hashtable ToruleoutProductList = new Hashtable();

	// Use this for initialization
	void Awake () {
        // Only the first instance registers itself; CloseAddProductWindows destroys its own window.
        if (Init == null)
        {
            Init = this;
        }
	}
    void Start()
    {
        TreeViewMenu.Initialize(GlobalClass.ProductMenuNodes, "6");
    }
    /// <summary>
    /// 添加指定产品
    /// </summary>
    /// <param name="ToruleoutProduct">要排除的产品</param>
    /// <param name="callback"></param>
    public static void Show(Hashtable ToruleoutProduct, UnityAction<ArrayList> callback)
    {
        GameObject selectcompent = (GameObject)GameObject.Instantiate(Resources.Load("SelectProductCanvas"));
        // Instantiate has already run Awake, but these fields are set before Start and before any
        // menu event reaches this component.
        selectcompent.GetComponent<SelectProducCompent>().ToruleoutProductList = ToruleoutProduct;
        selectcompent.GetComponent<SelectProducCompent>().CallBack = callback;
    }
    /// <summary>
    /// 选择可选数量的产品
    /// </summary>
    /// <param name="SelectCount"></param>
    /// <param name="callback"></param>
    public static void Show(int SelectCount, UnityAction<ArrayList> callback)
    {
        GameObject selectcompent = (GameObject)GameObject.Instantiate(Resources.Load("SelectProductCanvas"));
        // Unlike the other overload, this leaves the exclusion table empty.
        selectcompent.GetComponent<SelectProducCompent>().PList.SelectCount = SelectCount;
        selectcompent.GetComponent<SelectProducCompent>().CallBack = callback;
    }
    public void MenuStart(MyTreeView Tree)
    {
        if (Tree.FristSelectItemId == "new")
        {
            // Selecting "new" cancels any listing coroutine still running before starting another;
            // other ids start without cancelling.
            StopAllCoroutines();
            StartCoroutine(GetNewProduct());
        }
        else
        {
            StartCoroutine(GetProduct(Tree.FristSelectItemId));
        }
    }
    public void MenuClick(MyTreeView Tree)
    {
        if (Tree.SelectItem.Data.Id == "new")
        {
            StopAllCoroutines();
            StartCoroutine(GetNewProduct());
        }
        else if (!Tree.SelectItem.HaveChild)
        {
            StartCoroutine(GetProduct(Tree.SelectItem.Data.Id));
        }
    }
    IEnumerator GetNewProduct()
    {
        ArrayList products = new ArrayList();
        foreach(string ProdId in GlobalClass.Products.Keys)
        {
            ProductData product = GlobalClass.Products[ProdId];
            if(product.IsNew && !ToruleoutProductList.Contains(product.Id))
            {
                products.Add(product);
                // Spare parts are inserted directly after their owner, so for product id "12" the
                // list holds that product followed by every entry whose ParentId is "N12".
                List<ProductData> NFaceDatas = GetNFaceDatas(product.Id);
                for (int i = 0; i < NFaceDatas.Count; i++)
                {
                    products.Add(NFaceDatas[i]);
                }
            }
        }
        PList.SetItems(products);
        yield return null;
        // The empty list has already been applied, and the message appears one frame later.
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "该系列暂无产品", UguiMessageButtonStyle.Ok);
        }
    }
    /// <summary>
    /// 释放内存
    /// </summary>
    /// <param name="List"></param>
    void ClearList(RectTransform List)
    {
        // Destroy takes effect at the end of the frame, so DetachChildren is what empties the
        // transform at once; the assets are unloaded after that.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }

    IEnumerator GetProduct(string parentid)
    {
        ArrayList products = new ArrayList();
        foreach (string ProdId in GlobalClass.Products.Keys)
        {
            ProductData product = GlobalClass.Products[ProdId];
            if (product.ParentId == parentid && !ToruleoutProductList.Contains(product.Id))
            {
                products.Add(product);
                List<ProductData> NFaceDatas = GetNFaceDatas(product.Id);
                for (int i = 0; i < NFaceDatas.Count; i++)
                {
                    products.Add(NFaceDatas[i]);
                }
            }
        }
        PList.SetItems(products);
        yield return null;
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "该系列暂无产品", UguiMessageButtonStyle.Ok);
        }
    }

    /// <summary>
    /// 获取单个面包对应的备件
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    List<ProductData> GetNFaceDatas(string id)
    {
        List<ProductData> Products = new List<ProductData>();
        foreach (string ProdId in GlobalClass.Products.Keys)
        {
            ProductData product = GlobalClass.Products[ProdId];
            // Each call scans the whole product table again, and excluded spare parts are dropped
            // here as well.
            if (product.ParentId == "N" + id && !ToruleoutProductList.Contains(product.Id))
            {
                Products.Add(product);
            }
        }
        return Products;
    }

    public void Select(InputField SelectText)
    {
        // Empty search text is ignored, and the current list stays as it is.
        if (SelectText.text != string.Empty)
        {
            StartCoroutine(GetSelectProduct(SelectText.text));
        }
    }
    IEnumerator GetSelectProduct(string SelectText)
    {
        yield return null;
        ArrayList products = new ArrayList();
        foreach (string ProdId in GlobalClass.Products.Keys)
        {
            ProductData product = GlobalClass.Products[ProdId];
            // Both sides are upper-cased, which makes the match case-insensitive; for example "ab"
            // finds "Cabinet".
            if (product.Name.ToUpper().Contains(SelectText.ToUpper()) && !ToruleoutProductList.Contains(product.Id))
            {
                products.Add(product);
                List<ProductData> NFaceDatas = GetNFaceDatas(product.Id);
                for (int i = 0; i < NFaceDatas.Count; i++)
                {
                    products.Add(NFaceDatas[i]);
                }
            }
        }
        // When nothing matches, the previously shown list is kept and only the message is shown.
        if (products.Count == 0)
        {
            UguiMessageBox.Show("提示", "没有搜索到符合条件的产品！", UguiMessageButtonStyle.Ok);
        }
        else
        {
            PList.SetItems(products);
        }
        Resources.UnloadUnusedAssets();
    }

    public void AddProduct()
    {
        if (PList.SelectProduts.Count > 0)
        {
            ArrayList products = new ArrayList();
            foreach (DictionaryEntry entry in PList.SelectProduts)
            {
                // Only the keys of the selection table are passed on, and its values are not used.
                products.Add(entry.Key);
            }
            if (CallBack != null)
            {
                // The callback runs while the window still exists, before it is destroyed below.
                CallBack(products);
            }
            CloseAddProductWindows();
        }
        else
        {
            // With nothing selected, the window stays open.
            UguiMessageBox.Show("提示", "请选择要添加的产品");
        }
    }

    public void CloseAddProductWindows()
    {
        // Every item toggle is switched off and the selection table is cleared before the window
        // is destroyed.
        for (int i = 0; i < PList.GameObjectItems.Length; i++)
        {
            PList.GameObjectItems[i].GetComponent<Toggle>().isOn = false;
        }
        PList.SelectProduts.Clear();
        Destroy(gameObject);
    }

}
