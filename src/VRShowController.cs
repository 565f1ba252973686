/*
 * Swaps the main camera and UI for VR camera and canvas prefabs loaded from Resources, placing the
 * VR camera at the main camera's position. It swaps back by destroying them when the canvas's
 * close button fires. While the VR canvas exists, a mouse press shows the close button, which
 * hides again after more than 2 seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class VRShowController : MonoBehaviour {

    public GameObject MainCamera;
    GameObject VRCamera;

    public GameObject UI;
    GameObject VRUI;
    GameObject CloseVRBtn;
    float UIShowTime;


    public void ShowVR(Button Btn)
    {
        VRUI = Instantiate(Resources.Load("VRCanvas")) as GameObject;
        VRUI.transform.localScale = new Vector3(1, 1, 1);
        CloseVRBtn = VRUI.transform.Find("UIWindow/CloseVRBtn").gameObject;
        // The handler is attached to the new canvas's button, which is destroyed along with VRUI.
        CloseVRBtn.GetComponent<ButtonClick>().ButtonOnClick += CloseVR;

        VRCamera = Instantiate(Resources.Load("VRCamera")) as GameObject;
        VRCamera.transform.localScale = new Vector3(1, 1, 1);
        VRCamera.transform.position = MainCamera.transform.position;   
        MainCamera.SetActive(false);
        UI.SetActive(false);
        VRCamera.SetActive(true);
        VRUI.SetActive(true);
        
    }

    public void CloseVR(Button Btn)
    {
        MainCamera.SetActive(true);
        UI.SetActive(true);
        Destroy(VRCamera);
        Destroy(VRUI);
    }

    private void Update()
    {
        // After CloseVR destroys VRUI it compares equal to null, so Update stops doing anything.
        if (VRUI == null) return;
        if (VRUI.activeSelf && Input.GetMouseButtonDown(0))
        {
            CloseVRBtn.SetActive(true);
            // Resetting the timer on each press counts the 2 seconds from the last press.
            UIShowTime = 0;
        }
        if(CloseVRBtn.activeSelf)
        {
            UIShowTime += Time.deltaTime;
            if(UIShowTime>2)
            {
                CloseVRBtn.SetActive(false);
            }
        }
    }

}
