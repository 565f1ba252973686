/*
 * Fills the order window from a saved plan and sends the order once the customer details are
 * given. SetOrderInformation must run before Submit_Click, because it stores the plan name, scene
 * number and product XML that SumbitOrder posts. Submit_Click checks name, phone and address in
 * that order and reports only the first one that is empty; the note may be left blank. Init
 * exposes the instance set in Awake.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 下单：保存的方案（名称、场景、效果图和产品清单）填上客户信息后提交到服务器，之后在管理的订单列表里。
/// The order goes to the server as action addorder with the plan's name, scene and product list
/// (paving.xml) and the customer's name, phone, address and note.
/// </summary>
public class OrderController : MonoBehaviour
{
    public static OrderController Init;

    public GameObject OrderWindow;
    public Text PlanNameText;
    public Text SceneNumberText;
    public RawImage PlanImage;
    public Text ProductListText;
    public InputField CustomerName;
    public InputField CustomerPhone;
    public InputField CustomerAddress;
    public InputField OrderNote;

    private string PlanName;
    private string SceneNumber;
    private string Products;

    void Awake()
    {
        Init = this;
    }

    /// <summary>
    /// 打开下单窗口
    /// </summary>
    public void SetOrderInformation(string planName, string sceneNumber, string planDir)
    {
        PlanName = planName;
        SceneNumber = sceneNumber;
        // The product XML from the current plan is both parsed for the list shown below and posted
        // unchanged with the order.
        Products = PlanController.UserPlan.CreatPavingString();
        PlanNameText.text = planName;
        SceneNumberText.text = sceneNumber;
        // The preview is the SceneImage.jpg saved in the plan's folder.
        PlanImage.texture = ImageTool.LoadTexture2DByPath(planDir + "/SceneImage.jpg", false);
        // One line a product entry: 铺贴方式(编号)：产品
        string list = string.Empty;
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(Products);
        foreach (XmlNode node in xml.SelectSingleNode("note").ChildNodes)
        {
            string num = node.Attributes["pavingnum"].Value;
            // For pavingname "A", pavingnum "3" and productnames "X", the line is "A(3)：X". An
            // empty pavingnum gives "A：X".
            list += node.Attributes["pavingname"].Value + (num == string.Empty ? string.Empty : "(" + num + ")") + "：" + node.Attributes["productnames"].Value + "\n";
        }
        ProductListText.text = list;
        OrderWindow.SetActive(true);
    }

    public void Submit_Click()
    {
        if (CustomerName.text == string.Empty)
        {
            UguiMessageBox.Show("提示", "请输入客户姓名", UguiMessageButtonStyle.Ok);
        }
        else if (CustomerPhone.text == string.Empty)
        {
            UguiMessageBox.Show("提示", "请输入客户电话", UguiMessageButtonStyle.Ok);
        }
        else if (CustomerAddress.text == string.Empty)
        {
            UguiMessageBox.Show("提示", "请输入客户地址", UguiMessageButtonStyle.Ok);
        }
        else
        {
            StartCoroutine(SumbitOrder());
        }
    }

    public void Close_Click()
    {
        OrderWindow.SetActive(false);
    }

    IEnumerator SumbitOrder()
    {
        UguiWaitingBox.Show("订单提交中...");
        WWWForm message = new WWWForm();
        message.AddField("a", "addorder");
        message.AddField("name", UserDataHelper.User_Name);
        message.AddField("brandid", UserDataHelper.Brand);
        message.AddField("planname", PlanName);
        message.AddField("scenenumber", SceneNumber);
        message.AddField("products", Products);
        message.AddField("customername", CustomerName.text);
        message.AddField("customerphone", CustomerPhone.text);
        message.AddField("customeraddress", CustomerAddress.text);
        message.AddField("note", OrderNote.text);
        WWW NetWorkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetWorkObject;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(NetWorkObject.error))
        {
            // The reply is code*message: 1 is accepted, -1 carries the reason it was not.
            string[] reply = NetWorkObject.text.Split('*');
            // A code other than 1 or -1 matches no case, so nothing is shown and the window stays
            // open.
            switch (reply[0])
            {
                case "1":
                    // Clearing the four inputs makes the next order start blank.
                    CustomerName.text = CustomerPhone.text = CustomerAddress.text = OrderNote.text = string.Empty;
                    OrderWindow.SetActive(false);
                    UguiNoticeBox.Show("订单提交成功，请前往管理中心查看");
                    break;
                case "-1":
                    UguiMessageBox.Show("提示", reply.Length > 1 ? reply[1] : "订单提交失败，请重试");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "网络连接错误，请重试");
        }
    }
}
