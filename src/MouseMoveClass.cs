/*
 * Static helpers that turn mouse movement since the previous call into a scaled offset per axis.
 * Each call stores the current position for the next call, so calling once per frame gives a
 * per-frame delta. On the frame the left button goes down, the stored position is reset and 0 is
 * returned.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// 鼠标移动 
/// </summary>
public class MouseMoveClass : MonoBehaviour
{

    public static float OldmouseX = 0, NewmouseX;


    public static float OldmouseY = 0, NewmouseY;
    /// <summary>
    /// 鼠标X轴方向移动位置/10
    /// </summary>
    public static float MoveX()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OldmouseX = Input.mousePosition.x;
            return 0;
        }

        NewmouseX = UnityEngine.Input.mousePosition.x;
        float delta = NewmouseX - OldmouseX;
        OldmouseX = NewmouseX;
        // For example, moving from x=300 to x=340 gives 40 * 0.1 = 4.
        return delta * 0.1f;
    }
    /// <summary>
    /// Resets both stored positions to the current mouse position, so the next MoveX and MoveY
    /// return 0 if the mouse has not moved.
    /// </summary>
    public static void Initialize()
    {
        OldmouseX = Input.mousePosition.x;
        OldmouseY = Input.mousePosition.y;
    }
    /// <summary>
    /// 鼠标Y轴方向移动位置/10
    /// </summary>
    public static float MoveY()
    {
        if (Input.GetMouseButtonDown(0))
        {
            OldmouseY = Input.mousePosition.y;
            return 0;
        }


        NewmouseY = UnityEngine.Input.mousePosition.y;
        float delta = NewmouseY - OldmouseY;
        OldmouseY = NewmouseY;
        return delta * 0.1f;
    }

}
