/*
 * Fetches a designer's orders from the server for one status and rebuilds the order list from
 * them. GetOrder starts the GetOrders coroutine, which posts action getorder with the brand, the
 * user name and the status to LoginController.NetworkApi while a waiting box is shown. On success,
 * each child of the XML reply's note element becomes an OrderData in Orders. The old rows under
 * OrderList are then removed, and one OrderBase row is created for each order. On a network error
 * only a message box appears, and the list already shown stays as it was.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Xml;

/// <summary>
/// 订单管理：按订单状态从服务器获取设计师的订单，逐个列在订单列表里
/// </summary>
public class ManageOrderAdmin : MonoBehaviour
{
    //订单列表
    public RectTransform OrderList;
    //当前列出的订单
    private ArrayList Orders = new ArrayList();

    /// <summary>
    /// 获取订单，status为"all"（全部）或订单状态"0"…"8"
    /// </summary>
    /// <param name="status"></param>
    public void GetOrder(string status)
    {
        StartCoroutine(GetOrders(status));
    }

    IEnumerator GetOrders(string status)
    {
        UguiWaitingBox.Show("获取数据中...");
        WWWForm message = new WWWForm();
        message.AddField("a", "getorder");
        message.AddField("brandid", UserDataHelper.Brand);
        message.AddField("name", UserDataHelper.User_Name);
        message.AddField("status", status);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(NetworkObject.text);
            Orders.Clear();
            // Each child of note is expected to carry all thirteen attributes read below, because
            // each is read through .Value with no check.
            foreach (XmlNode n in doc.SelectSingleNode("note").ChildNodes)
            {
                Orders.Add(new OrderData(n.Attributes["id"].Value, n.Attributes["number"].Value, n.Attributes["time"].Value, n.Attributes["total"].Value, n.Attributes["pay"].Value, n.Attributes["state"].Value, n.Attributes["way"].Value, n.Attributes["note"].Value, n.Attributes["minimage"].Value, n.Attributes["bigimage"].Value, n.Attributes["cname"].Value, n.Attributes["cphone"].Value, n.Attributes["caddress"].Value));
            }
            //删除旧订单
            for (int i = 0; i < OrderList.childCount; i++)
            {
                // Destroy only takes effect at the end of the frame, so the old rows would still
                // count as children while the new ones are added.
                Destroy(OrderList.GetChild(i).gameObject);
            }
            // Detaching right away takes the old rows out of OrderList at once, so only the new
            // rows are laid out and counted.
            OrderList.DetachChildren();
            //装载订单
            foreach (OrderData order in Orders)
            {
                // The prefab must have children named OrderNumber, OrderTime, OrderTotal,
                // OrderState, CustomerName, CustomerPhone and CustomerAddress, each with a Text,
                // because they are looked up by those names below.
                GameObject go = Instantiate(Resources.Load("Manage/OrderBase")) as GameObject;
                // Passing false keeps the prefab's own local layout under the list instead of its
                // world position.
                go.transform.SetParent(OrderList, false);
                go.name = order.OrderId;
                go.transform.Find("OrderNumber").GetComponent<Text>().text = order.OrderNumber;
                go.transform.Find("OrderTime").GetComponent<Text>().text = order.OrderTime;
                go.transform.Find("OrderTotal").GetComponent<Text>().text = order.OrderTotal;
                go.transform.Find("OrderState").GetComponent<Text>().text = order.OrderState;
                go.transform.Find("CustomerName").GetComponent<Text>().text = order.CustomerName;
                go.transform.Find("CustomerPhone").GetComponent<Text>().text = order.CustomerPhone;
                go.transform.Find("CustomerAddress").GetComponent<Text>().text = order.CustomerAddress;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }
}
