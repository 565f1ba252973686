/*
 * Keeps a static table from product ID to favourite ID for use across screens, and shows the
 * favourites window. The window gets ProductFavoriteData entries, keeps only the products still
 * found in GlobalClass.Products, and fills its own product page with them. A click on a product
 * opens either its details or its VR view, using the same rule as the catalogue.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 产品收藏：收藏列表（产品ID对应收藏ID）和“我的收藏”界面。The view lists the favourite products in
/// its own ProductPage and opens one as the catalogue does.
/// </summary>
public class ProductConllection : MonoBehaviour
{
    //产品ID对应收藏ID
    public static Hashtable ConllectionList = new Hashtable();
    //收藏产品列表
    public ProductPage PPage
    {
        // Looked up again on every access, with no cached reference.
        get { return transform.Find("PPage").GetComponent<ProductPage>(); }
    }

    /// <summary>
    /// 显示收藏的产品（ProductFavoriteData 列表）；目录中已没有的产品不显示
    /// </summary>
    public static void ShowProductConllection(ArrayList Items)
    {
        GameObject Display = Instantiate(Resources.Load("ProductConllectionCanvas")) as GameObject;
        Display.name = "ProductConllectionCanvas";
        ProductConllection View = Display.GetComponent<ProductConllection>();
        // The click handler is subscribed before the items are set.
        View.PPage.Item_Click += View.Product_Click;
        ArrayList products = new ArrayList();
        foreach (ProductFavoriteData item in Items)
        {
            if (GlobalClass.Products.ContainsKey(item.Product_Id))
            {
                // Stores the catalogue's ProductData, not the favourite entry, because the product
                // page lists ProductData.
                products.Add(GlobalClass.Products[item.Product_Id]);
            }
        }
        View.PPage.SetItems(products);
    }

    /// <summary>
    /// 打开产品：同产品目录，没有场景、效果图和视频的产品显示详情，否则打开VR展示（隐藏收藏界面）
    /// </summary>
    void Product_Click(Button Btn)
    {
        // Set even when the product is no longer in the catalogue, in which case nothing opens.
        Product.ProductId = Btn.name;
        if (GlobalClass.Products.ContainsKey(Btn.name))
        {
            ProductData data = GlobalClass.Products[Btn.name];
            // Details open only when all three of scene, effect and video are null. Any one of
            // them leads to the VR view.
            if (data.Scene == null && data.Effect == null && data.Video == null)
            {
                ProductContent.Show(Btn.name, null);
            }
            else
            {
                SceneVRCtontroller.Show(new string[] { Btn.name }, gameObject);
            }
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
    }
}
