/*
 * Opens a chooser of fixed country dialling codes. Picking one writes the whole entry, name and
 * code, into the caller's Text and can close the chooser. OpenCoutryCode must be used to open it,
 * because it sets the label before the list is built.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 国家码选择: a list of countries; the one chosen is written into the label as "<country> <code>".
/// </summary>
public class CoutryCodeController : MonoBehaviour
{
    //国家码列表
    public Transform CoutryList;

    static readonly string[] CoutryCodes = { "中国 +86", "中国香港 +852", "中国澳门 +853", "中国台湾 +886", "新加坡 +65", "马来西亚 +60", "美国 +1", "日本 +81", "韩国 +82" };

    Text Label;
    bool IsAutoClose;

    /// <summary>
    /// 打开国家码选择框
    /// </summary>
    /// <param name="label">选中后写入的文本</param>
    /// <param name="autoClose">选中后是否关闭选择框</param>
    public static void OpenCoutryCode(Text label, bool autoClose)
    {
        GameObject Display = Instantiate(Resources.Load("CoutryCodeCanvas")) as GameObject;
        Display.name = "CoutryCodeCanvas";
        CoutryCodeController Controller = Display.GetComponent<CoutryCodeController>();
        Controller.Label = label;
        Controller.IsAutoClose = autoClose;
        Controller.CreatList();
    }

    void CreatList()
    {
        for (int i = 0; i < CoutryCodes.Length; i++)
        {
            // Declared inside the loop, so each button's listener picks its own entry.
            string Code = CoutryCodes[i];
            // Rows are named by index, with 0 for the first entry.
            GameObject Item = new GameObject(i.ToString());
            Item.transform.SetParent(CoutryList, false);
            Item.transform.Find("Text").GetComponent<Text>().text = Code;
            Item.AddComponent<Button>().onClick.AddListener(() => Select(Code));
        }
    }

    void Select(string code)
    {
        Label.text = code;
        // Without autoClose the chooser stays open, and each later pick overwrites the label.
        if (IsAutoClose)
        {
            Close_Click();
        }
    }

    public void Close_Click()
    {
        Destroy(gameObject);
    }
}
