/*
 * Shows products as a paged grid of tiles for Product, which passes lists through SetItems
 * inherited from PageListBase. AdaptiveScreen sizes the grid to five columns and as many rows as
 * fit, and SetPageOrItems restarts ISetProduct to fill tiles with thumbnails and names. Tile
 * clicks travel back to Product through Item_Click. Adding a favourite posts to the login server
 * and records the reply in ProductConllection.ConllectionList.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class ProductPage : PageListBase
{
    public delegate void ItemClickEventHandler(Button Btn);
    /// <summary>
    /// Product subscribes in its Start; raised by ItemClick.
    /// </summary>
    public event ItemClickEventHandler Item_Click;

    public override void AdaptiveScreen()
    {
        GridLayoutGroup Grid = List.GetComponent<GridLayoutGroup>();

        //计算可用高度
        float avaliableHeight = UICanvesScaler.GetScaleHeight() - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y) - 60f;
        if (avaliableHeight < Grid.cellSize.y)
        {
            avaliableHeight = Grid.cellSize.y;
        }
        //计算可显示条目
        int rownum = Mathf.FloorToInt(avaliableHeight / (Grid.cellSize.y));
        float ySpacing = 0f;
            
        if (rownum > 1)
        {

            ySpacing = (avaliableHeight - Grid.cellSize.y * rownum - Grid.padding.top - Grid.padding.bottom) / (rownum - 1);
        }
        // Spacing is capped at 40; with a single row it stays 0.
        if (ySpacing > 40)
        {
            ySpacing = 40;
        }

        Grid.spacing = new Vector2(Grid.spacing.x, ySpacing);

        // Five tiles per row, so a page holds rownum × 5 products, 15 in the example.
        pageItems = rownum * 5 ;
        //按显示产品数量计算最大宽度（确保折行）
        float sizeX = 5 * Grid.cellSize.x + 4 * Grid.spacing.x + Grid.padding.left + Grid.padding.right ;
        float sizeY = rownum * Grid.cellSize.y + (rownum - 1) * Grid.spacing.y + Grid.padding.top + Grid.padding.bottom;
        List.sizeDelta = new Vector2(sizeX, sizeY);

    }



    /// <summary>
    /// 清空物体展示
    /// </summary>
    /// <param name="Item"></param>
    public override void ClearItem(GameObject Item)
    {
        // Returns a tile to its blank state so a short page shows no leftovers from the previous
        // one.
        Item.SetActive(false);
        Item.name = "object";
        Item.transform.Find("ProductName").GetComponent<Text>().text = string.Empty;
        Item.transform.Find("ProductImage").GetComponent<Image>().sprite = null;
    }
    /// <summary>
    /// 下一页动画效果
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="Complete"></param>
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        // Slides the list 1000 units left here, or right in ProPageAnimation, over AnimSpeed, then
        // calls Complete.
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000, AnimSpeed, false).OnComplete(() => { Complete(); });
    }

    /// <summary>
    /// 上一页动画效果
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="Complete"></param>
    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(1000, AnimSpeed, false).OnComplete(() => { Complete(); }); 
    }

    public override void SetPageOrItems(ArrayList Items)
    {
        // Stopping by name works because the coroutine is started by name; an earlier fill stops
        // before the new items are written, so two fills never write into the same tiles.
        StopCoroutine("ISetProduct");
        StartCoroutine("ISetProduct", Items);
    }
    /// <summary>
    /// 加载产品数据
    /// </summary>
    /// <param name="Items"></param>
    /// <returns></returns>
    IEnumerator ISetProduct(ArrayList Items)
    {
        WWW LoadTexture = null;
        for (int i = 0; i < Items.Count; i++)
        {
            ProductData product = (ProductData)Items[i];
            
            LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(product.MinPath));

            // Each thumbnail load is awaited before the next, so tiles appear one at a time in
            // list order.
            yield return LoadTexture;
            // On a load error the image keeps whatever it had, but the tile still gets its name
            // and is shown.
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                // Items[i] fills GameObjectItems[i], so Items must not outnumber the tile objects.
                GameObjectItems[i].transform.Find("ProductImage").GetComponent<Image>().sprite = GlobalClass.CreatSprite(LoadTexture.texture,168,168);
            }
            LoadTexture.Dispose();
            // The favourite button is hidden in login mode "0" and shown otherwise.
            if (UserDataHelper.Loginway == "0")
            {
                GameObjectItems[i].transform.Find("Collection").gameObject.SetActive(false);
            }
            else
            {
                GameObjectItems[i].transform.Find("Collection").gameObject.SetActive(true);
            }
            // The tile's name becomes the product id, read back by Product.Product_Click and
            // Collection_Click.
            GameObjectItems[i].name = product.Id;
            GameObjectItems[i].transform.Find("ProductName").GetComponent<Text>().text = product.Title + product.Name;
            GameObjectItems[i].SetActive(true);
        }
        LoadTexture = null;
        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(false);
        }
        Resources.UnloadUnusedAssets();
    }

    #region 按钮事件

    public void ItemClick(Button Btn)
    {
        // Does nothing when no handler is attached.
        if (Item_Click != null)
            Item_Click(Btn);

    }

    /// <summary>
    /// 收藏
    /// </summary>
    /// <param name="Item"></param>
    public void Collection_Click(GameObject Item)
    {

        string pid = Item.name;
        // A product already in ConllectionList sends no request.
        if (!ProductConllection.ConllectionList.Contains(pid))
        {
            StartCoroutine(UpdateCollection(pid));
        }
        else
        {
            UguiMessageBox.Show("提示", "已经收藏过了");
        }
    }

    IEnumerator UpdateCollection(string Pid)
    {
        UguiWaitingBox.Show("添加到收藏...");
        WWWForm message = new WWWForm();
        message.AddField("a", "Add_Userfavorite");
        message.AddField("proid", Pid);
        message.AddField("username", UserDataHelper.User_Name);
        message.AddField("brandid", UserDataHelper.Brand);

        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            // The reply is "code*text": "1" records Pid with the returned text as its favourite
            // id, "-1" shows the text as a message, and any other code does nothing.
            string[] resstr = NetworkObject.text.Split('*');
            switch (resstr[0])
            {
                case "1":
                    ProductConllection.ConllectionList.Add(Pid, resstr[1]);
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", resstr[1]);
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "添加失败，请检查网络连接");
        }

    }
    #endregion

}
