/*
 * Works out how many floor or wall tiles a room needs, and what they cost, from text typed into
 * two panels. A toggle handler shows one panel, hides the other, and clears the hidden panel's
 * inputs and results. Each submit method checks the active panel's fields in a fixed order, shows
 * a message box and stops at the first problem. Otherwise it writes a rounded-up tile count and,
 * when a unit price is given, a total. The size pickers fill the tile height and width fields from
 * a "height*width" string, so a later submit uses the picked values.
 */
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Public fields are the panels' input boxes and result labels: the floor ones describe a
/// rectangle's sides, and the wall ones describe a room plus its doors and windows.
/// </summary>
public class JSQController : MonoBehaviour {
    //墙砖地砖面板
    public GameObject WallPanel, FloorPanel;
    //地砖设置参数
    public InputField floorHeight, floorWidth, floorzhuanHeight, floorzhuanWidth, floorzhuanPrice;
    public Text floorComboxText, floorSumText, floorTotal;
    //墙砖设置参数
    public InputField houseLong, houseWidth, houseHeight, doorWidth, doorHeight, doorSum, windowWidth, windowHeight, windowSum, wallzhuanHeight, wallzhuanWidth, wallzhuanPrice;
    public Text wallComboxText, wallSumText, wallTotal;
    /// <summary>
    /// Records which panel the toggle last showed: 0 for the wall panel, 1 for the floor panel.
    /// </summary>
    public int type;
    public static JSQController UserJSQ;
    private void Awake()
    {
        // Set in Awake, so each new instance replaces the reference and the last one to wake wins.
        UserJSQ = this;
    }
    /// <summary>
    /// Handles the Toggle events of the two panel buttons, chosen by the toggle's object name. Any
    /// name other than WallBtn and FloorBtn only changes the toggle's interactability.
    /// </summary>
    public void Type_ValueChange(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // A selected toggle is made non-clickable so clicking it again can't switch it off. It
            // becomes clickable once another toggle turns it off.
            Tog.interactable = false;
            switch (Tog.name)
            {
                case "WallBtn":
                    // The floor inputs are cleared before the floor panel is hidden, so returning
                    // to it starts from empty fields.
                    FloorRigest();
                    WallPanel.SetActive(true);
                    FloorPanel.SetActive(false);
                    type = 0;
                    break;
                case "FloorBtn":
                    // The wall inputs are cleared the same way before the wall panel is hidden.
                    WallRigest();
                    WallPanel.SetActive(false);
                    FloorPanel.SetActive(true);
                    type = 1;
                    break;
                default:
                    break;
            }
        }
        else
        {
            Tog.interactable = true;
        }
    }
    /// <summary>
    /// 地砖计算
    /// </summary>
    public void FloorSumbit()
    {
        // Checks run from room length to tile width, and only the first empty field is reported.
        // The price field is optional and is not checked here.
        if (floorHeight.text != string.Empty)
        {
            if (floorWidth.text != string.Empty)
            {
                if (floorzhuanHeight.text != string.Empty)
                {
                    if (floorzhuanWidth.text != string.Empty)
                    {
                        // Text that is not a number reads as 0, which the range checks below refuse.
                        float.TryParse(floorHeight.text, out float fH);
                        float.TryParse(floorWidth.text, out float fW);
                        float.TryParse(floorzhuanHeight.text, out float fzH);
                        float.TryParse(floorzhuanWidth.text, out float fzW);
                        // Room sides must be in (0, 100] and tile sides in (0, 1500]. The tile
                        // sides are divided by 1000 below to bring them into the room's units.
                        if (fH>0&&fH<=100&& fW>0 && fW<=100)
                        {
                            if (fzH>0&&fzH<=1500&&fzW>0&&fzW<=1500)
                            {
                                // Tile count is floor area over tile area, worked in decimal
                                // before converting back to float. For example, a 4 by 3 room with
                                // 600*600 tiles gives 12 / (0.6 * 0.6) = 33.33.
                                float Sum = (float)(((decimal)fH * (decimal)fW) / (((decimal)fzH / 1000) * ((decimal)fzW / 1000)));
                                // Any fractional tile rounds the count up, so 33.33 becomes 34,
                                // while an exact 50 stays 50.
                                if ((Sum % 1)>0)
                                {
                                    Sum = (float)System.Math.Floor(Sum) + 1;
                                }
                                floorSumText.text = Sum.ToString("0");
                                if (floorzhuanPrice.text!=string.Empty)
                                {
                                    float fzP = float.Parse(floorzhuanPrice.text);
                                    // The total multiplies the count as shown in the text, so it
                                    // always uses the whole rounded number. For example, 34 tiles
                                    // at 25 each gives 850.0.
                                    float Total = long.Parse(floorSumText.text) * fzP;
                                    floorTotal.text = Total.ToString("0.0");
                                }
                                else
                                {
                                    // Without a price only the count is shown, and any earlier
                                    // total is cleared.
                                    floorTotal.text = string.Empty;
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "砖的长和宽范围在0-1500之间", UguiMessageButtonStyle.Ok, null);
                                return;
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "房间的长和宽范围在0-100之间", UguiMessageButtonStyle.Ok,null);
                            return;
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请输入地砖宽度", UguiMessageButtonStyle.Ok, null);
                        return;
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入地砖长度", UguiMessageButtonStyle.Ok, null);
                    return;
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入房间宽度", UguiMessageButtonStyle.Ok, null);
                return;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入房间长度", UguiMessageButtonStyle.Ok, null);
            return;
        }
    }
    /// <summary>
    /// 地砖规格选择
    /// </summary>
    /// <param name="size"></param>
    public void FloorCombox_Click(string size)
    {
        // The size arrives as height*width, so "600*600" puts 600 in both tile fields. An empty
        // string leaves the fields untouched.
        if (size!=string.Empty)
        {
            string[] zhuanSize = size.Split('*');
            floorzhuanHeight.text = zhuanSize[0];
            floorzhuanWidth.text = zhuanSize[1];
        }
    }
    /// <summary>
    /// Clears every floor input and result, including the picker's label text.
    /// </summary>
    public void FloorRigest()
    {
        floorWidth.text = string.Empty;
        floorHeight.text = string.Empty;
        floorzhuanHeight.text = string.Empty;
        floorzhuanWidth.text = string.Empty;
        floorzhuanPrice.text = string.Empty;
        floorComboxText.text = string.Empty;
        floorSumText.text = string.Empty;
        floorTotal.text = string.Empty;
    }
    /// <summary>
    /// 墙砖计算
    /// </summary>
    public void WallSumbit()
    {
        // Room length, width and height and both tile sides are required. The door and window
        // fields are optional.
        if (houseLong.text != string.Empty)
        {
            if (houseWidth.text != string.Empty)
            {
                if (houseHeight.text != string.Empty)
                {
                    if (wallzhuanHeight.text != string.Empty)
                    {
                        if (wallzhuanWidth.text != string.Empty)
                        {
                            float.TryParse(houseLong.text, out float houLong);
                            float.TryParse(houseWidth.text, out float houWidth);
                            float.TryParse(houseHeight.text, out float houHeight);
                            float.TryParse(wallzhuanHeight.text, out float wallH);
                            float.TryParse(wallzhuanWidth.text, out float wallW);
                            // Starts at zero so that a room with no doors or windows keeps its
                            // full wall area.
                            float dwSum = 0;
                            if (houLong>0&&houLong<=100&&houWidth>0&&houWidth<=100&&houHeight>0&&houHeight<=100)
                            {
                                if (wallH>0&&wallH<=1500&&wallW>0&&wallW<=1500)
                                {
                                    #region 判断是否有门窗
                                    // Door area counts only when height, width and count are all
                                    // filled. This assignment must come before the window block,
                                    // which adds to it.
                                    if (doorHeight.text!=string.Empty&&doorWidth.text!=string.Empty&&doorSum.text!=string.Empty)
                                    {
                                        float dH = float.Parse(doorHeight.text);
                                        float dW= float.Parse(doorWidth.text);
                                        float dS = float.Parse(doorSum.text);
                                        dwSum = dH * dW * dS;
                                    }
                                    // Windows follow the same all-three-fields rule, and their
                                    // area is added to the door area.
                                    if (windowHeight.text != string.Empty && windowWidth.text != string.Empty && windowSum.text != string.Empty)
                                    {
                                        float wH = float.Parse(windowHeight.text);
                                        float wW = float.Parse(windowWidth.text);
                                        float wS = float.Parse(windowSum.text);
                                        dwSum += wH * wW * wS;
                                    }
                                    #endregion
                                    // Wall area is the perimeter times the height. For example, a
                                    // 4 by 3 room 2.8 high gives 2 * 7 * 2.8 = 39.2.
                                    float Area = 2 * (houLong + houWidth) * houHeight;
                                    // Openings equal to or larger than the wall area are refused,
                                    // which keeps the tile count above zero.
                                    if (dwSum<Area)
                                    {
                                        // Openings are subtracted before dividing by the tile
                                        // area. For example, one 2 by 0.9 door and two 1.5 by 1.2
                                        // windows take 1.8 + 3.6 = 5.4 off 39.2, and 33.8 / (0.3 *
                                        // 0.6) = 187.78, which rounds up to 188.
                                        float Sum = (float)(((decimal)Area - (decimal)dwSum) / (((decimal)wallH / 1000) * ((decimal)wallW / 1000)));
                                        if (((Sum % 1)) > 0)
                                        {
                                            Sum = (float)System.Math.Floor(Sum) + 1;
                                        }
                                        wallSumText.text = Sum.ToString("0");
                                        if (wallzhuanPrice.text!=string.Empty)
                                        {
                                            float wPrice = float.Parse(wallzhuanPrice.text);
                                            // As on the floor side, the price multiplies the whole
                                            // count read back from the text.
                                            float Total = wPrice * long.Parse(wallSumText.text);
                                            wallTotal.text = Total.ToString("0.0");
                                        }
                                        else
                                        {
                                            wallTotal.text = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        UguiMessageBox.Show("提示", "门窗的总面积大于墙砖总面积", UguiMessageButtonStyle.Ok, null);
                                        return;
                                    }
                                }
                                else
                                {
                                    UguiMessageBox.Show("提示", "砖的长和宽范围在0-1500之间", UguiMessageButtonStyle.Ok, null);
                                    return;
                                }
                            }
                            else
                            {
                                UguiMessageBox.Show("提示", "房间的长,宽,高,范围在0-100之间", UguiMessageButtonStyle.Ok, null);
                                return;
                            }
                        }
                        else
                        {
                            UguiMessageBox.Show("提示", "请输入墙砖宽度", UguiMessageButtonStyle.Ok, null);
                            return;
                        }
                    }
                    else
                    {
                        UguiMessageBox.Show("提示", "请输入墙砖长度", UguiMessageButtonStyle.Ok, null);
                        return;
                    }
                }
                else
                {
                    UguiMessageBox.Show("提示", "请输入墙面高度", UguiMessageButtonStyle.Ok, null);
                    return;
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "请输入房间宽度", UguiMessageButtonStyle.Ok, null);
                return;
            }
        }
        else
        {
            UguiMessageBox.Show("提示", "请输入房间长度", UguiMessageButtonStyle.Ok, null);
            return;
        }
    }
    /// <summary>
    /// Uses the same height*width split as the floor picker, but fills the wall tile fields.
    /// </summary>
    public void WallCombox_Click(string size)
    {
        if (size != string.Empty)
        {
            string[] zhuanSize = size.Split('*');
            wallzhuanHeight.text = zhuanSize[0];
            wallzhuanWidth.text = zhuanSize[1];
        }
    }
    /// <summary>
    /// Clears every wall input and result, doors and windows included, when the floor panel is
    /// chosen.
    /// </summary>
    public void WallRigest()
    {
        houseLong.text = string.Empty;
        houseWidth.text = string.Empty;
        houseHeight.text = string.Empty;
        doorWidth.text = string.Empty;
        doorHeight.text = string.Empty;
        doorSum.text = string.Empty;
        windowWidth.text = string.Empty;
        windowHeight.text = string.Empty;
        windowSum.text = string.Empty;
        wallzhuanHeight.text = string.Empty;
        wallzhuanWidth.text = string.Empty;
        wallzhuanPrice.text = string.Empty;
        wallComboxText.text = string.Empty;
        wallSumText.text = string.Empty;
        wallTotal.text = string.Empty;
    }
}
