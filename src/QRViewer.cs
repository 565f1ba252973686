/*
 * A camera QR scanner panel. After the window slides in, `Launch` starts the webcam and waits for
 * its first updated frame. It then records the frame size and starts a background thread running
 * `DecodeQR`. Each frame, `Update` copies the camera pixels into `Picturecolor` on the main
 * thread, and the thread decodes whatever copy is current. When the thread writes
 * `CameraResultText`, `Update` passes it to the callback and calls `Close`. `StopScanQR` clears
 * `ScanQRState`, which ends the thread's loop, and stops the camera before the window slides out
 * and is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using ZXing;
using System.Threading;
using UnityEngine.Events;

public class QRViewer : MonoBehaviour
{
    public RectTransform Windows;
    UnityAction<string> CallBack;
    WebCamTexture CameraTexture;
    Thread qrThread;

    public RawImage DisplayPicture;
    /// <summary>
    /// Latest frame pixels, written by `Update` and read by the decoding thread; null until
    /// scanning starts and after it stops.
    /// </summary>
    Color32[] Picturecolor;
    sbyte[] picData;
    int W;
    int H;
    /// <summary>
    /// Units per second the scan line moves down. At 150 it passes `LineMoveHeight` (-304) after
    /// about 2 seconds, then jumps back to 0.
    /// </summary>
    public float LineSpeed = 150;
    int x, y, z;
    [System.NonSerialized]
    public Quaternion baseRotation;//webcam初始角度存取

    BarcodeReader QR;
    [System.NonSerialized]
    public string CameraResultText = string.Empty;
    [System.NonSerialized]
    public string InputResultText = string.Empty;
    [System.NonSerialized]
    public bool ScanQRState = false;
    public RectTransform Line;
    [System.NonSerialized]
    public bool StartInput = false;
    public float LineMoveHeight = -304;
    string inputTemp = string.Empty;
    /// <summary>
    /// 显示扫描二维码视频框
    /// </summary>    
    public static void Show(UnityAction<string> _callback)
    {
        GameObject Viewer = Instantiate(Resources.Load("QRViewerCanvas")) as GameObject;
        Viewer.name = "QRViewerCanvas";
        Viewer.GetComponent<QRViewer>().CallBack = _callback;
    }

    /// <summary>
    /// 开始扫描
    /// </summary>
    void Start()
    {
        baseRotation = DisplayPicture.GetComponent<RectTransform>().rotation;
        Line.gameObject.SetActive(false);
        StartCoroutine(IStart());
    }

    IEnumerator IStart()
    {
        // Scanning starts only after the slide-in tween completes.
        yield return null;
        Windows.DOAnchorPosY(0, 0.3f).OnComplete(() =>
        {
            StartScanQR();
        });
    }

    void OnDestroy()
    {
        DisplayPicture.texture = null;
    }

    /// <summary>
    /// 开始扫描二维码
    /// </summary>
    public void StartScanQR()
    {
        if (DisplayPicture != null)
        {
            StartCoroutine(Launch());
        }
    }

    IEnumerator Launch()
    {
        // Reset so the wait loop runs; `StopScanQR` sets it to end that loop if no frame has
        // arrived yet.
        Stop = false;
        WebCamDevice[] devices = WebCamTexture.devices;
        if (devices.Length > 0)
        {
            if (CameraTexture == null)
            {
                // 600x600 at 30 fps is only requested; the real size is read from the texture
                // after the first frame.
                CameraTexture = new WebCamTexture(600, 600);
                CameraTexture.requestedFPS = 30;
            }
            CameraTexture.Play();
            // A vertically mirrored feed is flipped back by a y scale of -1.
            float y = CameraTexture.videoVerticallyMirrored ? -1.0f : 1.0f;
            DisplayPicture.GetComponent<RectTransform>().localScale = new Vector3(1, y, 1);

            while (!Stop)
            {
                if (CameraTexture.didUpdateThisFrame)
                {
                    if (!ScanQRState)
                    {
                        W = CameraTexture.width;
                        H = CameraTexture.height;
                        ScanQRState = true;
                        Line.gameObject.SetActive(true);
                        qrThread = new Thread(DecodeQR);
                        qrThread.Start();
                        // One decoding thread per launch; the coroutine ends once it is started.
                        break;
                    }
                }
                yield return null;
            }
        }
    }


    private void DecodeQR()//读码   
    {
        // Spins until a result is found or `ScanQRState` is cleared from the main thread.
        while (ScanQRState)
        {
            if (Picturecolor != null)
            {
                try
                {
                    // decode the current frame
                    if (QR == null)
                    {
                        QR = new BarcodeReader();
                        QR.AutoRotate = false;
                        // The reader is created on the decoding thread, with auto-rotate and
                        // try-harder turned off.
                        QR.Options.TryHarder = false;
                    }
                    // `Decode` returns null when no code is found, so `.Text` throws; the empty
                    // catch keeps the loop polling.
                    CameraResultText = QR.Decode(Picturecolor, W, H).Text;
                    if (!string.IsNullOrEmpty(CameraResultText))
                    {
                        break;
                    }

                }
                catch
                {
                }
            }
        }
    }


    /// <summary>
    /// 刷新显示
    /// </summary>
    void Update()
    {
        // The line animates while scanning or `StartInput` is set; otherwise it is held at the
        // top.
        if (ScanQRState|| StartInput)
        {
            Line.anchoredPosition = new Vector2(0,Line.anchoredPosition.y - (Time.deltaTime * LineSpeed));
            if (Line.anchoredPosition.y < LineMoveHeight)
            {
                Line.anchoredPosition = new Vector2(0, 0);
            }
        }
        else
        {
            Line.anchoredPosition = new Vector2(0, 0);
        }

        if (ScanQRState)
        {
            // `GetPixels32` is a Unity call that has to run on the main thread, so the frame is
            // copied here for the decoding thread.
            Picturecolor = CameraTexture.GetPixels32();
            DisplayPicture.texture = CameraTexture;
            DisplayPicture.GetComponent<RectTransform>().rotation =
                baseRotation * Quaternion.AngleAxis(CameraTexture.videoRotationAngle, Vector3.forward);
            // The result is handled here rather than on the thread because the callback and
            // `Close` touch Unity objects.
            if (!string.IsNullOrEmpty(CameraResultText))
            {
                if (CallBack != null)
                {
                    CallBack(CameraResultText);
                }
                Close();
            }
        }
    }
    bool Stop = false;
    void StopScanQR()
    {
        Stop = true;
        // Cleanup runs only while scanning or input is active. It clears the result texts and
        // pixels so a later scan starts fresh.
        if (ScanQRState || StartInput)
        {
            StartInput = false;
            ScanQRState = false;
            CameraResultText = string.Empty;
            InputResultText = string.Empty;

            if (CameraTexture != null)
            {
                CameraTexture.Stop();
            }
            CameraTexture = null;
            DisplayPicture.texture = null;
            Line.gameObject.SetActive(false);
            Picturecolor = null;
            Resources.UnloadUnusedAssets();
        }
    }
    float FrameTime;


    /// <summary>
    /// 关闭
    /// </summary>    
    public void Close()
    {
        StopScanQR();
        StartCoroutine(IClose());
    }

    IEnumerator IClose()
    {
        yield return null;
        // Slides the window down to 700 before destroying it; `OnDestroy` then drops the texture
        // reference.
        Windows.DOAnchorPosY(700, 0.3f).OnComplete(()=>
        { 
        Destroy(gameObject);
    });
    }

    bool IsWrite;
}
