/*
 * Makes this camera follow the main camera's field of view, position and rotation every frame,
 * only in panoramic mode (read once at Start), and keeps the orbit's SelfRotaTime at zero.
 */
using UnityEngine;
using ModeStaticClass;
using DG.Tweening;

public class CameraController : MonoBehaviour {

    public Camera MainCamera;
    private Camera SelfCamera;
    private bool IsUpdate = true;

    // Use this for initialization
    void Start ()
    {
        SelfCamera = GetComponent<Camera>();
        IsUpdate = ModeClass.IsPanoramic;
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(IsUpdate)
        {
            SelfCamera.fieldOfView = MainCamera.fieldOfView;
            transform.position = MainCamera.transform.position;
            transform.rotation = MainCamera.transform.rotation;
            MainCamera.GetComponent<CameraOrbit>().SelfRotaTime = 0;
        }
	}
}
