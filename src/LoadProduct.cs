/*
 * Builds and drives a product browser from a menu tree of XML nodes with tid, parentid, title and
 * protype attributes held in GlobalClass.ProductMenuNodes, and from the product dictionary
 * GlobalClass.Products. Start fills the first menu level plus two fixed entries whose images come
 * from local folders, then lists either the product named by the static ProductId or the new
 * products. Menu clicks can open deeper levels in XiLie1 and XiLie2 and rebuild ProductList
 * through coroutines that add one item per frame and stop once XilieName no longer names the list
 * they were started for. Selecting a product loads its full image into TextureController and hands
 * it to the active editing mode; products that have children with ParentId "N"+id open a second
 * NFace list instead. Long-pressing a user product asks the server to delete it, and on success
 * the local XML files and the in-memory dictionary are updated.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine.Networking;

/// <summary>
/// 加载户型菜单
/// 加载户型产品
/// </summary>
public class LoadProduct:MonoBehaviour {
    /// <summary>
    /// When non-empty at startup, GetXiLie0 lists only this product. GetProduct and GetNewProduct
    /// reset it to empty when they finish, so it affects a single listing.
    /// </summary>
    public static string ProductId=string.Empty;
    public RectTransform XiLie0List;
    /// <summary>
    /// tid of the selected first-level toggle. GetXiliePid falls back to it, and BackProXilie
    /// compares against it to know when it is back at the second level.
    /// </summary>
    string XiLie0Id;
    public GameObject XiLie1;
    public RectTransform XiLie1List;
    public RectTransform ProductList;
    public GameObject XiLie2;
    public RectTransform XiLie2List;
    /// <summary>
    /// Holds the tid of the selected menu, or "new", "ZDYHP" or "ZJBDX". Every list-building
    /// coroutine compares against it after each frame and stops when the user has switched menus.
    /// </summary>
    [System.NonSerialized]
    public string XilieName;//当前左边类型
    /// <summary>
    /// 产品户型0的pid
    /// </summary>
    public string XiLie0Pid="6";
    /// <summary>
    /// tid of the menu whose children XiLie2 currently shows. BackProXilie moves it up one parent
    /// per call.
    /// </summary>
    string XiLiePid=string.Empty;
    /// <summary>
    /// Set in Awake so other scripts can reach the instance through this static.
    /// </summary>
    public static LoadProduct LoadProductObject;
    /// <summary>
    /// Either "public" or the Type of the last product loaded. It decides the IsPublic call and
    /// whether the Combination and Pinhua modes receive the texture.
    /// </summary>
    public string ProductType="public";
    /// <summary>
    /// Whether the selected product toggle shows NFaceIco. Product_Click reads it on deselect to
    /// decide whether to close the NFace panel.
    /// </summary>
    public bool IsNFace;
    public GameObject NFace;
    public RectTransform NFaceList;
    /// <summary>
    /// Holds the selected product followed by every product whose ParentId is "N" plus its id.
    /// GetNFaceDatas fills it, and SetFaceTexturesToIrregular passes it on.
    /// </summary>
    [Header("一石N面")]
    List<ProductData> NFaceDatas=new List<ProductData>(); 
    /// <summary>
    /// Name of the most recently selected product toggle. LoadNFace stops adding items once it
    /// changes.
    /// </summary>
    string SelectProductId;
    public Toggle SelectProductTog;
    /// <summary>
    /// Map from tid to parentid, built once in GetXiLie0. IsParentMenu walks it upward.
    /// </summary>
    Dictionary<string,string> MenuData=new Dictionary<string, string>(); 
    void Awake() {
        LoadProductObject=this;
    }
    void Start()
    {
        // Only the first level is built here. Deeper levels are created on demand by the click
        // handlers.
        CreatXiLie0();
    }
    /// <summary>
    /// 第一级菜单
    /// </summary>
    void CreatXiLie0()
    {
        // Resets the working parent to the root pid before the first level is built.
        XiLiePid=XiLie0Pid;
        StartCoroutine(GetXiLie0());
    }
    /// <summary>
    /// Follows the first child found at each level until it reaches a node with no children, and
    /// returns that tid. If id has no children, it returns id itself. Example: if "10" is the first
    /// child of "6" and "12" is the first child of "10" and has no children, GetChildMenu("6")
    /// returns "12". The recursion has no depth limit, so the parentid data must not contain a
    /// cycle.
    /// </summary>
    public string GetChildMenu(string id)
    {
        string leafId=string.Empty;
        foreach(XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value==id)
            {
                leafId=GetChildMenu(node.Attributes["tid"].Value);
                break;
            }
        }
        if (leafId==string.Empty)
        {
            leafId=id;
        }
        return leafId;
    }
    /// <summary>
    /// Returns the protype of the first node whose tid equals id, or an empty string when no node
    /// matches.
    /// </summary>
    string GetTypeByID(string id)
    {
        string type=string.Empty;
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value == id)
            {
                type=node.Attributes["protype"].Value;
                break;
            }
        }
        return type;
    }
    /// <summary>
    /// Loads the menu data, builds the first-level toggles and the two fixed entries, then starts
    /// the initial product listing and waits for it to finish.
    /// </summary>
    IEnumerator GetXiLie0()
    {
        GlobalClass.SetProductMenuAndContent();
        foreach(XmlNode mnode in GlobalClass.ProductMenuNodes)
        {
            string tid=mnode.Attributes["tid"].Value;
            string parentid=mnode.Attributes["parentid"].Value;
            // Dictionary.Add throws on a repeated key, so the first node seen for a tid wins and
            // later duplicates are ignored.
            if (!MenuData.ContainsKey(tid))
            {
                MenuData.Add(tid, parentid);
            }
        }
        foreach(XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value==XiLie0Pid)
            {
                // Each direct child of XiLie0Pid becomes a toggle named with its tid. Click
                // handlers later use that name as the menu id.
                GameObject menuItem= Instantiate(Resources.Load("Prefabs/DIYProductXiLieBase")) as GameObject;
                menuItem.name=node.Attributes["tid"].Value;
                menuItem.GetComponent<RectTransform>().Find("Label").GetComponent<Text>().text=node.Attributes["title"].Value;
                menuItem.GetComponent<Toggle>().group=XiLie0List.GetComponent<ToggleGroup>();
                menuItem.GetComponent<RectTransform>().SetParent(XiLie0List);
                menuItem.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                // The toggle is reset before any handler is attached, so this reset does not reach
                // New_Click or XiLie0_Click.
                menuItem.GetComponent<Toggle>().isOn=false;
                // The node whose tid is "new" opens the new-products list instead of a menu
                // filter.
                if (menuItem.name=="new")
                {
                    menuItem.GetComponent<ToggleValueChange>().ValueChange+=New_Click;
                }else
                {
                    menuItem.GetComponent<ToggleValueChange>().ValueChange+=XiLie0_Click;
                }
                // Creates one toggle per frame so a long menu does not stall a single frame.
                yield return null;
            }            
        }
        // The combination and corner border entries are not in the menu data. They are always
        // appended after the data-driven toggles.
        foreach (var entry in new[] { ("ZDYHP", "组合", (ToggleValueChange.ToggleValueChangeEventHandler)CreatZDYHP), ("ZJBDX", "转角波打线", CreatZJBDX) })
        {
            // Each tuple holds the toggle name, its label and its handler. The name also becomes
            // XilieName when the toggle is selected.
            GameObject Entry=Instantiate(Resources.Load("Prefabs/DIYProductXiLieBase")) as GameObject;
            Entry.name=entry.Item1;
            Entry.GetComponent<RectTransform>().Find("Label").GetComponent<Text>().text=entry.Item2;
            Entry.GetComponent<Toggle>().group=XiLie0List.GetComponent<ToggleGroup>();
            Entry.GetComponent<RectTransform>().SetParent(XiLie0List);
            Entry.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
            Entry.GetComponent<Toggle>().isOn=false;
            Entry.GetComponent<ToggleValueChange>().ValueChange+=entry.Item3;
        }
        // If a product id was preset, only that product is shown. The empty parentid is ignored by
        // that branch of GetProduct.
        if (ProductId!=string.Empty)
        {
            yield return StartCoroutine(GetProduct(string.Empty));
        }else
        {
            // Set before starting GetNewProduct, because that coroutine only adds items while
            // XilieName is "new".
            XilieName="new";
            yield return StartCoroutine(GetNewProduct());
        }
    }
    /// <summary>
    /// 判断菜单层级判断是否属于同一级菜单
    /// </summary>
    /// <param name="Menuid">菜单id</param>
    /// <param name="id">父id</param>
    /// <returns></returns>
    bool IsParentMenu(string Menuid,string id)
    {
        // Returns true when id equals Menuid or Menuid is an ancestor of id in MenuData. Example:
        // with MenuData {12→10, 10→6}, IsParentMenu("6","12") finds that the parent of 12 is 10,
        // which is not 6, so it recurses with 10, whose parent is 6, and returns true.
        bool IsParent=false;
        if (Menuid==id)
        {
            return true;
        }else
        {
            // An id missing from MenuData, including a top-level id that is not itself a tid,
            // gives false.
            if (MenuData.ContainsKey(id))           
            {
                if (MenuData[id]==Menuid)
                {
                    IsParent = true;
                }
                else
                {
                    IsParent=IsParentMenu(Menuid,MenuData[id]);
                }
            }
            return IsParent;
        }   
    }
    /// <summary>
    /// 点击最新产品触发
    /// </summary>
    /// <param name="Tog"></param>
    void New_Click(Toggle Tog)
    {
        // A selected toggle is made non-interactable so it cannot be clicked off. It becomes
        // interactable again when another toggle in the group switches it off.
        if (Tog.isOn)
        {
            Tog.interactable=false;
            // Skips the reload when the new list is already the current one.
            if (XilieName!="new")
            {
                XilieName="new";
                StartCoroutine("GetNewProduct");
            }
            
        }else
        {
            Tog.interactable=true;
        }
    }
    /// <summary>
    /// 加载最新产品
    /// </summary>
    /// <returns></returns>
    IEnumerator GetNewProduct()
    {
        // Lists every product marked IsNew that has a full image path and does not belong to an
        // NFace group. It stops early if XilieName leaves "new".
        ClearList(ProductList);
        // ScrollViewGrid stays off while items are added. It is turned on once 10 items exist, or
        // at the end for shorter lists.
        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=false;
        ProductList.transform.parent.parent.GetComponent<ScrollRect>().velocity=Vector2.zero;
        // Scrolls back to the top of the list for the new contents.
        ProductList.anchoredPosition=new Vector2(ProductList.anchoredPosition.x,0);
        bool IsBreak=false;
        foreach(string key in GlobalClass.Products.Keys)
        {
            ProductData data=GlobalClass.Products[key];
            // A ParentId containing "N" marks an NFace child (see GetNFace). Such products only
            // appear inside their parent's NFace list.
            if (data.IsNew&&!string.IsNullOrEmpty(data.PavPath)&&!data.ParentId.Contains("N"))
            {
                string ImagePath="file://"+GlobalClass.EscapeURL(data.MinPath);
                // Another menu was chosen meanwhile. IsBreak keeps this coroutine from re-enabling
                // the grid that the newer listing now controls.
                if (XilieName=="new")
                {
                    GameObject ProductObject= Instantiate(Resources.Load("Prefabs/DIYProductBase")) as GameObject;  
                    ProductObject.name=data.Id;
                    ProductObject.GetComponent<RectTransform>().Find("MainPanel/ProductName").GetComponent<Text>().text=data.Title;
                    ProductObject.GetComponent<ImageItem>().ImagePath=ImagePath;   
                    ProductObject.GetComponent<RectTransform>().SetParent(ProductList);
                    ProductObject.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                    // Products with NFace children get an icon and lose ProductDrag. Destroy takes
                    // effect at the end of the frame, so the ProductDrag lookup below still finds
                    // the component in this frame.
                    if (GetNFace(data.Id))
                    {
                        ProductObject.transform.Find("MainPanel/NFaceIco").gameObject.SetActive(true);
                        Destroy(ProductObject.GetComponent<ProductDrag>());
                    }
                    ProductObject.GetComponent<Toggle>().isOn=false;
                    ProductObject.GetComponent<ProductDrag>().ParentScrollRect=ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                    ProductObject.GetComponent<Toggle>().group=ProductList.GetComponent<ToggleGroup>();
                    ProductObject.GetComponent<ToggleValueChange>().ValueChange+=Product_Click;        
                    // Turns the grid on as soon as 10 items exist, without waiting for the rest.
                    if(ProductList.childCount==10)
                    {
                        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=true;
                    }                
                    yield return null;
                }else
                {
                    IsBreak=true;
                    break;
                }
            }
        }
        // Covers complete runs that produced fewer than 10 items.
        if(!ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled&&!IsBreak)
        {
            ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=true;
        }
        // The preset id has been consumed, so later listings filter normally.
        ProductId=string.Empty;
    }
    /// <summary>
    /// 决定是否显示二级菜单
    /// </summary>
    /// <param name="Tog"></param>
    void XiLie0_Click(Toggle Tog)
    {
        // Both branches list the products of the clicked menu and its descendants. The only
        // difference is whether a XiLie1 submenu is built first.
        if (Tog.isOn)
        {
            Tog.interactable=false;
            XiLie0Id=Tog.name;
            if (!IsHaveMenuTwo(Tog.name))
            {
                XiLie1.SetActive(false);
                XiLie2.SetActive(false);
                XilieName=Tog.name;
                StartCoroutine(GetProduct(XilieName));
            }else
            {
                CreatXiLie1(XiLie0Id);
                XilieName=Tog.name;
                StartCoroutine(GetProduct(XilieName));
                
            }           
        }else
        {
            Tog.interactable=true;
        }
    }
    /// <summary>
    /// Returns true when any menu node has this id as its parentid.
    /// </summary>
    bool IsHaveMenuTwo(string id)
    {
        bool IsHave=false;
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value==id)
            {
                IsHave=true;
                break;
            }
        }
        return IsHave;
    }
    void CreatXiLie1(string pid)
    {
        // Shows the second-level panel and hides the third, then fills it asynchronously.
        XiLie1.SetActive(true);
        XiLie2.SetActive(false);
        StartCoroutine(GetXiLie1(pid));
        
    }
    IEnumerator GetXiLie1(string id)
    {
        // ClearList detaches the old items right away, and the one-frame wait lets their deferred
        // Destroy complete before the list is rebuilt.
        ClearList(XiLie1List);
        yield return null;
        XiLie1List.anchoredPosition=new Vector2(0,0);
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value==id)
            {
                GameObject menuItem= Instantiate(Resources.Load("Prefabs/DIYProductXiLieBase")) as GameObject;
                menuItem.name=node.Attributes["tid"].Value;
                menuItem.GetComponent<RectTransform>().Find("Label").GetComponent<Text>().text=node.Attributes["title"].Value;
                menuItem.GetComponent<Toggle>().group=XiLie1List.GetComponent<ToggleGroup>();
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the new parent.
                menuItem.GetComponent<RectTransform>().SetParent(XiLie1List,false);
                menuItem.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                menuItem.GetComponent<ToggleValueChange>().ValueChange+=XiLie1_Click;
                yield return null;
            }
        }
    }
    /// <summary>
    /// A leaf is locked like a first-level toggle. A toggle with children opens XiLie2 with those
    /// children, lists its products, then switches itself off so it can be clicked again after
    /// BackProXilie.
    /// </summary>
    void XiLie1_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                Tog.interactable=false;
                XilieName=Tog.name;
                StartCoroutine(GetProduct(XilieName));
            }else
            {
                XiLiePid=Tog.name;
                CreatXiLie2(XiLiePid);
                XilieName=Tog.name;
                StartCoroutine(GetProduct(XilieName));
                Tog.isOn=false;
            }            
        }else
        {
            Tog.interactable=true;
        }
    }

    /// <summary>
    /// XiLie2 replaces XiLie1 on screen. Both panels are never shown together.
    /// </summary>
    void CreatXiLie2(string id)
    {
        XiLie1.gameObject.SetActive(false);
        XiLie2.gameObject.SetActive(true);
        StartCoroutine(GetXiLie2(id));
        
    }
    /// <summary>
    /// Same steps as GetXiLie1, filling XiLie2List with the children of id and wiring them to
    /// XiLie2_Click.
    /// </summary>
    IEnumerator GetXiLie2(string id)
    {
        ClearList(XiLie2List);
        yield return null;
        XiLie2List.anchoredPosition=new Vector2(0,0);
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["parentid"].Value==id)
            {
                GameObject menuItem= Instantiate(Resources.Load("Prefabs/DIYProductXiLieBase")) as GameObject;
                menuItem.name=node.Attributes["tid"].Value;
                menuItem.GetComponent<RectTransform>().Find("Label").GetComponent<Text>().text=node.Attributes["title"].Value;
                menuItem.GetComponent<Toggle>().group=XiLie2List.GetComponent<ToggleGroup>();
                menuItem.GetComponent<RectTransform>().SetParent(XiLie2List,false);
                menuItem.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                menuItem.GetComponent<ToggleValueChange>().ValueChange+=XiLie2_Click;
                yield return null;
            }
        }
    }
    /// <summary>
    /// A child that has children of its own rebuilds XiLie2 in place with the next level, so this
    /// one panel serves every depth below the second.
    /// </summary>
    void XiLie2_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            if (!IsHaveMenuTwo(Tog.name))
            {
                Tog.interactable=false;
                XilieName=Tog.name;
                StartCoroutine(GetProduct(XilieName));
            }else
            {
                XiLiePid=Tog.name;
                CreatXiLie2(XiLiePid);
                XilieName=Tog.name;
                StartCoroutine(GetProduct(XilieName));
                Tog.isOn=false;
            }           
        }else
        {
            Tog.interactable=true;
        }
    }
    /// <summary>
    /// Returns the parentid of the node whose tid is id. If no node matches, it falls back to
    /// XiLie0Id.
    /// </summary>
    string GetXiliePid(string id)
    {
        string xliepid=string.Empty;
        xliepid=XiLie0Id;
        foreach (XmlNode node in GlobalClass.ProductMenuNodes)
        {
            if (node.Attributes["tid"].Value==id)
            {
                xliepid=node.Attributes["parentid"].Value;
                break;
            }
        }
        return xliepid;
    }
    /// <summary>
    /// 按钮触发
    /// </summary>
    public void BackProXilie()
    {
        // Moves one level up. Example: with menus A→B→C, clicking C in XiLie2 sets XiLiePid to C.
        // Back gives B, which differs from XiLie0Id A, so XiLie2 is rebuilt with B's children. A
        // second back gives A, so XiLie2 closes and XiLie1 reappears. The product list is not
        // reloaded in either case.
        string PId=GetXiliePid(XiLiePid);
        XiLiePid=PId;
        if (PId==XiLie0Id)
        {
            XiLie2.SetActive(false);
            // Stops leftover scroll motion and resets the hidden panel to the top before switching
            // back.
            XiLie2.transform.Find("ScrollView").GetComponent<ScrollRect>().velocity=Vector2.zero;
            XiLie2List.anchoredPosition=new Vector2(XiLie2List.anchoredPosition.x,0);
            XiLie1.SetActive(true);
        }else
        {
            CreatXiLie2(PId);
        }
    }

    /// <summary>
    /// Opens the list of saved combination images, or shows a message when their folder does not
    /// exist.
    /// </summary>
    void CreatZDYHP(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable=false;
            XilieName=Tog.name;
            if (Directory.Exists(GlobalClass.GetZDYHP_Path()))
            {
                StartCoroutine("GetZDYHP");
            }else
            {
                UguiMessageBox.Show("提醒","您还未保存组合方案");
            }
        }else
        {
            Tog.interactable=true;
        }
    }
    /// <summary>
    /// 刷新自定义菜单
    /// </summary>
    public void RefreshZDYHP()
    {
        // Sets XilieName first, because GetZDYHP only adds items while XilieName is "ZDYHP".
        XilieName="ZDYHP";
        StartCoroutine("GetZDYHP");
    }
    /// <summary>
    /// 加载自定义户型
    /// </summary>
    /// <returns></returns>
    IEnumerator GetZDYHP()
    {
        // Closes any NFace panel and pauses the grid, then waits one frame before reading the
        // folder.
        ClearList(NFaceList);
        NFace.SetActive(false);
        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=false;
        yield return null;
        DirectoryInfo dir=new DirectoryInfo(GlobalClass.GetZDYHP_Path());
        // Every file in the folder is read. Only ".jpg" and ".png" are loaded, and the comparison
        // is case-sensitive.
        FileInfo[] images=dir.GetFiles();
        WWW LoadTexture=null;
        // ProductList is cleared only when the folder has files. An empty folder shows the message
        // and then clears the list.
        if (images.Length>0)
        {
            ClearList(ProductList);
            foreach (FileInfo image in images)
            {
                if (image.Extension==".jpg"||image.Extension==".png")
                {
                    LoadTexture=new WWW("file://"+GlobalClass.EscapeURL(image.FullName));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        if (XilieName=="ZDYHP")
                        {
                            GameObject ProductObject= Instantiate(Resources.Load("Prefabs/ZDYHPProduct")) as GameObject;
                            // The item is named with the full file name, including its extension.
                            // GetBigZDYHP and DeleteZDYHP_Click rebuild the file path from this
                            // name.
                            ProductObject.name=image.Name;
                            Texture2D tex2d=LoadTexture.texture;
                            // The thumbnail sprite is built by ImageTool.LoadSpritSelfZoomByPath
                            // with 70 and 70 and the three flags shown.
                            ProductObject.GetComponent<RectTransform>().Find("ProductImage").GetComponent<Image>().sprite=ImageTool.LoadSpritSelfZoomByPath(tex2d,70,70,true,true,false);
                            ProductObject.GetComponent<RectTransform>().SetParent(ProductList,false);
                            ProductObject.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                            ProductObject.GetComponent<Toggle>().isOn=false;
                            ProductObject.GetComponent<Toggle>().group=ProductList.GetComponent<ToggleGroup>();
                            ProductObject.GetComponent<ProductDrag>().ParentScrollRect=ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                            ProductObject.GetComponent<ToggleValueChange>().ValueChange+=ZDYHP_Click;
                            ProductObject.GetComponent<RectTransform>().Find("DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick+=DeleteZDYHP_Click;
                            tex2d=null;
                            
                        }else
                        {

                            break;
                        }
                    }
                }
                yield return null;
            }
            LoadTexture=null;
            // Releases assets no longer referenced once the loaded textures are dropped.
            Resources.UnloadUnusedAssets();

        }else
        {
            UguiMessageBox.Show("提醒","您还未保存组合方案");
            ClearList(ProductList);
        }
    }
    /// <summary>
    /// 点击菜单产品显示大图产品
    /// </summary>
    /// <param name="Tog"></param>
    void ZDYHP_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Only selection loads the image. Deselecting a combination item does nothing.
            StartCoroutine(GetBigZDYHP(Tog.name));
        }        
    }
    /// <summary>
    /// 加载大图
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    IEnumerator GetBigZDYHP(string name)
    {
        // Turns off whatever UIController has selected, so that the new texture replaces it.
        if (UIController.UIObject.IsSelect!=null)
        {
            UIController.UIObject.IsSelect.isOn=false;
        }
        ProductType="public";
        IsPublic(true);
        // The selection key is the 组合铺贴@ prefix plus the file name up to its first dot, e.g.
        // "a.b.jpg" gives the prefix plus "a". When that key is already selected, the file is not
        // reloaded and only the active mode is refreshed.
        if(TextureController.UserTexture.SelectTextureName!="组合铺贴@"+name.Split(new char[]{'.'})[0])
        {
            WWW LoadTexture=new WWW("file://"+GlobalClass.EscapeURL(GlobalClass.GetZDYHP_Path()+"/"+name));
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                int width=LoadTexture.texture.width;
                int height=LoadTexture.texture.height;
                TextureController.UserTexture.SelectTextureName="组合铺贴@"+name.Split(new char[]{'.'})[0];
                // Passes twice the image's pixel width and height to SetSelectTexture.
                TextureController.UserTexture.SetSelectTexture(GlobalClass.ApplyTextureByTexture(LoadTexture.texture),width*2,height*2);
                CombinationClass.CmbObject.IsChangedTexture=true;
                // The checks run in priority order: an active combination edit gets a notice
                // instead of the texture, otherwise cut mode resets, otherwise Pinhua takes the
                // texture.
                if (CombinationClass.CmbObject.IsChangeTexture)
                {
                    UguiNoticeBox.Show("组合的产品不能应用在组合上");
                }else if(CutController.UserCut.IsCut)
                {
                    CutController.UserCut.SetOriginalTexture();
                }else if(PinhuaController.UserController.IsChangeTexture)
                {
                    PinhuaController.UserController.ChangeTexture();
                }
            }
            LoadTexture=null;
            Resources.UnloadUnusedAssets();
        }else
        {
            if (CombinationClass.CmbObject.IsChangeTexture)
            {
                UguiNoticeBox.Show("组合的产品不能应用在组合上");
            }else if(CutController.UserCut.IsCut)
            {
                CutController.UserCut.SetOriginalTexture();
            }else if(PinhuaController.UserController.IsChangeTexture)
            {
                PinhuaController.UserController.ChangeTexture();
            }
        }
            
    }
    void DeleteZDYHP_Click(Button btn)
    {
        // The button's parent is the list item, whose name is the file name. The file is deleted
        // and then the item is destroyed.
        string fullName=GlobalClass.GetZDYHP_Path()+"/"+btn.transform.parent.name;
        File.Delete(fullName);
        Destroy(btn.transform.parent.gameObject);
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// true only hides BottomBlocker. false shows it, hides BottomMiddle, re-enables the four
    /// bottom toggles, switches off Irregular, Combination and Pinhua, and cancels those three
    /// modes.
    /// </summary>
    void IsPublic(bool Public)
    {
        if (Public)
        {
            UIController.UIObject.BottomBlocker.SetActive(false);
        }else
        {
            UIController.UIObject.BottomBlocker.SetActive(true);
            UIController.UIObject.BottomMiddle.SetActive(false);
            UIController.UIObject.BottomList.Find("Convention").GetComponent<Toggle>().interactable=true;
            UIController.UIObject.BottomList.Find("Irregular").GetComponent<Toggle>().interactable=true;
            UIController.UIObject.BottomList.Find("Irregular").GetComponent<Toggle>().isOn=false;
            UIController.UIObject.BottomList.Find("Combination").GetComponent<Toggle>().interactable=true;
            UIController.UIObject.BottomList.Find("Combination").GetComponent<Toggle>().isOn=false;
            UIController.UIObject.BottomList.Find("Pinhua").GetComponent<Toggle>().interactable=true;
            UIController.UIObject.BottomList.Find("Pinhua").GetComponent<Toggle>().isOn=false;
            UIController.UIObject.Irregular_Canel();
            UIController.UIObject.Pinhua_Canel();
            UIController.UIObject.Combination_Canel();
        }
    }
    /// <summary>
    /// Same pattern as CreatZDYHP, using the ZJBDX folder.
    /// </summary>
    void CreatZJBDX(Toggle Tog)
    {
        if (Tog.isOn)
        {
            Tog.interactable=false;
            XilieName=Tog.name;
            if (Directory.Exists(GlobalClass.GetZJBDX_Path()))
            {
                StartCoroutine("GetZJBDX");
            }else
            {
                UguiMessageBox.Show("提醒","您还未保存转角波打线方案");
            }
        }else
        {
            Tog.interactable=true;
        }
    }
    /// <summary>
    /// Mirrors GetZDYHP for the ZJBDX folder, using the ZJBDXProduct prefab and
    /// ImageTool.CreatSprite for the thumbnail. It stops once XilieName leaves "ZJBDX".
    /// </summary>
    IEnumerator GetZJBDX()
    {
        ClearList(NFaceList);
        NFace.SetActive(false);
        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=false;
        yield return null;
        DirectoryInfo dir=new DirectoryInfo(GlobalClass.GetZJBDX_Path());
        FileInfo[] images=dir.GetFiles();
        WWW LoadTexture=null;
        if (images.Length>0)
        {
            ClearList(ProductList);
            foreach (FileInfo image in images)
            {
                if (image.Extension==".jpg"||image.Extension==".png")
                {
                    LoadTexture=new WWW("file://"+GlobalClass.EscapeURL(image.FullName));
                    yield return LoadTexture;
                    if (string.IsNullOrEmpty(LoadTexture.error))
                    {
                        if (XilieName=="ZJBDX")
                        {
                            GameObject ProductObject= Instantiate(Resources.Load("Prefabs/ZJBDXProduct")) as GameObject;
                            ProductObject.name=image.Name;
                            Texture2D tex2d=LoadTexture.texture;
                            ProductObject.GetComponent<RectTransform>().Find("ProductImage").GetComponent<Image>().sprite=ImageTool.CreatSprite(LoadTexture.texture);
                            ProductObject.GetComponent<RectTransform>().SetParent(ProductList,false);
                            ProductObject.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                            ProductObject.GetComponent<Toggle>().isOn=false;
                            ProductObject.GetComponent<Toggle>().group=ProductList.GetComponent<ToggleGroup>();
                            ProductObject.GetComponent<ProductDrag>().ParentScrollRect=ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                            ProductObject.GetComponent<ToggleValueChange>().ValueChange+=ZJBDX_Click;
                            ProductObject.GetComponent<RectTransform>().Find("DeleteBtn").GetComponent<ButtonClick>().ButtonOnClick+=DeleteZJBDX_Click;
                            tex2d=null;
                        }else
                        {
                            break;
                        }
                    }
                }
                yield return null;
            }
            LoadTexture=null;
            Resources.UnloadUnusedAssets();

        }else
        {
            UguiMessageBox.Show("提醒","您还未保存转角波打线方案");
            ClearList(ProductList);
        }
    }
    /// <summary>
    /// 点击菜单产品显示大图产品
    /// </summary>
    /// <param name="Tog"></param>
    void ZJBDX_Click(Toggle Tog)
    {
        // Reuses the texture already held by the thumbnail sprite instead of reading the file
        // again. It passes the texture's own width and height, not doubled ones.
        if (Tog.isOn)
        {
            if (UIController.UIObject.IsSelect!=null)
            {
                UIController.UIObject.IsSelect.isOn=false;
            }
            ProductType="public";
            IsPublic(true);
            if (UIController.UIObject.IsSelect!=null)
            {
                UIController.UIObject.IsSelect.isOn=false;
            }
            // The key is built with the same 组合铺贴@ prefix as combination items.
            if(TextureController.UserTexture.SelectTextureName!="组合铺贴@"+Tog.name.Split(new char[]{'.'})[0])
            {
                Texture2D tex2d=Tog.GetComponent<RectTransform>().Find("ProductImage").GetComponent<Image>().sprite.texture;
                int width=tex2d.width;
                int height=tex2d.height;
                // SelectTextureName is only replaced when the file name contains "@". Otherwise it
                // keeps its previous value while the texture still changes.
                if (Tog.name.Contains("@"))
                {
                    TextureController.UserTexture.SelectTextureName="组合铺贴@"+Tog.name.Split(new char[]{'.'})[0];
                }
                TextureController.UserTexture.SetSelectTexture(GlobalClass.ApplyTextureByTexture(tex2d),width,height);
                CombinationClass.CmbObject.IsChangedTexture=true;
                if (CombinationClass.CmbObject.IsChangeTexture)
                {
                    UguiNoticeBox.Show("组合的产品不能应用在组合上");
                }else if(CutController.UserCut.IsCut)
                {
                    CutController.UserCut.SetOriginalTexture();
                }else if(PinhuaController.UserController.IsChangeTexture)
                {
                    PinhuaController.UserController.ChangeTexture();
                }
            }else
            {
                if (CombinationClass.CmbObject.IsChangeTexture)
                {
                    UguiNoticeBox.Show("组合的产品不能应用在组合上");
                }else if(CutController.UserCut.IsCut)
                {
                    CutController.UserCut.SetOriginalTexture();
                }else if(PinhuaController.UserController.IsChangeTexture)
                {
                    PinhuaController.UserController.ChangeTexture();
                }
            }
        }        
    }
    void DeleteZJBDX_Click(Button btn)
    {
        // Same deletion as DeleteZDYHP_Click, for the ZJBDX folder.
        string fullName=GlobalClass.GetZJBDX_Path()+"/"+btn.transform.parent.name;
        File.Delete(fullName);
        Destroy(btn.transform.parent.gameObject);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 刷新自定义菜单
    /// </summary>
    public void RefreshZJBDX()
    {
        // Sets XilieName first so the check inside GetZJBDX lets items through.
        XilieName="ZJBDX";
        StartCoroutine("GetZJBDX");
    }


    public void CancelSelect()
    {
        // Clears only the selected texture. SelectTextureName is left unchanged.
        TextureController.UserTexture.SelectTexture=null;
    }

    /// <summary>
    /// 清空列表
    /// </summary>
    /// <param name="List"></param>
    void ClearList(RectTransform List)
    {
        // Destroy is deferred to the end of the frame, so childCount stays fixed during this loop.
        for (int i = 0; i < List.childCount; i++)
        {
            Destroy(List.GetChild(i).gameObject);
        }
        // Detaching empties the list immediately, so the 10-item checks in the builders count only
        // the new items.
        List.DetachChildren();
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// 加载对应的产品
    /// </summary>
    /// <param name="parentid"></param>
    /// <returns></returns>
    IEnumerator GetProduct(string parentid)
    {
        // Closes the NFace panel and clears ProductList before building, as in the other listings.
        ClearList(NFaceList);
        NFace.SetActive(false);
        ClearList(ProductList);
        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=false;
        ProductList.transform.parent.parent.GetComponent<ScrollRect>().velocity=Vector2.zero;
        ProductList.anchoredPosition=new Vector2(ProductList.anchoredPosition.x,0);
        bool IsBreak=false;
        // With a preset ProductId, only that product is shown, without yielding, and parentid is
        // used only to decide long-press delete. An unknown id leaves the list empty.
        if(ProductId!=string.Empty)
        {
            if (GlobalClass.Products.ContainsKey(ProductId))
            {
                ProductData data=GlobalClass.Products[ProductId];
                string ImagePath="file://"+GlobalClass.EscapeURL(data.MinPath);
                GameObject ProductObject= Instantiate(Resources.Load("Prefabs/DIYProductBase")) as GameObject;
                // Only user products, whose menu is GlobalClass.UserProductPid, get long-press
                // deletion.
                if (parentid==GlobalClass.UserProductPid)
                {
                    ProductObject.GetComponent<ToggleValueChange>().LongPress+= DeleteProduct;
                }
                ProductObject.name=data.Id;
                if (GetNFace(data.Id))
                {
                    ProductObject.transform.Find("MainPanel/NFaceIco").gameObject.SetActive(true);
                    Destroy(ProductObject.GetComponent<ProductDrag>());
                }
                ProductObject.GetComponent<RectTransform>().Find("MainPanel/ProductName").GetComponent<Text>().text=data.Title;
                ProductObject.GetComponent<ImageItem>().ImagePath=ImagePath;   
                ProductObject.GetComponent<RectTransform>().SetParent(ProductList,false);
                ProductObject.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                ProductObject.GetComponent<Toggle>().isOn=false;
                ProductObject.GetComponent<ProductDrag>().ParentScrollRect=ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                ProductObject.GetComponent<Toggle>().group=ProductList.GetComponent<ToggleGroup>();
                ProductObject.GetComponent<ToggleValueChange>().ValueChange+=Product_Click;
            }
        }else
        {
            foreach (string key in GlobalClass.Products.Keys)
            {
                ProductData data=GlobalClass.Products[key];
                // Keeps products whose ParentId is parentid or one of its descendants and whose
                // PavPath is not the empty string.
                if (IsParentMenu(parentid,data.ParentId)&&data.PavPath!=string.Empty)
                {
                    string ImagePath="file://"+GlobalClass.EscapeURL(data.MinPath);
                    // parentid is fixed for this run while XilieName follows the user, so a
                    // mismatch means a newer listing has started.
                    if (parentid==XilieName)
                    {
                        GameObject ProductObject= Instantiate(Resources.Load("Prefabs/DIYProductBase")) as GameObject;
                        if (parentid==GlobalClass.UserProductPid)
                        {
                            ProductObject.GetComponent<ToggleValueChange>().LongPress+= DeleteProduct;
                        }
                        ProductObject.name=data.Id;
                        if (GetNFace(data.Id))
                        {
                            ProductObject.transform.Find("MainPanel/NFaceIco").gameObject.SetActive(true);
                            Destroy(ProductObject.GetComponent<ProductDrag>());
                        }
                        ProductObject.GetComponent<RectTransform>().Find("MainPanel/ProductName").GetComponent<Text>().text=data.Title;
                        ProductObject.GetComponent<ImageItem>().ImagePath=ImagePath;   
                        ProductObject.GetComponent<RectTransform>().SetParent(ProductList,false);
                        ProductObject.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                        ProductObject.GetComponent<Toggle>().isOn=false;
                        ProductObject.GetComponent<ProductDrag>().ParentScrollRect=ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                        ProductObject.GetComponent<Toggle>().group=ProductList.GetComponent<ToggleGroup>();
                        ProductObject.GetComponent<ToggleValueChange>().ValueChange+=Product_Click;        
                        // Turns the grid on once 10 items exist. Shorter complete lists are
                        // handled after the loop.
                        if(ProductList.childCount==10)
                        {
                            ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=true;
                        }                
                        yield return null;
                    }else
                    {
                        IsBreak=true;
                        break;
                    }
                    
                }
            }
        }
        if(!ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled&&!IsBreak)
        {
            ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=true;
        }
        ProductId=string.Empty;
        
    }
    void DeleteProduct(Toggle tog)
    {
        // Asks for confirmation with the product's displayed title. Only the Ok button starts the
        // server request, with the toggle's name as the product id.
        UguiMessageBox.Show("提示","您确定要删除该产品"+tog.transform.Find("MainPanel/ProductName").GetComponent<Text>().text+"吗",
                            UguiMessageButtonStyle.OkAndCanel,
                            ubtn =>
                            {
                                if(ubtn==UguiMessageButton.Ok)
                                {
                                    StartCoroutine(DeleteUserProductByNetwork(tog.name,tog.gameObject));
                                }
                            }
                            );

    }
    /// <summary>
    /// 从网上删除户型
    /// </summary>
    /// <param name="id"></param>
    /// <param name="go"></param>
    /// <returns></returns>
    IEnumerator DeleteUserProductByNetwork(string id,GameObject go)
    {
        // Reads the version attribute of the root "note" element of the local
        // products_content.xml. It stays empty when the file or the attribute is missing.
        yield return null;
        string LocalVersion=string.Empty;
        if(File.Exists(GlobalClass.GetUserProduct_Path()+"/products_content.xml"))
        {
            XmlDocument vXml=new XmlDocument();
            vXml.Load(GlobalClass.GetUserProduct_Path()+"/products_content.xml");
            XmlNode vnode=vXml.SelectSingleNode("note");
            if (vnode.Attributes["version"]!=null)
            {
                LocalVersion=vnode.Attributes["version"].Value;
            }
            
        }
    
        // The request carries action "delproduct", the product id, the user name and the local
        // version.
        WWWForm message = new WWWForm();
        message.AddField("a","delproduct");
        message.AddField("id", id);
        message.AddField("name", UserDataHelper.User_Name);
        message.AddField("version", LocalVersion);
        
        WWW NetworkObject=new WWW(LoginController.NetworkApi,message);
        yield return NetworkObject;
        if (string.IsNullOrEmpty(NetworkObject.error))
        {

            // The reply has the form code*text. "-1*message" shows the message. "1*version" stores
            // the new version and removes the product locally. Any other code changes nothing.
            // Example: "1*7" sets version to "7".
            string[] reply=NetworkObject.text.Split(new char[]{'*'});
            Debug.Log(NetworkObject.text);
            switch (reply[0])
            {
                case "-1":
                    UguiMessageBox.Show("提示",reply[1]);
                    break;
                case "1":
                    XmlDocument xml=new XmlDocument();
                    xml.Load(GlobalClass.GetUserProduct_Path()+"/products_content.xml");
                    XmlNodeList nodes=xml.SelectSingleNode("note").ChildNodes;
                    XmlNode node=xml.SelectSingleNode("note");
                    if (node.Attributes["version"]!=null)
                    {
                        node.Attributes["version"].Value=reply[1];
                    }else
                    {
                        XmlElement ele=(XmlElement)node;
                        ele.SetAttribute("version",reply[1]);
                    }
                    // Finds the entry whose cid is the product id and deletes its src image and
                    // puthumb thumbnail files.
                    foreach (XmlNode n in nodes)
                    {
                        if (n.Attributes["cid"].Value==id)
                        {
                            File.Delete(GlobalClass.GetUserProduct_Path()+"/"+n.Attributes["src"].Value);
                            File.Delete(GlobalClass.GetUserProduct_Path()+"/"+n.Attributes["puthumb"].Value);
                            try
                            {
                                string xmlpath=GlobalClass.GetBrand_FilePath()+"/zips.xml";
                                XmlDocument zipsXml=new XmlDocument();
                                zipsXml.Load(xmlpath);
                                XmlNodeList zipsNodes=zipsXml.SelectNodes("note/xml");
                                XmlNode zipsRoot=zipsXml.SelectSingleNode("note");
                                int removed=0;
                                for (int fl = zipsNodes.Count-1; fl >=0; fl--)
                                {
                                    if (zipsNodes[fl].Attributes["title"].Value=="user/"+UserDataHelper.User_Name+"/"+n.Attributes["src"].Value||zipsNodes[fl].Attributes["title"].Value=="user/"+UserDataHelper.User_Name+"/"+n.Attributes["puthumb"].Value)
                                    {
                                        zipsRoot.RemoveChild(zipsNodes[fl]);
                                        removed++;
                                    }
                                    if(removed==2)
                                    {
                                        break;
                                    }
                                }
                                zipsXml.Save(GlobalClass.GetBrand_FilePath()+"/zips.xml");
                            }catch
                            {

                            }
                            // Removes the entry and the list item. The break that follows leaves
                            // the loop right after the node list has been changed.
                            xml.SelectSingleNode("note").RemoveChild(n);
                            Destroy(go);
                            break;
                        }
                    }
                    xml.Save(GlobalClass.GetUserProduct_Path()+"/products_content.xml");
                    // Removing from the shared dictionary keeps the deleted product out of later
                    // listings.
                    if (GlobalClass.Products.ContainsKey(id))
                    {
                        GlobalClass.Products.Remove(id);
                    }
                    break;
            }
            
        }
        else
        {
            Debug.Log(NetworkObject.error);
        }
    } 
    /// <summary>
    /// 刷新用户铺贴
    /// </summary>
    public void RefreshUserProduct()
    {
        // Only reloads when the user-product menu is the one currently shown.
        if (XilieName==GlobalClass.UserProductPid)
        {
            StartCoroutine(GetProduct(GlobalClass.UserProductPid));
        }
    }

    void Product_Click(Toggle Tog)
    {
        // Remembers the selection first, because LoadNFace checks SelectProductId. A product with
        // NFace children opens its sub-list. Any other product loads its full image directly.
        if (Tog.isOn)
        {
            SelectProductTog=Tog;
            SelectProductId=Tog.name;
            IsNFace=Tog.transform.Find("MainPanel/NFaceIco").gameObject.activeSelf;
            if (IsNFace)
            {
                ClearList(NFaceList);
                NFace.SetActive(true);
                StartCoroutine(LoadNFace(Tog.name));
            }else
            {
                NFace.SetActive(false);
                ClearList(NFaceList);
                StartCoroutine(GetBigProduct(Tog.name));
            }            
        }else
        {
            // Deselection closes the NFace panel only if it belongs to this product, and always
            // clears the selected texture, its name and the convention texture.
            if (SelectProductId==Tog.name&&IsNFace)
            {
                ClearList(NFaceList);
                NFace.SetActive(false);
            }
            TextureController.UserTexture.SelectTexture=null;
            TextureController.UserTexture.SelectTextureName=string.Empty;
            ConventionController.UserConvention.ConventionTexture=null;
        }        
    }

    
    /// <summary>
    /// 加载大图
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    IEnumerator GetBigProduct(string id)
    {
        if (UIController.UIObject.IsSelect!=null)
        {
            UIController.UIObject.IsSelect.isOn=false;
        }
        //如果选中产品和原来选中产品不相同
        if(TextureController.UserTexture.SelectTextureName!=id)
        {
            WWW LoadTexture=null;
            if (GlobalClass.Products.ContainsKey(id))
            {
                ProductData data=GlobalClass.Products[id];
                // The product's Type decides IsPublic and whether Combination and Pinhua take the
                // texture.
                ProductType=data.Type;
                LoadTexture=new WWW("file://"+GlobalClass.EscapeURL(data.PavPath));
                Debug.Log(data.PavPath);
                //如果为公共铺贴和其他铺保持之前的铺贴类型
                if (ProductType=="public")
                {
                    IsPublic(true);
                }else
                {
                    IsPublic(false);
                }
                // The name is set before the load finishes, so a repeated click during loading
                // takes the refresh-only path.
                TextureController.UserTexture.SelectTextureName=id;
                yield return LoadTexture;
                if (string.IsNullOrEmpty(LoadTexture.error))
                {
                    int width=LoadTexture.texture.width;
                    int height=LoadTexture.texture.height;
                    // SendProductMessage is called only for products outside the user menu, and
                    // only when no texture is selected or the selected one has a different name.
                    if (data.ParentId!=GlobalClass.UserProductPid)
                    {
                        if (TextureController.UserTexture.SelectTexture!=null)
                        {
                            if(TextureController.UserTexture.SelectTexture.name!=id)
                            {
                                SendMessageToServer.SendProductMessage(id);
                            }
                        }else
                        {
                            SendMessageToServer.SendProductMessage(id);
                        }
                        
                    }
                    TextureController.UserTexture.SetSelectTexture(GlobalClass.ApplyTextureByTexture(LoadTexture.texture),width,height);                
                    // Priority order: combination, then cut, then Pinhua. Combination and Pinhua
                    // apply only public products, while cut mode resets for any product.
                    if (CombinationClass.CmbObject.IsChangeTexture)
                    {
                        if (ProductType=="public")
                        { 
                            CombinationClass.CmbObject.ChangeTexture();
                        }
                    }else if(CutController.UserCut.IsCut)
                    {
                        CutController.UserCut.SetOriginalTexture();
                    }else if(PinhuaController.UserController.IsChangeTexture)
                    {
                        if (ProductType=="public")
                        {
                            PinhuaController.UserController.ChangeTexture();
                        }
                    }
                }
            }
            // An id that is missing from Products loads nothing, but unused assets are still
            // released.
            LoadTexture=null;
            Resources.UnloadUnusedAssets();
        }else
        {
            if (CombinationClass.CmbObject.IsChangeTexture)
            {
                if (ProductType=="public")
                { 
                    CombinationClass.CmbObject.ChangeTexture();
                }
            }else if(CutController.UserCut.IsCut)
            {
                CutController.UserCut.SetOriginalTexture();
            }else if(PinhuaController.UserController.IsChangeTexture)
            {
                if (ProductType=="public")
                {
                    PinhuaController.UserController.ChangeTexture();
                }
            }else if(TextureController.UserTexture.PavingType==PavingMethod.Irregular)
            {
                UIController.UIObject.Irregular_Show();
                IrregularController.UserIrregular.SetTexture();
            }  
        }       
    }

    IEnumerator LoadNFace(string parentid)
    {
        // Builds NFaceDatas with the parent product first, so the parent is always the first item
        // in the sub-list.
        GetNFaceDatas(parentid);
        NFaceList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=false;
        NFaceList.transform.parent.parent.GetComponent<ScrollRect>().velocity=Vector2.zero;
        NFaceList.anchoredPosition=new Vector2(NFaceList.anchoredPosition.x,0);
        bool IsBreak=false;
        for (int i = 0; i < NFaceDatas.Count; i++)
        {
            ProductData data=NFaceDatas[i];
            string ImagePath="file://"+GlobalClass.EscapeURL(data.MinPath);
            // Stops adding items once another product has been selected. IsBreak then leaves the
            // grid state to the newer run.
            if(parentid==SelectProductId)
            {
                GameObject ProductObject= Instantiate(Resources.Load("Prefabs/DIYProductBase")) as GameObject;
                ProductObject.name=data.Id;
                ProductObject.GetComponent<RectTransform>().Find("MainPanel/ProductName").GetComponent<Text>().text=data.Title;
                ProductObject.GetComponent<ImageItem>().ImagePath=ImagePath;   
                ProductObject.GetComponent<RectTransform>().SetParent(NFaceList,false);
                ProductObject.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                ProductObject.GetComponent<Toggle>().isOn=false;
                ProductObject.GetComponent<ProductDrag>().ParentScrollRect=NFaceList.transform.parent.parent.GetComponent<ScrollRect>();
                ProductObject.GetComponent<Toggle>().group=NFaceList.GetComponent<ToggleGroup>();
                ProductObject.GetComponent<ToggleValueChange>().ValueChange+=NFaceProduct_Click;        
                if(NFaceList.childCount==10)
                {
                    NFaceList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=true;
                }                
                yield return null;
            }else
            {
                IsBreak=true;
                break;
            }
        }
        if(!NFaceList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled&&!IsBreak)
        {
            NFaceList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=true;
        }

    }

    void NFaceProduct_Click(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Sub-list items load their own full image, with the same reuse and mode rules as
            // top-level products.
            StartCoroutine(GetBigProduct(Tog.name));
        }
    }

    void GetNFaceDatas(string id)
    {
        // Example: for id "15" the list becomes Products["15"] followed by every product whose
        // ParentId is "N15". The indexer throws KeyNotFoundException if id is not a key in
        // Products.
        NFaceDatas.Clear();
        NFaceDatas.Add(GlobalClass.Products[id]);
        foreach(string key in GlobalClass.Products.Keys)
        {
            ProductData data=GlobalClass.Products[key];
            if (data.ParentId=="N"+id)
            {
                NFaceDatas.Add(data);
            }
        }
    }
    bool GetNFace(string id)
    {
        // Scans every product on each call. Listings call this once per item, so each listed item
        // costs one full pass over Products.
        foreach(string key in GlobalClass.Products.Keys)
        {
            ProductData data=GlobalClass.Products[key];
            if (data.ParentId=="N"+id)
            {
                return true;
            }
        }
        return false;
    }

    public void SetFaceTexturesToIrregular()
    {
        // Hands over whatever NFace list was built last, which may belong to an earlier selection.
        if (NFaceDatas!=null)
        {
            IrregularController.UserIrregular.SetNFaceList(NFaceDatas);
        }
    }

    public void SelectProduct(InputField SelectText)
    {
        // An empty search box does nothing.
        if (SelectText.text!=string.Empty)
        {
            StartCoroutine(GetSelectProduct(SelectText.text));
        }
    }

    /// <summary>
    /// Lists every product with a full image path whose title contains the search text, compared in
    /// upper case, across all menus rather than only the current one. It stops if XilieName changes
    /// during the build.
    /// </summary>
    IEnumerator GetSelectProduct(string SelectText)
    {
        ClearList(ProductList);
        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=false;
        ProductList.transform.parent.parent.GetComponent<ScrollRect>().velocity=Vector2.zero;
        ProductList.anchoredPosition=new Vector2(ProductList.anchoredPosition.x,0);
        bool IsBreak=false;
        // Captures the current menu, so the loop can detect a switch and user-product results keep
        // long-press deletion.
        string parentid=XilieName;
        foreach (string key in GlobalClass.Products.Keys)
        {
            ProductData data=GlobalClass.Products[key];
            if (parentid==XilieName)
            {
                if (data.Title.ToUpper().Contains(SelectText.ToUpper()) && !string.IsNullOrEmpty(data.PavPath))
                {
                    string ImagePath="file://"+GlobalClass.EscapeURL(data.MinPath);
                    GameObject ProductObject= Instantiate(Resources.Load("Prefabs/DIYProductBase")) as GameObject;
                    if (parentid==GlobalClass.UserProductPid)
                    {
                        ProductObject.GetComponent<ToggleValueChange>().LongPress+= DeleteProduct;
                    }
                    ProductObject.name=data.Id;
                    if (GetNFace(data.Id))
                    {
                        ProductObject.transform.Find("MainPanel/NFaceIco").gameObject.SetActive(true);
                        Destroy(ProductObject.GetComponent<ProductDrag>());
                    }
                    ProductObject.GetComponent<RectTransform>().Find("MainPanel/ProductName").GetComponent<Text>().text=data.Title;
                    ProductObject.GetComponent<ImageItem>().ImagePath=ImagePath;   
                    ProductObject.GetComponent<RectTransform>().SetParent(ProductList,false);
                    ProductObject.GetComponent<RectTransform>().localScale=new Vector3(1,1,1);
                    ProductObject.GetComponent<Toggle>().isOn=false;
                    ProductObject.GetComponent<ProductDrag>().ParentScrollRect=ProductList.transform.parent.parent.GetComponent<ScrollRect>();
                    ProductObject.GetComponent<Toggle>().group=ProductList.GetComponent<ToggleGroup>();
                    ProductObject.GetComponent<ToggleValueChange>().ValueChange+=Product_Click;        
                    if(ProductList.childCount==10)
                    {
                        ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=true;
                    }                
                    yield return null;
                }
            }else
            {
                IsBreak=true;
                break;
            }
        }
        if(!ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled&&!IsBreak)
        {
            ProductList.transform.parent.parent.GetComponent<ScrollViewGrid>().enabled=true;
        }

    }

}
