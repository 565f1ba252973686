/*
 * While IsMove is on, turns the room's camera by mouse drag and zooms it with the scroll wheel,
 * and spins it slowly by itself once SelfRotaWait seconds pass without input. Yaw and Pitch hold
 * the view between frames, and the rotation is rebuilt from them rather than read back from the
 * transform. Zoom changes go out through ChangeFov.
 */
using System;
using UnityEngine;

/// <summary>
/// 房间的主摄像机：全景时拖动转动视角，滚轮缩放视野（在 MinFieldofview 和 MaxFieldofview 之间），
/// 一段时间不操作后自己慢慢转。
/// SelfRotaTime counts the seconds without input; the camera turns by itself once it passes
/// SelfRotaWait.
/// </summary>
public class CameraOrbit : MonoBehaviour
{
    /// <summary>
    /// 是否可以转动视角
    /// </summary>
    [NonSerialized]
    public bool IsMove = false;
    public float MinFieldofview = 50;
    public float MaxFieldofview = 90;
    /// <summary>
    /// 视野被缩放后通知（如缩放滑条）
    /// </summary>
    public Action<float> ChangeFov;
    /// <summary>
    /// 没有操作的时间（秒）
    /// </summary>
    [NonSerialized]
    public float SelfRotaTime = 0;
    //多久不操作开始自转（秒）
    public float SelfRotaWait = 10;
    //自转速度（度/秒）
    public float SelfRotaSpeed = 5;
    //拖动一个像素转的角度
    public float RotateSpeed = 0.2f;
    //滚轮缩放速度
    public float ZoomSpeed = 20;

    private Vector3 OldMousePosition;
    private float Yaw, Pitch;

    void Start()
    {
        Yaw = transform.eulerAngles.y;
        // eulerAngles gives x in 0..360, so a camera tilted up 10° reads 350; mapping it to -10
        // keeps the ±80 clamp working.
        Pitch = transform.eulerAngles.x > 180 ? transform.eulerAngles.x - 360 : transform.eulerAngles.x;
    }

    void Update()
    {
        if (!IsMove)
            return;
        // The press frame only records the start position, so the first delta is not measured from
        // an old position.
        if (Input.GetMouseButtonDown(0))
        {
            OldMousePosition = Input.mousePosition;
            SelfRotaTime = 0;
        }
        else if (Input.GetMouseButton(0) && !IPointerOverUI.Instance.IsPointerOverUIObject())
        {
            Vector3 delta = Input.mousePosition - OldMousePosition;
            OldMousePosition = Input.mousePosition;
            Yaw -= delta.x * RotateSpeed;
            // Pitch is clamped to ±80 so the view cannot flip over the poles; yaw is left
            // unbounded.
            Pitch = Mathf.Clamp(Pitch + delta.y * RotateSpeed, -80, 80);
            transform.rotation = Quaternion.Euler(Pitch, Yaw, 0);
            SelfRotaTime = 0;
        }
        else
        {
            SelfRotaTime += Time.deltaTime;
            if (SelfRotaTime > SelfRotaWait)
            {
                Yaw += SelfRotaSpeed * Time.deltaTime;
                transform.rotation = Quaternion.Euler(Pitch, Yaw, 0);
            }
        }
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        if (scroll != 0)
        {
            // A positive scroll value narrows the view: with ZoomSpeed 20, a scroll of 0.1 takes
            // 60 to 58, which is then clamped to 50..90.
            SetFov(GetComponent<Camera>().fieldOfView - scroll * ZoomSpeed);
            SelfRotaTime = 0;
            if (ChangeFov != null)
            {
                ChangeFov(GetComponent<Camera>().fieldOfView);
            }
        }
    }

    /// <summary>
    /// 设置视野，限制在 MinFieldofview 和 MaxFieldofview 之间
    /// </summary>
    public void SetFov(float fov)
    {
        GetComponent<Camera>().fieldOfView = Mathf.Clamp(fov, MinFieldofview, MaxFieldofview);
    }
}
