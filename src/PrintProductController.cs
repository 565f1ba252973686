/*
 * Opens a label preview for one product and prints it on the shared Bluetooth printer. Show builds
 * the window, keeps the URL and a three-line label text, and renders the URL as a QR code with the
 * standard margin and no mipmaps. If no printer is connected, Print_Click opens the printer list
 * and returns, so the user has to press print again after connecting.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 打印产品标签：预览二维码、型号、品牌和规格，用已连接的蓝牙打印机打印。
/// </summary>
public class PrintProductController : MonoBehaviour
{
    public RawImage QRImage;
    public Text ModelText;
    public Text BrandText;
    public Text SizeText;

    private string Url;
    private string LabelText;

    /// <summary>
    /// 打开打印预览
    /// </summary>
    public static void Show(string url, string model, string brand, string size)
    {
        GameObject Display = Instantiate(Resources.Load("PrintProductCanvas")) as GameObject;
        Display.name = "PrintProductCanvas";
        PrintProductController View = Display.GetComponent<PrintProductController>();
        View.Url = url;
        // For example, brand "B", model "M" and size "S" give "B", "型号：M" and "规格：S" on three
        // lines.
        View.LabelText = brand + "\n型号：" + model + "\n规格：" + size;
        View.QRImage.texture = QRTool.CreatQRTextureForString(url, true, false);
        View.ModelText.text = model;
        View.BrandText.text = brand;
        View.SizeText.text = size;
    }

    /// <summary>
    /// 打印；没有连接打印机时先打开打印机列表
    /// </summary>
    public void Print_Click()
    {
        if (!PrintListController.Printer.IsConn)
        {
            UguiMessageBox.Show("提示", "请先连接打印机");
            PrintListController.Show();
            return;
        }
        // Prints the label text and the QR code of the stored URL.
        PrintListController.Printer.PrintTextAndQR(LabelText, Url, 1);
        UguiNoticeBox.Show("标签已发送到打印机");
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        Destroy(gameObject);
    }
}
