/*
 * Wraps a Java printer object for Bluetooth printing on Android, reached through Unity's
 * AndroidJavaClass and AndroidJavaObject. getInstance keeps one shared instance. The first call
 * builds it, which fetches the Java object for a GameObject name and switches Bluetooth on; later
 * calls only fetch the Java object again for a new name. Search, connect and print calls are
 * forwarded to the Java object, and most of them do nothing off Android.
 */
using UnityEngine;
/**
 *  BlueTooth 管理类
 */
public class BlueToothManage
{
    private static BlueToothManage Init;
    /// <summary>
    /// Set only on Android; both stay null on other platforms.
    /// </summary>
    private AndroidJavaClass jc;
    private AndroidJavaObject jo;

    /// <summary>
    /// Kept by OpenPrint so ReTryConn can reconnect to the same device; null until OpenPrint has
    /// run on Android.
    /// </summary>
    public string LastDeviceName;
    public string LastDeviceAddress;

    public BlueToothManage(string GameObjectName)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jc = new AndroidJavaClass("com.ralbenix.bluetoothprint.BlueToothManage");
            jo = jc.CallStatic<AndroidJavaObject>("getPrinterInstance", GameObjectName);
            // 开蓝牙
            jo.Call("OpenBlue");
        }

    }
    /// <summary>
    /// Reads the Java object's IsConn field rather than calling a method; always false off Android.
    /// </summary>
    public bool IsConn
    {
        get
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return jo.Get<bool>("IsConn");
            }
            else 
            {
                return false;
            }
        }
    }

    // 获取蓝牙对象
    public static BlueToothManage getInstance(string GameObjectName)
    {
        if (Init == null)
        {
            Init = new BlueToothManage(GameObjectName);
        }
        else {
            // Already built: only the Java object is fetched again for the new name, and OpenBlue
            // is not called a second time.
            Init.SetCallBackGOName(GameObjectName);
        }
        
        return Init;
    }

    // 设置回调对象
    public void SetCallBackGOName(string GameObjectName)
    {
        // As in the constructor, only on Android: jc is null on other platforms.
        if (Application.platform == RuntimePlatform.Android)
        {
            jo = jc.CallStatic<AndroidJavaObject>("getPrinterInstance", GameObjectName);
        }
    }

    /// <summary>
    /// Has no platform check, and jo is only set on Android, so call this, CloseConn and
    /// GetPrintState there only. Reconnects with the address saved by the last OpenPrint.
    /// </summary>
    public void ReTryConn()
    {
        jo.Call("openPrint", LastDeviceAddress);
    }

    public void CloseConn()
    {
        jo.Call("CloseConn");
    }

    public int GetPrintState()
    {
        return jo.Call<int>("GetPrintState");
    }

    // 开始搜索蓝牙设备
    public void StartBlueToothSeach()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("startSeachBlue");
        }

    }

    // 取消搜索蓝牙
    public void CancelSeachBlueTooth()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("cancelSeachBlue");
        }

    }

    // 连接打印机
    public void OpenPrint(string deviceName, string deviceAddress)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            LastDeviceName = deviceName;
            LastDeviceAddress = deviceAddress;
            jo.Call("openPrint", deviceAddress);
        }

    }

    /// 打印文本和图文混排
    /// 文本内容，文本大小，文本偏移量(0-居中，1-右，2-左)，
    /// qr图形码文本，文本大小，文本偏移量(0-居中，1-右，2-左)，二维码图形大小(1-16)
    /// 条码文本，文本大小，文本偏移量(0-居中，1-右，2-左)，条码大小(1-16)
    /// 宽度，高度(高度仅支持(24/32/48/72)
    /// 打印张数
    public void PrintTextAndQR(string title, string qrtext, int number)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("PrintTextAndQR", title, qrtext, number);
        }
    }

    public void PrintBitmap(int width, int height, string ByteString, int Number)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("PrintBitmap", width, height, ByteString, Number);
        }
    }

    public void PrintBitmapESC(string ByteString, int Number)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            jo.Call("PrintBitmapESC", ByteString,Number);
        }
    }

    /// <summary>
    /// Builds a quaternion from an axis and an angle in degrees: the axis is scaled by sin(angle/2)
    /// and w is cos(angle/2), so 180 degrees gives (axis, 0). The axis needs unit length. The given
    /// rotation applies first, then the new turn.
    /// </summary>
    private Quaternion RotateAroundAxis(Vector3 axis, Quaternion rotaion, float angle)
    {
        axis *= Mathf.Sin(Mathf.Deg2Rad * (angle / 2));
        Quaternion rotationQuaternion = new Quaternion(axis.x, axis.y, axis.z, Mathf.Cos(Mathf.Deg2Rad * (angle / 2)));
        return rotationQuaternion * rotaion;
    }
}
