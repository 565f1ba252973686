/*
 * Finds Bluetooth printers and connects to one. The shared printer object is created on first use
 * with the callback name, so the plugin's messages reach the window object with that same name.
 * Show creates the window once, clears its list and starts a search. Each AddDevice callback adds
 * a button, and clicking that button stops the search and opens the printer. Close stops the
 * search and clears Init, so the next Show builds a new window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 打印机列表：搜索蓝牙打印机并连接。The Bluetooth plugin reports each printer it finds to this
/// window (it is always named "PrintListCanvas") through AddDevice("名称|地址").
/// </summary>
public class PrintListController : MonoBehaviour
{
    //蓝牙回调对象名称
    const string CallBackName = "PrintListCanvas";
    private static BlueToothManage printer;
    private static PrintListController Init;

    //打印机列表
    public RectTransform DeviceList;
    //打印机按钮基物体
    public Object DeviceBase;

    /// <summary>
    /// 蓝牙打印机
    /// </summary>
    public static BlueToothManage Printer
    {
        get
        {
            if (printer == null)
            {
                printer = BlueToothManage.getInstance(CallBackName);
            }
            return printer;
        }
    }

    /// <summary>
    /// 打开打印机列表并开始搜索
    /// </summary>
    public static void Show()
    {
        if (Init == null)
        {
            // The instance is renamed to the callback name because the plugin reaches it by object
            // name. Without this, the "(Clone)" suffix would break that link.
            GameObject Display = Instantiate(Resources.Load("PrintListCanvas")) as GameObject;
            Display.name = CallBackName;
            Init = Display.GetComponent<PrintListController>();
        }
        GlobalClass.ClearList(Init.DeviceList);
        Printer.StartBlueToothSeach();
    }

    /// <summary>
    /// 搜索到打印机（蓝牙插件回调）
    /// </summary>
    public void AddDevice(string message)
    {
        // Expects exactly the "name|address" form. The address becomes the object name and the
        // name becomes the label.
        string[] device = message.Split('|');
        GameObject item = Instantiate(DeviceBase) as GameObject;
        item.name = device[1];
        item.transform.Find("Text").GetComponent<Text>().text = device[0];
        // The lambda captures this device's array, so each button connects to its own printer.
        item.GetComponent<Button>().onClick.AddListener(() => { Connect(device[0], device[1]); });
        item.SetActive(true);
        // With worldPositionStays false, the prefab's layout values are kept relative to the list.
        item.transform.SetParent(DeviceList, false);
    }

    void Connect(string deviceName, string deviceAddress)
    {
        Printer.CancelSeachBlueTooth();
        Printer.OpenPrint(deviceName, deviceAddress);
        UguiNoticeBox.Show("正在连接打印机：" + deviceName);
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        Printer.CancelSeachBlueTooth();
        // Clearing Init makes the next Show create the window again rather than using a destroyed
        // one.
        Init = null;
        Destroy(gameObject);
    }
}
