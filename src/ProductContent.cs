/*
 * Shows a product detail panel. `Show` loads the panel prefab and sets the product id and close
 * callback before `Start` runs, so `Start` can hook a long press on the QR image and start
 * `CreatProductContent`. That coroutine looks the product up in `GlobalClass.Products`. It
 * collects the main image and its child images, writes the info text, and renders a QR code for
 * the share URL. It then adds one toggle for the main image, one per effect image and one per
 * accessory, all in one toggle group wired to `ChangeImage`. `ChangeImage` maps a toggle's name
 * back to a list index and swaps the displayed sprite and text. The share, save and print actions
 * reuse `ProductShareUrl` and `ContentData`, and `Close` runs the callback before destroying the
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using ZXing;

public class ProductContent : MonoBehaviour
{

    public GameObject ContentObject;
    public RectTransform ContentBtnList;
    /// <summary>
    /// Assigned only when the id is found in `GlobalClass.Products`; otherwise it stays null.
    /// </summary>
    private ProductData ContentData;

    public string ProductId;

    public GameObject ShareBtn;
    public GameObject PrintBtn;

    string XilieName = string.Empty;
    UnityAction CallBack;
    /// <summary>
    /// Name of the toggle last turned on ("product", "xiaoguoN" or "peijianN"); `XiaoGuoShow_Click`
    /// reads it to pick gallery or single view.
    /// </summary>
    string ShowImageName;
    /// <summary>
    /// Stays empty until the product is found; `OpenQRURL` checks for that before opening anything.
    /// </summary>
    string ProductShareUrl = string.Empty;
    /// <summary>
    /// Index 0 holds the product's own BigPath, followed by the BigPath of each child product; the
    /// count is printed in the info text.
    /// </summary>
    List<string> ProductImages = new List<string>();
    public static void Show(string id, UnityAction _callBack)
    {
        // `Start` runs later than this method, so the id and callback set on the next lines are in
        // place when `Start` reads them.
        GameObject panel = Instantiate(Resources.Load("ProductContentCanvas")) as GameObject;
        panel.GetComponent<ProductContent>().ProductId = id;
        panel.GetComponent<ProductContent>().CallBack = _callBack;
    }
    void Start()
    {
        // The print button is hidden here and is not re-enabled by the code in this class.
        PrintBtn.SetActive(false);
        GameObject QrCodeImage = ContentObject.transform.Find("QrCodeImage").gameObject;
        QrCodeImage.GetComponent<UIEvent>().OnLongPress += this.OpenQRURL;
        StartCoroutine(CreatProductContent(ProductId));
    }
    IEnumerator CreatProductContent(string id)
    {
        ProductId = id;
        var Content = ContentObject.GetComponent<RectTransform>();
        // The button list is cleared before new buttons are added, and scrolling is reset to off
        // and to the start position.
        GlobalClass.ClearList(ContentBtnList);

        Content.Find("ButtonList").GetComponent<ScrollRect>().horizontal = false;
        ContentBtnList.anchoredPosition = new Vector2(0, 0);
        yield return null;
        // When the id is unknown, the coroutine adds no buttons and sets no text, share URL or QR
        // code.
        if (GlobalClass.Products.ContainsKey(id))
        {
            ContentData = GlobalClass.Products[id];

            // This must run before the text is built, because the text uses `ProductImages.Count`.
            GetProductImages();
            // The image stays hidden until `ChangeImage` assigns a sprite and shows it again.
            Content.Find("Image").gameObject.SetActive(false);
            Content.Find("ProductText").GetComponent<Text>().text =
                "品名：" + ContentData.Name +
                "\n型号：" + ContentData.Title +
                "\n系列：" + ContentData.Ptitle +
                "\n规格：" + ContentData.Size +
                "\n版面：一石" + ProductImages.Count.ToString() + "面";
            // One URL serves the QR texture, the long-press open, sharing, saving and printing.
            ProductShareUrl = LoginController.NetWorkUrl + "/front/?a=product&id=" + id + "&brandid=" + UserDataHelper.Brand;

            Content.Find("QrCodeImage").GetComponent<RawImage>().texture = QRTool.CreatQRTextureForString(ProductShareUrl, true, false);

            GameObject MainButton = Instantiate(Resources.Load<GameObject>(@"Prefabs/ProductContentBtn"));
            // The name "product" is the key that `ChangeImage` switches on.
            MainButton.name = "product";
            MainButton.transform.Find("Label").GetComponent<Text>().text = "产品主图";
            MainButton.transform.SetParent(ContentBtnList, false);
            MainButton.transform.localScale = new Vector3(1, 1, 1);
            MainButton.GetComponent<Toggle>().group = ContentBtnList.GetComponent<ToggleGroup>();
            MainButton.GetComponent<ToggleValueChange>().ValueChange += ChangeImage;
            for (int i = 0; i < ContentData.Xiaoguo.Count; i++)
            {
                GameObject ImageButton = Instantiate(Resources.Load<GameObject>(@"Prefabs/ProductContentBtn"));
                // Names are 1-based: three effect images give "xiaoguo1" to "xiaoguo3", and
                // `ChangeImage` subtracts 1 to index the list.
                ImageButton.name = "xiaoguo" + (i + 1).ToString();
                ImageButton.transform.Find("Label").GetComponent<Text>().text = "效果图" + (i + 1).ToString();
                ImageButton.transform.SetParent(ContentBtnList, false);
                ImageButton.transform.localScale = new Vector3(1, 1, 1);
                ImageButton.GetComponent<Toggle>().group = ContentBtnList.GetComponent<ToggleGroup>();
                ImageButton.GetComponent<ToggleValueChange>().ValueChange += ChangeImage;
            }

            for (int i = 0; i < ContentData.Peijian.Count; i++)
            {
                GameObject ImageButton = Instantiate(Resources.Load<GameObject>(@"Prefabs/ProductContentBtn"));
                ImageButton.name = "peijian" + (i + 1).ToString();
                ImageButton.transform.Find("Label").GetComponent<Text>().text = "配件" + (i + 1).ToString();
                ImageButton.transform.SetParent(ContentBtnList, false);
                ImageButton.transform.localScale = new Vector3(1, 1, 1);
                ImageButton.GetComponent<Toggle>().group = ContentBtnList.GetComponent<ToggleGroup>();
                ImageButton.GetComponent<ToggleValueChange>().ValueChange += ChangeImage;
            }
            // Example: a main button plus two effect images gives 3 children, so horizontal
            // scrolling is turned on; a main button plus one image leaves it off.
            if (ContentBtnList.childCount > 2)
            {
                Content.Find("ButtonList").GetComponent<ScrollRect>().horizontal = true;
            }

            // Set last, after every toggle has joined the group, so the main image is the initial
            // selection through its `ChangeImage` handler.
            MainButton.GetComponent<Toggle>().isOn = true;
        }
    }

    /// <summary>
    /// Swaps the content view for the scene panel and has the `ProductSceneController` on the same
    /// object load its list.
    /// </summary>
    public void SceneBtn_Click(GameObject ScenePanel)
    {
        ContentObject.SetActive(false);
        ScenePanel.SetActive(true);
        GetComponent<ProductSceneController>().LoadSceneList();
    }

    /// <summary>
    /// 关闭情景
    /// </summary>
    /// <param name="ScenePanel"></param>
    public void CloseScenePanel(GameObject ScenePanel)
    {
        ScenePanel.SetActive(false);
        ContentObject.SetActive(true);
    }

    /// <summary>
    /// 效果图
    /// </summary>
    public void XiaoGuoShow_Click(Image XG)
    {
        var Content = ContentObject.GetComponent<RectTransform>();
        // Newlines become three spaces so the info text fits as a one-line caption.
        string TextString = Content.Find("ProductText").GetComponent<Text>().text.Replace("\n", "   ");

        // A gallery appears only when the main image is selected and child images exist (e.g.
        // `Count` 3 means 3 pages); otherwise the sprite passed in is shown alone.
        if (ShowImageName == "product" && ProductImages.Count > 1)
        {
            ArrayList ImageList = new ArrayList();
            for (int i = 0; i < ProductImages.Count; i++)
            {
                ImageList.Add(new uguiShowImageList.ImageItem(TextString, ProductImages[i]));
            }
            uguiShowImageList.Show(ImageList);
        }
        else
        {
            uguiShowProduct.Show(XG.sprite, TextString);
        }
    }
    /// <summary>
    /// 按钮组内容改变
    /// </summary>
    /// <param name="Tog"></param>
    public void ChangeImage(Toggle Tog)
    {
        // Only the toggle being turned on loads content; it becomes non-interactable so it cannot
        // be clicked off, and it is unlocked in the else branch when the group turns it off.
        if (Tog.isOn)
        {
            var Content = ContentObject.GetComponent<RectTransform>();
            Tog.interactable = false;
            Sprite sp = null;
            ShowImageName = Tog.name;

            switch (Tog.name)
            {
                case "product":

                    Content.Find("ProductText").GetComponent<Text>().text =
                        "品名：" + ContentData.Name +
                        "\n型号：" + ContentData.Title +
                        "\n系列：" + ContentData.Ptitle +
                        "\n规格：" + ContentData.Size +
                        "\n版面：一石" + ProductImages.Count.ToString() + "面";
                    Debug.Log(ContentData.BigPath);
                    sp = ImageTool.LoadSpritByPath(ContentData.BigPath);
                    break;
                default:
                    string id = string.Empty;
                    if (Tog.name.Contains("xiaoguo"))
                    {
                        // Example: "xiaoguo2" becomes "2", so index 1 of `Xiaoguo` is loaded.
                        id = Tog.name.Replace("xiaoguo", string.Empty);

                        Content.Find("ProductText").GetComponent<Text>().text =
                        "品名：" + ContentData.Name +
                        "\n型号：" + ContentData.Title +
                        "\n系列：" + ContentData.Ptitle +
                        "\n规格：" + ContentData.Size +
                        "\n版面：一石" + ProductImages.Count.ToString() + "面";
                        sp = ImageTool.LoadSpritByPath(ContentData.Xiaoguo[int.Parse(id) - 1]);
                    }
                    else if (Tog.name.Contains("peijian"))
                    {
                        id = Tog.name.Replace("peijian", string.Empty);
                        // Accessory text takes model and size from the accessory entry rather than
                        // the product, and lists the series before the model.
                        Content.Find("ProductText").GetComponent<Text>().text = 
                        "品名：" + ContentData.Name +
                        "\n系列：" + ContentData.Ptitle +
                        "\n型号：" + ContentData.Peijian[int.Parse(id) - 1].Name +
                        "\n规格：" + ContentData.Peijian[int.Parse(id) - 1].Size +
                        "\n版面：一石" + ProductImages.Count.ToString() + "面";
                        sp = ImageTool.LoadSpritByPath(ContentData.Peijian[int.Parse(id) - 1].Image);

                    }
                    break;
            }

            // `sp` stays null if the toggle name matches none of the cases.
            Content.Find("Image").GetComponent<Image>().sprite = sp;
            Content.Find("Image").gameObject.SetActive(true);
            // Releases assets that no longer have references after the sprite swap.
            Resources.UnloadUnusedAssets();
        }
        else
        {
            Tog.interactable = true;
        }

    }

    //根据产品ID，获取品名下的图片路径
    void GetProductImages()
    {
        // The list is cleared first, so repeated calls do not duplicate entries.
        ProductImages.Clear();
        ProductImages.Add(ContentData.BigPath);
        foreach (string key in GlobalClass.Products.Keys)
        {
            var product = GlobalClass.Products[key];
            // Children are found by prefixing "N" to the product id: for Id "12", each product
            // with ParentId "N12" adds its BigPath.
            if (product.ParentId == "N" + ContentData.Id)
            {
                ProductImages.Add(product.BigPath);
            }
        }
    }



    /// <summary>
    /// 获取大图
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    Sprite GetBigImage(string fileName)
    {

        try
        {
            // The 1x1 size is a placeholder; `LoadImage` resizes the texture to the decoded file.
            // The sprite pivot is the bottom-left corner, and any exception yields null.
            Texture2D texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
            texture.LoadImage(System.IO.File.ReadAllBytes(GlobalClass.GetProduct_Path() + "/" + fileName));
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
        }
        catch
        {
            return null;
        }

    }

    /// <summary>
    /// Long-press handler on the QR image, registered in `Start`.
    /// </summary>
    void OpenQRURL(GameObject GO)
    {
        if (!string.IsNullOrEmpty(ProductShareUrl))
        {
            Application.OpenURL(ProductShareUrl);
        }
    }



    /// <summary>
    /// 分享二维码
    /// </summary>
    public void ShareProduct()
    {
        if (ProductId != string.Empty)
        {
            // Shares the product URL together with the thumbnail path.
            ShareController.CreatShare(ProductShareUrl, ContentData.MinPath);
        }
    }

    /// <summary>
    /// 保存二维码
    /// </summary>
    public void SaveQRImage()
    {
        if (!string.IsNullOrEmpty(ContentData.Id))
        {
            string ProductName = ContentData.Title;
            // The QR texture and a caption built from the product title are composed into an
            // image. The callback encodes it as JPG at quality 100, saves it under the title and
            // reports success or failure.
            CreateImageView.Creat(QRTool.CreatQRTextureForString(ProductShareUrl, 0), "样品商城--" + ProductName, (texture) =>
            {
                byte[] bytes = texture.EncodeToJPG(100);//首先先将图片转为比特byte流
                if (ImageViewer.SaveImage(bytes, ProductName))
                {
                    UguiNoticeBox.Show("二维码保存成功");
                }
                else
                {
                    UguiMessageBox.Show("提示", "二维码保存失败");
                }
            });

        }
    }

    public void PrintQR()
    {
        // Sends the URL, model title, brand name and size to the print view.
        PrintProductController.Show(ProductShareUrl, ContentData.Title, UserDataHelper.Brand_Name, ContentData.Size);
    }

    /// <summary>
    /// 关闭
    /// </summary>    
    public void Close()
    {
        // The callback runs before `Destroy`, so a caller such as `SceneQJ` can reopen its own
        // view.
        if (CallBack != null)
        {

            CallBack();

        }
        Destroy(gameObject);
    }
}
