/*
 * Turns the VR panorama camera by dragging and keeps its field of view within limits, reporting
 * each value it sets through ChangeFov so the viewer's slider follows.
 */
using System;
using UnityEngine;

/// <summary>
/// VR全景相机：按住拖动环视（左右不限，上下在 ±MaxPitch 之间）；视角（fov）限定在 MinFieldofview 与
/// MaxFieldofview 之间，改变后通过 ChangeFov 通知（VR界面的滑动条随之更新）。
/// </summary>
public class CameraRotation : MonoBehaviour
{
    //最小视角
    public float MinFieldofview = 30f;
    //最大视角
    public float MaxFieldofview = 90f;
    //每拖动一个像素转过的角度
    public float RotateSpeed = 0.2f;
    //最大俯仰角
    public float MaxPitch = 85f;
    //视角改变通知
    public Action<float> ChangeFov;

    /// <summary>
    /// The angles start at zero, not at the transform's rotation, and each drag writes them whole
    /// into localEulerAngles.
    /// </summary>
    private float yaw;
    private float pitch;
    private Vector3 lastMousePosition;

    /// <summary>
    /// 设置视角
    /// </summary>
    public void SetFov(float fov)
    {
        Camera cam = GetComponent<Camera>();
        cam.fieldOfView = Mathf.Clamp(fov, MinFieldofview, MaxFieldofview);
        // ChangeFov receives the clamped value, not the requested one: asking for 120 with the
        // defaults reports 90.
        if (ChangeFov != null)
        {
            ChangeFov(cam.fieldOfView);
        }
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            lastMousePosition = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0))
        {
            Vector3 delta = Input.mousePosition - lastMousePosition;
            lastMousePosition = Input.mousePosition;
            // 画面跟着手指走：向左拖，视线转向右边
            yaw -= delta.x * RotateSpeed;
            pitch = Mathf.Clamp(pitch + delta.y * RotateSpeed, -MaxPitch, MaxPitch);
            transform.localEulerAngles = new Vector3(pitch, yaw, 0);
        }
    }
}
