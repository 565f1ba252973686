/*
 * Answers whether a screen point lies over any UI element, through one shared instance created
 * with the class. One overload asks only the given canvas's GraphicRaycaster about any screen
 * position. The other asks every raycaster known to the current EventSystem about the current
 * mouse position.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class IPointerOverUI
{
    private static IPointerOverUI instance = new IPointerOverUI();

    public static IPointerOverUI Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// 射线检测游戏对象是否在UI画布canvas是否重叠
    /// </summary>
    public bool IsPointerOverUIObject(Canvas canvas, Vector2 screenPosition)
    {
        // Both overloads build a temporary pointer event bound to EventSystem.current, so an
        // EventSystem must exist in the scene.
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = screenPosition;

        // The canvas must carry a GraphicRaycaster, and only graphics under that canvas can
        // produce a hit.
        GraphicRaycaster uiRaycaster = canvas.gameObject.GetComponent<GraphicRaycaster>();

        List<RaycastResult> results = new List<RaycastResult>();
        uiRaycaster.Raycast(eventDataCurrentPosition, results);
        // Any hit counts, whatever element it lands on.
        if (results.Count > 0)
            return true;
        return false;
    }

    /// <summary>
    /// 鼠标射线检测是否在UI画布上 ，
    /// </summary>
    public bool IsPointerOverUIObject()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        if (results.Count > 0)
            return true;
        return false;
    }

}
