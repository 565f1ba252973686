using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 启动界面: reads the server's address from the file "Server" in the data folder and goes on to
/// the login scene; without the file it shows its window, where the address is entered.
/// </summary>
public class LoadController : MonoBehaviour
{
    //服务器地址界面
    public GameObject ServerWindows;
    //服务器地址输入框
    public InputField ServerInputField;

    void Start()
    {
        string ServerFile = GlobalClass.persistentDataPath + "/Server";
        if (File.Exists(ServerFile))
        {
            ServerWindows.SetActive(false);
            EnterLogin(File.ReadAllLines(ServerFile)[0].Trim());
        }
        else
        {
            ServerWindows.SetActive(true);
        }
    }

    /// <summary>
    /// 确认服务器地址
    /// </summary>
    public void Confirm_Click()
    {
        string Url = ServerInputField.text.Trim().TrimEnd('/');
        if (Url == string.Empty)
        {
            UguiMessageBox.Show("提示", "请输入服务器地址");
            return;
        }
        File.WriteAllText(GlobalClass.persistentDataPath + "/Server", Url);
        ServerWindows.SetActive(false);
        EnterLogin(Url);
    }

    void EnterLogin(string Url)
    {
        LoginController.NetWorkUrl = Url;
        SceneManager.LoadScene("Login");
    }
}
