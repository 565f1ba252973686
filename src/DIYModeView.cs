using System;
using System.Data;
using UnityEngine;

/// <summary>
/// 房间里选择自己的铺贴模版（和管理中的 DIY 模版同一个选择，ModeManagement）。
/// Closing calls back only when the user's chosen set has changed, so the room rebuilds its lists.
/// The chooser needs the same permission as the Manage page.
/// </summary>
public class DIYModeView : MonoBehaviour
{
    private static DIYModeView View;
    private Action OnChanged;
    //打开时的选择
    private string OldModes;

    public static void Show(Action Changed)
    {
        if (UserDataHelper.Permissions.Substring(2, 1) == "0")
        {
            UguiMessageBox.Show("提示", "您的账号没有该功能权限，是否获取权限？", UguiMessageButtonStyle.OkAndCanel, (Ubtn) =>
            {
                if (Ubtn == UguiMessageButton.Ok)
                {
                    Application.OpenURL(GlobalClass.UpdateUrl);
                }
            });
            return;
        }
        if (View != null)
            return;
        GameObject Display = Instantiate(Resources.Load("DIYModeCanvas")) as GameObject;
        Display.name = "DIYModeCanvas";
        View = Display.GetComponent<DIYModeView>();
        View.OnChanged = Changed;
        View.OldModes = ModeList();
    }

    public void Close_Click()
    {
        Destroy(gameObject);
        View = null;
        if (ModeList() != OldModes && OnChanged != null)
        {
            OnChanged();
        }
    }

    /// <summary>
    /// 用户选择的所有模版
    /// </summary>
    static string ModeList()
    {
        string[] types = { "Convention", "Irregular", "Combination-huapian", "Combination-zjbdx", "Pinhua" };
        string list = string.Empty;
        for (int i = 0; i < types.Length; i++)
        {
            DataTable table = UserDataHelper.SelectModeByType(types[i]);
            for (int j = 0; j < table.Rows.Count; j++)
            {
                list += types[i] + ":" + table.Rows[j]["mode_name"].ToString() + "\n";
            }
        }
        return list;
    }
}
