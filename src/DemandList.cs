/*
 * Fetches the user's demand list from the network API as XML, turns each node into a
 * DemandInformation, and pages it across a fixed pool of row objects whose count is derived from
 * the screen height. Items, pageIndex and pageSum are the shared state: SetItems and DeleteItem
 * recompute pageSum, CreatDemand fills the current page, and SetDemand loads each row's thumbnail
 * one by one. IsNextOrPro gates swipes and detail clicks. It is cleared when a page change starts
 * and set again only once the current page has finished loading. Clicking a row opens the detail
 * window, which lists the demand's products parsed from a delimited string.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine.EventSystems;

public class DemandList : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    //需求窗口
    public Transform DemandWindows;
    //需求列表
    public RectTransform DList;
    //总页数
    public Text PageSumText;
    //当前页数
    public Text PageIndexText;
    //需要存储显示数(根据分辨率不同适当调整)
    public int pageCount = 5;
    //总页数
    private int pageSum = 0;
    //当前页数
    private int pageIndex = 1;
    //拖动手势开关
    private bool IsNextOrPro = false;
    //鼠标刚按下位置
    float oldx = 0;
    //鼠标松开位置
    float newx = 0;
    //下一页按钮
    public Button NextBtn;
    //上一页按钮
    public Button ProBtn;
    //提示数据加载状态
    public Text MessageText;
    //保存场景图路径
    [System.NonSerialized]
    public string SceneImagePath = string.Empty;
    //存储全部数据的容器
    private ArrayList Items = new ArrayList();
    //需求列表对象
    private GameObject[] ObjcetList;
    //刷新按钮
    public GameObject RefreshBtn;

    void Awake()
    {
        // Rows are 110 units tall and 140 units are reserved for other UI, so the space left in
        // the list's parent gives the row count. Example: scene height 1080 with parent offsets
        // 100 and 60 gives (1080-100-60-140)/110 = 7.09, floored to 7 rows.
        pageCount = Mathf.FloorToInt((GlobalClass.GetScaleSceneHeight() - Mathf.Abs(DList.parent.GetComponent<RectTransform>().offsetMax.y)-Mathf.Abs(DList.parent.GetComponent<RectTransform>().offsetMin.y)-140)/110);
        //初始化事件对象
        ObjcetList = new GameObject[pageCount];
        //销毁多余的产品对象
        for (int i = pageCount; i < DList.childCount; i++) {
            // Children beyond the computed row count are destroyed, so DList must already hold at
            // least pageCount template rows, which are reused for every page.
            Destroy(DList.GetChild(i).gameObject);
        }
        //记录列表对象
        for (int i = 0; i < pageCount; i++)
        {
            ObjcetList[i] = DList.GetChild(i).gameObject;            
        }
        //重置List高度
        float h = pageCount * 110;
        // The list is resized to fit exactly pageCount rows, e.g. 7 rows gives a height of 770.
        DList.sizeDelta = new Vector2(DList.sizeDelta.x, h);
        // Blanks and hides every pooled row so nothing shows before the first page is loaded.
        ClearList();
    }
    void Start() {
        // Loading starts in Start rather than Awake, so the row pool and pageCount are already set
        // up when the data arrives.
        UpdateDemands();
    }

    /// <summary>
    /// 从网上获取需求
    /// </summary>
    public void UpdateDemands()
    {
        // Also serves as the refresh action, so it reloads the whole list from the server.
        StartCoroutine(GetDemands());
    }

    /// <summary>
    /// 获取需求信息
    /// </summary>
    /// <returns></returns>
    IEnumerator GetDemands()
    {
        // The refresh button stays hidden while the request runs and reappears only after a page
        // finishes loading.
        RefreshBtn.SetActive(false);
        UguiWaitingBox.Show("获取数据中...");
        WWWForm message = new WWWForm();
        // The action field "getplan" selects the list query, scoped to the current brand and user
        // name.
        message.AddField("a", "getplan");
        message.AddField("brandid", UserDataHelper.Brand);
        message.AddField("name", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument doc = new XmlDocument();
            // The reply must be XML with a root "note" element whose children each carry id,
            // style, thumb, caseid, location, content, status and detail attributes.
            doc.LoadXml(NetworkObject.text);
            XmlNodeList List = doc.SelectSingleNode("note").ChildNodes;
            ArrayList demands = new ArrayList();
            foreach (XmlNode n in List)
            {
                string id = n.Attributes["id"].Value;
                string style = n.Attributes["style"].Value;
                string thumb = n.Attributes["thumb"].Value;
                string caseid = n.Attributes["caseid"].Value;
                string location = n.Attributes["location"].Value;
                string content = n.Attributes["content"].Value;
                string states = string.Empty;
                // Status "1" maps to processed and "0" to unprocessed. Any other value leaves the
                // state text empty.
                switch (n.Attributes["status"].Value)
                {
                    case "1":
                        {
                            states = "已处理";
                            break;
                        }
                    case "0":
                        {
                            states = "未处理";
                            break;
                        }
                }
                string detail = n.Attributes["detail"].Value;
                DemandInformation df = new DemandInformation(id, thumb, caseid, style, location, content, states, detail);
                demands.Add(df);
            }
            // The whole parsed list replaces Items, and paging is recalculated from it.
            SetItems(demands);
        }
        else
        {
            // On a network error the user is asked whether to retry, and choosing OK restarts the
            // same request.
            UguiMessageBox.Show("提示", "网络连接错误，是否重试", UguiMessageButtonStyle.OkAndCanel, delegate (UguiMessageButton Ubtn) {
                if (Ubtn == UguiMessageButton.Ok)
                {
                    StartCoroutine(GetDemands());
                }
            });
        }
    }

    /// <summary>
    /// 设置页面数据
    /// </summary>
    /// <param name="list"></param>
    public void SetItems(ArrayList list)
    {
        // Swipes and detail clicks are blocked until the new page's loading coroutine finishes.
        IsNextOrPro = false;
        // Stops any thumbnail loading still running for the old data, so it cannot write into rows
        // that are about to be refilled.
        StopAllCoroutines();
        //对接列表
        Items = list;
        //计算总页数
        pageSum = list.Count / pageCount;
        // Rounds the page count up. For example, 12 items at 5 per page gives 2 full pages plus 1
        // partial page, so pageSum is 3.
        if (list.Count % pageCount > 0)
        {
            // The current page is kept if it still exists, otherwise it is clamped to the last
            // page. With an empty list pageSum is 0 and Max forces page 1.
            pageSum++;
        }
        //创建设计对象，页数变少时退到最后一页
        CreatDemand(Mathf.Max(1, Mathf.Min(pageIndex, pageSum)));
    }

    /// <summary>
    /// 设置每页对象
    /// </summary>
    /// <param name="Index"></param>
    private void CreatDemand(int Index)
    {
        //重置页数标记
        PageSumText.text = string.Format("共{0}页", pageSum);
        // pageIndex is updated here, and both SetDemand and ShowDemand compare against it to
        // decide which page is current.
        PageIndexText.text = Index.ToString();
        pageIndex = Index;
        //限制前后翻页
        if (pageSum == 0)
        {
            // With no data both paging buttons are disabled.
            NextBtn.GetComponent<Button>().interactable = false;
            ProBtn.GetComponent<Button>().interactable = false;
        }
        else
        {
            NextBtn.GetComponent<Button>().interactable = true;
            ProBtn.GetComponent<Button>().interactable = true;
            // On page 1 of 3 only Prev is disabled, and on page 3 of 3 only Next is disabled. With
            // a single page both end up disabled.
            if (pageIndex == pageSum)
            {
                NextBtn.GetComponent<Button>().interactable = false;
            }
            if (pageIndex == 1)
            {
                ProBtn.GetComponent<Button>().interactable = false;
            }
        }
        //清空产品项
        ClearList();
        //设置产品对象
        ArrayList pagelist = new ArrayList();
        // Takes the slice for this page. Page 2 at 5 per page covers indexes 5 to 9, and the loop
        // stops early at the end of Items.
        for (int i = ((Index - 1) * pageCount); i < Index * pageCount; i++)
        {
            if (i < Items.Count)
            {
                pagelist.Add(Items[i]);
            }
            else
            {
                break;
            }
        }
        // pageIndex is passed along so the coroutine can detect that the user has moved to another
        // page while images were loading.
        StartCoroutine(SetDemand(pagelist, pageIndex));
    }

    /// <summary>
    /// 设置需求列表
    /// </summary>
    /// <param name="pagelist"></param>
    /// <param name="PageNumber"></param>
    /// <returns></returns>
    IEnumerator SetDemand(ArrayList pagelist, int PageNumber)
    {
        //隐藏刷新按钮
        RefreshBtn.SetActive(false);
        //提示加载信息
        MessageText.text = "加载中...";
        // Waits one frame so the loading message is drawn before the rows are filled.
        yield return 0;
        WWW LoadTexture = null;
        for (int i = 0; i < pagelist.Count; i++)
        {
            DemandInformation demand = ((DemandInformation)pagelist[i]);
            ObjcetList[i].transform.Find("DemandNumber").GetComponent<Text>().text = demand.Demand_Number;
            ObjcetList[i].transform.Find("SceneNumber").GetComponent<Text>().text = "场景型号：" + demand.Scene_Number;
            ObjcetList[i].transform.Find("SceneStyle").GetComponent<Text>().text = "风格：" + demand.Scene_Style;
            ObjcetList[i].transform.Find("PutInThePosition").GetComponent<Text>().text = demand.PutInThePosition;
            ObjcetList[i].transform.Find("State").GetComponent<Text>().text = demand.State;
            // The row is renamed to its demand number, and DeleteDemand and ShowDemand read that
            // name back from the clicked button's parent.
            ObjcetList[i].name = demand.Demand_Number;
            //加载场景图片
            LoadTexture = new WWW(demand.Scene_Image);
            // Thumbnails load one after another, so each row appears only after its own image
            // request completes.
            yield return LoadTexture;
            //判断此时加载的图片是否属于本页
            if (PageNumber != pageIndex)
            {
                //不属于本页，停止加载
                break;
            }
            // A failed image download still shows the row, just without a picture.
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                // Width is fixed at 130 and the height keeps the aspect ratio. A 400x300 image
                // gives 300*130/400 = 97.5, floored to 97.
                int th = Mathf.FloorToInt((LoadTexture.texture.height * 130f / LoadTexture.texture.width));
                ObjcetList[i].transform.Find("SceneImage").GetComponent<Image>().sprite = GlobalClass.CreatSprite(LoadTexture.texture, 130, th);
            }
            ObjcetList[i].SetActive(true);
        }
        //判断此时加载的图片是否属于本页
        if (PageNumber == pageIndex)
        {
            //隐藏提示加载信息
            MessageText.text = string.Empty;
            // The final steps run only if this coroutine's page is still current. An outdated load
            // leaves the message and flags to the newer load.
            LoadTexture = null;
            //显示刷新按钮
            RefreshBtn.SetActive(true);
            //解决拖动手势与动画冲突问题
            IsNextOrPro = true;
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 拖动开始获取鼠标按下的位置
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Only the horizontal coordinate is recorded, because paging is horizontal.
        oldx = eventData.position.x;
    }

    /// <summary>
    /// This empty handler is still required by IDragHandler. Implementing it is also what makes
    /// Unity deliver begin and end drag events to this object.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {

    }

    /// <summary>
    /// 拖动结束后获取鼠标松开的位置
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        // Swipes are ignored while a page change or a page load is in progress.
        if (IsNextOrPro)
        {
            newx = eventData.position.x;
            // A rightward move of more than 20 pixels goes to the previous page, and a leftward
            // move of more than 20 goes to the next page. Moves within 20 pixels do nothing.
            if (oldx - newx < -20)
            {
                ProPage();
            }
            else if (oldx - newx > 20)
            {
                NextPage();
            }
        }
    }

    /// <summary>
    /// 创建下一页动画
    /// </summary>
    public void NextPage()
    {
        // Does nothing on the last page, so the Next button and swipe can both call this method
        // safely.
        if (pageIndex + 1 <= pageSum)
        {
            //开启互斥，防止连续点击
            IsNextOrPro = false;
            //前后翻页按钮无效化
            NextBtn.interactable = false;
            // Both buttons are disabled for the animation. CreatDemand sets them again according
            // to the new page.
            ProBtn.interactable = false;
            //执行下一页动画
            DList.transform.DOLocalMoveX(-900, 0.3f, true).OnComplete(delegate ()
            {
                CreatDemand(pageIndex + 1);
                DList.transform.DOLocalMoveX(0, 0, true);
            });
        }
    }

    /// <summary>
    ///创建上一页动画
    /// </summary>
    public void ProPage()
    {
        // Does nothing on page 1.
        if (pageIndex - 1 >= 1)
        {
            //开启互斥，防止连续点击
            IsNextOrPro = false;
            //前后翻页按钮无效化
            NextBtn.interactable = false;
            ProBtn.interactable = false;
            //执行上一页动画
            DList.transform.DOLocalMoveX(900, 0.3f, true).OnComplete(delegate ()
            {
                CreatDemand(pageIndex - 1);
                DList.transform.DOLocalMoveX(0, 0, true);
            });
        }
    }

    /// <summary>
    /// 删除需求
    /// </summary>
    public void DeleteDemand(Button Btn)
    {
        //获取要删除需求的对象
        string DemandNumber = Btn.transform.parent.name;
        // The server call is made only after the user confirms in the message box.
        UguiMessageBox.Show("提示", "您确定要删除该需求吗", UguiMessageButtonStyle.OkAndCanel, delegate (UguiMessageButton MessageButton)
        {
            if(MessageButton == UguiMessageButton.Ok)
            {
                //删除存储中的数据
                StartCoroutine(DeleteItem(DemandNumber));
            }
        });
    }

    /// <summary>
    /// 删除数组中对应的需求
    /// </summary>
    /// <param name="Demand_Number"></param>
    private IEnumerator DeleteItem(string Demand_Number)
    {
        // Searches all stored items, not just the current page, and handles only the first match
        // because the loop breaks after it.
        for (int i = 0; i < Items.Count; i++)
        {
            DemandInformation demand = ((DemandInformation)Items[i]);
            if (demand.Demand_Number == Demand_Number)
            {
                UguiWaitingBox.Show("删除中...");
                WWWForm message = new WWWForm();
                // The action field "delplan" requests deletion of the demand with this id for the
                // current user.
                message.AddField("a", "delplan");
                message.AddField("id", Demand_Number);
                message.AddField("name",UserDataHelper.User_Name);
                WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
                yield return NetworkObject;
                UguiWaitingBox.Close();
                if (string.IsNullOrEmpty(NetworkObject.error))
                {
                    // Reply "1" means the demand was deleted and "-1" means deletion failed. Any
                    // other reply changes nothing and shows no message.
                    switch (NetworkObject.text)
                    {
                        case "1":
                            {
                                //删除数组中对应的数据
                                Items.RemoveAt(i);
                                //更新需求的页数
                                pageSum = Items.Count / pageCount;
                                // Recomputes the rounded-up page count, as SetItems does.
                                if (Items.Count % pageCount > 0)
                                {
                                    pageSum++;
                                }
                                //大于一页时
                                if ((float)Items.Count / (float)pageCount > 1)
                                {
                                    //还存在对应页的数据
                                    if ((float)Items.Count / (float)pageCount > pageIndex - 1)
                                    {
                                        //刷新当前页
                                        CreatDemand(pageIndex);
                                    }
                                    else//当前页的数据不存在
                                    {
                                        //展示上一页的数据
                                        CreatDemand(pageIndex - 1);
                                    }
                                }
                                else//只有一页的时候
                                {
                                    //显示第一页
                                    CreatDemand(1);
                                }
                                // Example at 5 per page: deleting from 11 items on page 3 leaves
                                // 10. Since 10/5 = 2 is not greater than 2, page 2 is shown.
                                // Deleting from 12 items on page 3 leaves 11, and 2.2 > 2 keeps
                                // page 3. If 5 or fewer items remain, page 1 is shown.
                                break;
                            }
                        case "-1":
                            {
                                // The list is left unchanged when the server reports failure.
                                UguiMessageBox.Show("提示", "删除需求失败，请重试");
                                break;
                            }
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "网络连接错误，请重试");
                }
                // Stops scanning once the matched demand has been handled, whatever the server
                // returned.
                break;
            }
        }
        //内存清理
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 查看需求
    /// </summary>
    public void ShowDemand(Button Btn)
    {
       // Detail view is allowed only after the current page has fully loaded and no page change is
       // in progress.
       if(IsNextOrPro)
        {
            string Demand_Number = Btn.transform.parent.name;
            // Searches only the slice of Items that belongs to the current page, because the
            // clicked row must be on it.
            for (int i = ((pageIndex - 1) * pageCount); i < pageIndex * pageCount; i++)
            {
                DemandInformation demand = (DemandInformation)Items[i];
                if (demand.Demand_Number == Demand_Number)
                {
                    StartCoroutine(GetDemandInformation(demand));
                    break;
                }
            }
        }
    }

    /// <summary>
    ///获取需求信息
    /// </summary>
    /// <param name="Dif"></param>
    IEnumerator GetDemandInformation(DemandInformation Dif)
    {
        //开启等待窗口
        UguiWaitingBox.Show("加载中...");
        // Yields one frame so the waiting box can appear before the detail panel is filled.
        yield return null;

        DemandWindows.Find("DemandPanel/Panel/SceneNumber").GetComponent<Text>().text = "场景型号：" + Dif.Scene_Number;
        DemandWindows.Find("DemandPanel/Panel/SceneStyle").GetComponent<Text>().text = "风格：" + Dif.Scene_Style;
        DemandWindows.Find("DemandPanel/Panel/PutInThePosition/Content").GetComponent<Text>().text = Dif.PutInThePositionInformation;
        //加载场景图片
        WWW LoadTexture = new WWW(Dif.Scene_Image);
        // The image URL is stored so DemandManage.ShowSceneImage can later load this demand's
        // scene picture at full size.
        SceneImagePath = Dif.Scene_Image;
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            // Height is fixed at 180 and the width keeps the aspect ratio. A 400x300 image gives
            // 400*180/300 = 240.
            int tw = Mathf.FloorToInt(((LoadTexture.texture.width * 180f) / LoadTexture.texture.height));
            DemandWindows.transform.Find("DemandPanel/Panel/SceneImage").GetComponent<Image>().sprite = GlobalClass.CreatSprite(LoadTexture.texture, tw, 180);
        }
        //删除老式铺贴
        RectTransform PList = DemandWindows.Find("DemandPanel/Panel/DemandInformation/Mask/List").GetComponent<RectTransform>();
        for (int i = 0; i < PList.childCount; i++)
        {
            // Destroy takes effect only at the end of the frame.
            Destroy(PList.GetChild(i).gameObject);
        }
        // Detaching removes the old product rows from the list immediately, so the new rows are
        // not mixed with rows still waiting to be destroyed.
        PList.DetachChildren();
        //装载新式铺贴
        string[] Products = Dif.Products.Split('*');
        for (int i = 0; i < Products.Length; i++)
        {
            string[] pin = Products[i].Split('$');
            GameObject go = Instantiate(Resources.Load("Manage/DemandProductBase")) as GameObject;
            go.transform.SetParent(PList, false);
            // Any failure while filling the paving fields, such as an entry with too few fields or
            // a missing child, is swallowed, and the row is still kept.
            try
            {
                go.name = pin[0];
                go.transform.localScale = new Vector3(1, 1, 1);
                go.transform.Find("PavingText").GetComponent<Text>().text = pin[1] + "\n" + pin[2].ToUpper();
                switch (pin[1])
                {
                    case "常规铺贴":
                        // Each paving type reads its 80x80 preview from its own directory, using
                        // the code as the file name. An unrecognized type leaves the preview
                        // empty.
                        go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobalClass.LoadTextureByPath(80, 80, GlobalClass.GetConventionImage_Path() + "/" + pin[2] + ".jpg");
                        break;
                    case "组合铺贴":
                        go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobalClass.LoadTextureByPath(80, 80, GlobalClass.GetHuapianImage_Path() + "/" + pin[2] + ".jpg");
                        break;
                    case "不规则铺贴":
                        go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobalClass.LoadTextureByPath(80, 80, GlobalClass.GetIrregularImage_Path() + "/" + pin[2] + ".jpg");
                        break;
                    case "拼花":
                        go.transform.Find("PavingImage").GetComponent<RawImage>().texture = GlobalClass.LoadTextureByPath(80, 80, GlobalClass.GetPinhuaImage_Path() + "/" + pin[2] + ".jpg");
                        break;
                }
            }
            catch
            {
            }
            // A product id missing from GlobalClass.Products marks the entry as no longer sold,
            // and no image or click handler is set for it.
            string ProductID = pin[0];
            if (GlobalClass.Products.ContainsKey(ProductID))
            {
                ProductData product = GlobalClass.Products[ProductID];
                go.transform.Find("ProductNumber").GetComponent<Text>().text = "产品型号：" + product.Title;
                go.transform.Find("ProductSize").GetComponent<Text>().text = "产品规格：" + product.Size;
                LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(product.MinPath));
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    go.transform.Find("ProductImage").GetComponent<Image>().sprite = GlobalClass.CreatSprite(LoadTexture.texture, 80, 80);
                    //设置按钮回调
                    go.transform.Find("ProductImage").GetComponent<ButtonClick>().ButtonOnClick += ShowProduct;
                }
            }
            else
            {
                go.transform.Find("ProductNumber").GetComponent<Text>().text = "该产品已经下架";
            }
        }
        //关闭等待窗口
        UguiWaitingBox.Close();
        //清理加载残留
        LoadTexture = null;
        //内存清理
        Resources.UnloadUnusedAssets();
        // The list's container is hidden and the detail window shown only after every product has
        // been processed.
        transform.parent.gameObject.SetActive(false);
        DemandWindows.gameObject.SetActive(true);
    }

    /// <summary>
    /// 点击产品查看
    /// </summary>
    /// <param name="Btn"></param>
    void ShowProduct(Button Btn) {
        // The name is the product id assigned to the product row when it was created in
        // GetDemandInformation.
        string ProductID = Btn.transform.parent.name;
        if (GlobalClass.Products.ContainsKey(ProductID))
        {
            ProductData product = GlobalClass.Products[ProductID];
            string introduce = string.Empty;
            string title = product.Title;
            string productName = product.Name;
            string size = product.Size;
            // Only non-empty fields are added to the caption, each followed by wide spacing except
            // the size, which comes last.
            if (!string.IsNullOrEmpty(title))
            {
                introduce = "产品型号：" + title + "        ";
            }
            if (!string.IsNullOrEmpty(productName))
            {
                introduce += "产品名称：" + productName + "        ";
            }
            if (!string.IsNullOrEmpty(size))
            {
                introduce += "产品尺寸：" + size;
            }
            // The caption is shown with the large image path rather than the thumbnail path.
            string filepath = "file://" + GlobalClass.EscapeURL(product.BigPath);
            uguiShowProduct.Show(filepath, introduce);
        }
    }

    /// <summary>
    /// 清空产品
    /// </summary>
    private void ClearList() {
        // Resets every pooled row to hidden and blank, and clears its sprite so the next page
        // cannot show stale pictures.
        for (int i = 0; i < ObjcetList.Length; i++) {
            ObjcetList[i].SetActive(false);
            ObjcetList[i].transform.Find("DemandNumber").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.Find("SceneNumber").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.Find("SceneStyle").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.Find("PutInThePosition").GetComponent<Text>().text = string.Empty;
            ObjcetList[i].transform.Find("State").GetComponent<Text>().text = string.Empty;
            // Resetting the name stops a hidden row from still matching an old demand number.
            ObjcetList[i].name = "object";
            ObjcetList[i].transform.Find("SceneImage").GetComponent<Image>().sprite = null;
        }
        Resources.UnloadUnusedAssets();
    }
}
