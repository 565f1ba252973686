/*
 * Drives the main management screen: a two-level left menu built from toggles, and a content area
 * that shows one prefab at a time. Selecting a first-level toggle either opens its second-level
 * group or, when it has none, loads content directly. Second-level toggles go through
 * ChildMenuChange, which starts a coroutine that swaps the object held in ShowContentObject for a
 * prefab loaded from Resources. Start adapts the menu to the login role, and permission characters
 * from UserDataHelper gate some items. The class also offers help, order list paging, logout and
 * cache clearing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using System.Data;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class ManageMenu : MonoBehaviour {
    /// <summary>
    /// 内容显示区域
    /// </summary>
    public RectTransform ContentPanel;
    /// <summary>
    /// The one content object on screen. Each load destroys it before instantiating the next, so a
    /// single loaded panel sits under ContentPanel at a time.
    /// </summary>
    private GameObject ShowContentObject;
    /// <summary>
    /// 当前用户
    /// </summary>
    public Text UserName;
    /// <summary>
    /// 左侧菜单一级
    /// </summary>
    public RectTransform Xilie1Object;
    /// <summary>
    /// 左侧菜单二级
    /// </summary>
    public RectTransform Xilie2Object;
    /// <summary>
    /// The second-level toggle last turned on. MenuChange turns it off when a first-level toggle
    /// goes off.
    /// </summary>
    public Toggle SelectXilie2;
    public Canvas UICanvas;
    public static ManageMenu Init;
    private void Awake()
    {
        // Only the first instance is kept in the static reference; later ones leave it as it is.
        if (Init==null)
        {
            Init = this;
        }
    }
    void Start()
    {
        FloatingController.CreatFloatingBall();
        UserName.text = UserDataHelper.User_Name;
        //设计师角色初始化
        if (UserDataHelper.Loginway=="1")
        {
            StartCoroutine(GetManageItem("UserInformation"));
        }
        else if (UserDataHelper.Loginway=="0")//用户和销售员角色初始化
        {
            //删除人员管理功能
            Destroy(Xilie2Object.Find("UserManage/List/UserInformation").gameObject);
            //删除需求管理功能
            Xilie1Object.Find("DemandManage").gameObject.SetActive(false);
        }
        // The bar is collapsed to zero width, then grown to 1024 over 0.5 s, the same animation
        // BackXilie1 plays.
        Xilie1Object.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0,49);
        Xilie1Object.parent.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1024, 49),0.5f, true);
        GlobalClass.SetProductMenuAndContent();//加载产品界面棚顶和对应产品界面
    }
    /// <summary>
    /// 帮助
    /// </summary>
    public void Help_Click()
    {
        HelpController.HelpShow("ManageHelp");
    }
    /// <summary>
    /// 订单列表界面向右滑动
    /// </summary>
    /// <param name="List"></param>
    public void OrderMore_Click(RectTransform List)
    {
        // Pages the list left by 730 per click and clamps at its end. For example, a 2190-wide
        // list at 0 moves to -730. On the next click 730 + 730 is not below 1460, so it snaps to
        // -1460, and further clicks stay there.
        if (Mathf.Abs(List.anchoredPosition.x) + 730 < (List.sizeDelta.x - 730))
        {
            List.DOAnchorPosX(List.anchoredPosition.x - 730, 0.3f, true);
        }
        else
        {
            List.DOAnchorPosX(-(List.sizeDelta.x - 730), 0.3f, true);
        }
    }
    /// <summary>
    /// 客户端管理相关
    /// </summary>
    /// <param name="Tog"></param>
    public void MenuChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // A first-level toggle with no same-named child under Xilie2Object has no submenu. It
            // is handled like a second-level item, and its arrow is flipped to show it is open.
            if (Xilie2Object.Find(Tog.name)==null)
            {
                Tog.interactable = false;
                ChildMenuChange(Tog);
                Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("◀", "▶");
            }
            else
            {
                Xilie1Object.gameObject.SetActive(false);
                Xilie2Object.gameObject.SetActive(true);
                Xilie2Object.Find("Parent").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("◀", "▶");
                Xilie2Object.Find(Tog.name).gameObject.SetActive(true);
                Xilie2Object.Find(Tog.name).GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
                // The group grows from 0 to 730 wide. Only when the animation finishes is the
                // first toggle in its List turned on, so its content follows the submenu's
                // appearance.
                Xilie2Object.Find(Tog.name).GetComponent<RectTransform>().DOSizeDelta(new Vector2(730, 49), 0.5f, true).OnComplete(delegate ()
                {
                    Xilie2Object.Find(Tog.name + "/List").transform.GetChild(0).GetComponent<Toggle>().isOn = true;
                });
            }
        }
        else
        {
            // Turning off restores the left arrow, hides this toggle's submenu if it has one, and
            // turns off the remembered second-level toggle.
            Tog.interactable = true;
            if (Tog.transform.Find("Label").GetComponent<Text>().text.Contains("▶"))
            {
                Tog.transform.Find("Label").GetComponent<Text>().text = Tog.transform.Find("Label").GetComponent<Text>().text.Replace("▶", "◀");
            }
            if (Xilie2Object.Find(Tog.name)!=null)
            {
                Xilie2Object.Find(Tog.name).gameObject.SetActive(false);
            }
            if (SelectXilie2!=null)
            {
                SelectXilie2.isOn = false;
            }
        }
    }
    /// <summary>
    /// 返回一级菜单
    /// </summary>
    public void BackXilie1()
    {
        // Every child of Xilie1Object is expected to carry a Toggle. The one that is on gets
        // turned off, so the first level comes back with nothing selected.
        for (int i = 0; i < Xilie1Object.transform.childCount; i++)
        {
            if (Xilie1Object.transform.GetChild(i).GetComponent<Toggle>().isOn)
            {
                Xilie1Object.transform.GetChild(i).GetComponent<Toggle>().isOn = false;
            }
        }
        Xilie1Object.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 49);
        Xilie1Object.parent.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1024, 49), 0.5f, true);
        Xilie2Object.gameObject.SetActive(false);
        Xilie1Object.gameObject.SetActive(true);
    }
    public void ChildMenuChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            SelectXilie2 = Tog;
            Tog.interactable = false;
            // Stopping every coroutine first means only the latest selection finishes building
            // content, even if an earlier load is still waiting.
            StopAllCoroutines();
            StartCoroutine(GetManageItem(Tog.name));
        }
        else
        {
            Tog.interactable = true;
        }
    }
    private IEnumerator GetManageItem(string name)
    {
        // Waits one frame before touching the content area.
        yield return null;
        switch (name)
        {
            case "Plan":
                // Permissions is read one character per feature: character 0 gates Plan and
                // character 2 gates DIYMode. A "0" means no access, which offers to open
                // GlobalClass.UpdateUrl instead of loading.
                if (UserDataHelper.Permissions.Substring(0, 1) == "0")
                {
                    UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) => {
                        if (Ubtn == UguiMessageButton.Ok)
                        {
                            Application.OpenURL(GlobalClass.UpdateUrl);
                        }
                    });
                    yield break;
                }
                // The old content is destroyed before the prefab check, so if no prefab is found
                // the area stays empty behind the message.
                Destroy(ShowContentObject);
                if (Resources.Load("Manage/Plan") != null)
                {
                    GameObject newitem = Instantiate(Resources.Load("Manage/Plan")) as GameObject;
                    newitem.name = "Plan";
                    // Passing false keeps the prefab's local layout. The other branches reparent
                    // keeping world position and then reset anchoredPosition3D to zero.
                    newitem.transform.SetParent(ContentPanel, false);
                    ShowContentObject = newitem;
                    newitem.transform.localScale = new Vector3(1, 1, 1);
                    // Zero offsets put the panel's edges on its anchors.
                    newitem.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    newitem.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    // Must run after ShowContentObject points at the new Plan panel, since it
                    // looks up that panel's PlanPage.
                    GetLocalPlan();
                }
                else
                {
                    UguiMessageBox.Show("提示", "功能正在开发中...");
                }
                yield break;
            case "JSQManage":
                Destroy(ShowContentObject);
                if (Resources.Load("Manage/JSQPanel") != null)
                {
                    GameObject newitem = Instantiate(Resources.Load("Manage/JSQPanel")) as GameObject;
                    newitem.name = "JSQPanel";
                    newitem.transform.SetParent(ContentPanel);
                    ShowContentObject = newitem;
                    newitem.transform.localScale = new Vector3(1, 1, 1);
                    newitem.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    newitem.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    newitem.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                }
                else
                {
                    UguiMessageBox.Show("提示", "功能正在开发中...");
                }
                yield break;
            case "allOrder":
            case "0Order":
            case "1Order":
            case "2Order":
            case "3Order":
            case "4Order":
            case "5Order":
            case "6Order":
            case "7Order":
            case "8Order":
                Destroy(ShowContentObject);
                if (Resources.Load("Manage/OrderManage") != null)
                {
                    GameObject newitem = Instantiate(Resources.Load("Manage/OrderManage")) as GameObject;
                    newitem.name = "OrderManage";
                    newitem.transform.SetParent(ContentPanel);
                    ShowContentObject = newitem;
                    newitem.transform.localScale = new Vector3(1, 1, 1);
                    newitem.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
                    newitem.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
                    newitem.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    // The menu name minus "Order" is the filter handed to the order panel; for
                    // example, "3Order" gives "3" and "allOrder" gives "all".
                    newitem.GetComponent<ManageOrderAdmin>().GetOrder(name.Replace("Order",string.Empty));
                }
                else
                {
                    UguiMessageBox.Show("提示", "功能正在开发中...");
                }
                yield break;
            // Any other name falls through to the generic load below, which uses the name itself
            // as the prefab path under Manage.
            default:
                break;
        }
        if (name=="DIYMode")
        {
            if (UserDataHelper.Permissions.Substring(2, 1) == "0")
            {
                UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) => {
                    if (Ubtn == UguiMessageButton.Ok)
                    {
                        Application.OpenURL(GlobalClass.UpdateUrl);
                    }
                });
                yield break;
            }
        }
        Destroy(ShowContentObject);
        if (Resources.Load("Manage/" + name) != null)
        {
            GameObject newitem = Instantiate(Resources.Load("Manage/" + name)) as GameObject;
            newitem.name = name;
            newitem.transform.SetParent(ContentPanel);
            ShowContentObject = newitem;
            newitem.transform.localScale = new Vector3(1, 1, 1);
            newitem.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            newitem.GetComponent<RectTransform>().offsetMin = new Vector2(0, 0);
            newitem.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
        else
        {
            UguiMessageBox.Show("提示", "功能正在开发中...");
        }
    }
    /// <summary>
    /// 关闭当前账户是否退出完全关闭
    /// </summary>
    public void CloseApplication()
    {
        // On confirmation the cached GlobalClass lists are set to null before the Login scene
        // loads.
        UguiMessageBox.Show("提示", "您确定要退出该账号吗", UguiMessageButtonStyle.OkAndCanel, (Ubtn) => {
            if (Ubtn == UguiMessageButton.Ok)
            {
                GlobalClass.Products = null;
                GlobalClass.Scenes = null;
                GlobalClass.Pavings = null;
                GlobalClass.SceneTypeNodes = null;
                GlobalClass.ProductMenuNodes = null;
                GlobalClass.Videos = null;
                GlobalClass.Effects = null;
                SceneManager.LoadScene("Login");
            }
        });
    }
    /// <summary>
    /// 清理缓存
    /// </summary>
    public void CleraCache()
    {
        try
        {
            // Deletes the temp folder with everything in it. If that throws, for example because
            // the folder does not exist, the error is swallowed and no message is shown.
            Directory.Delete(GlobalClass.GetApp_Temp(), true);
            UguiMessageBox.Show("提示", "清理完毕");
        }
        catch {}
    }
    /// <summary>
    /// Builds one PlanData per row of the plan table, with each save path under
    /// persistentDataPath/User/&lt;user name&gt;/Plan/&lt;plan name&gt;. It then hands the list to
    /// the PlanPage inside the current content.
    /// </summary>
    private void GetLocalPlan()
    {
        ArrayList PlanItems = new ArrayList();
        DataTable Plans = UserDataHelper.GetPlan();
        for (int i = 0; i < Plans.Rows.Count; i++)
        {
            string id = Plans.Rows[i]["id"].ToString();
            string plan_name = Plans.Rows[i]["plan_name"].ToString();
            string scene_number = Plans.Rows[i]["scene_number"].ToString();
            string save_path = GlobalClass.persistentDataPath + "/User/" + UserDataHelper.User_Name + "/Plan/" + plan_name;
            string save_time = Plans.Rows[i]["plan_time"].ToString();
            PlanItems.Add(new PlanData(id, plan_name, scene_number, save_path, save_time));
        }
        ShowContentObject.transform.Find("PlanPanel/Mask").GetComponent<PlanPage>().SetItems(PlanItems);
    }
}
