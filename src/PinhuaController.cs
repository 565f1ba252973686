/*
 * Moves medallions between the editor camera and the room. CreatPinHua loads a bundle asset, and
 * ShowInEditor puts it in front of the medallion camera, which renders into a 256x256 texture.
 * ManagePinhuaUI instead copies a medallion already placed and remembers the original in
 * EditObject. ChangePart and ChangeTexture put the selected texture on one part of UIPinhua.
 * SavePinhua captures the camera's picture, then either replaces EditObject where it stands or
 * starts placing a new copy. Update then moves that copy along the House layer under the pointer
 * until a click outside the UI ends placement one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 拼花编辑：拼花在拼花摄像机下编辑（UIPinhua），保存后放到房间里。
/// A new medallion comes from its bundle (ph01, ph02 or a single piece); a placed one is copied
/// into the editor, so cancelling leaves the room unchanged. PinhuaList holds every placed
/// medallion, named kind*id, with its preview image, in the order they were placed.
/// </summary>
public class PinhuaController : MonoBehaviour
{
    public static PinhuaController UserController;

    [System.NonSerialized]
    public List<PinhuaData> PinhuaList = new List<PinhuaData>();
    /// <summary>
    /// 拼花编辑打开时，选中的产品放到拼花上
    /// </summary>
    [System.NonSerialized]
    public bool IsChangeTexture = false;
    /// <summary>
    /// 正在房间里摆放新拼花（这时不响应对房间的其它操作）
    /// </summary>
    [System.NonSerialized]
    public bool CreatPinhua = false;
    /// <summary>
    /// 编辑中的拼花
    /// </summary>
    [System.NonSerialized]
    public GameObject UIPinhua;

    //正在编辑的房间里的拼花，新建时为空
    private GameObject EditObject;
    //正在摆放的新拼花
    private GameObject PlaceObject;
    //模版自己的旋转（新拼花按它摆放）
    private Quaternion ModeRotation = Quaternion.identity;
    //正在编辑的部分：Zhuanjiao、Bodaxian、Bodaxian2、Huapian，单体拼花为贴图材质的序号
    private string EditPart = "Huapian";

    void Awake()
    {
        UserController = this;
    }

    /// <summary>
    /// 新建拼花
    /// </summary>
    public void CreatPinHua(string name)
    {
        StartCoroutine(LoadPinhua(name));
    }

    IEnumerator LoadPinhua(string name)
    {
        // The asset name is also the bundle's file name in the asset bundle folder; using disposes
        // the WWW afterwards.
        using (WWW LoadAsset = new WWW("file://" + GlobalClass.EscapeURL(GlobalClass.GetAssetBunlde_Path() + "/" + name)))
        {
            yield return LoadAsset;
            if (string.IsNullOrEmpty(LoadAsset.error))
            {
                ClearUIPinhua();
                EditObject = null;
                GameObject go = Instantiate(LoadAsset.assetBundle.LoadAsset(name)) as GameObject;
                // Unload(false) frees the bundle but leaves the assets used by the new instance
                // loaded.
                LoadAsset.assetBundle.Unload(false);
                go.name = name;
                // The prefab's own rotation is saved here because ShowInEditor replaces it with
                // the editor's rotation; SavePinhua gives this rotation to a new medallion.
                ModeRotation = go.transform.rotation;
                ShowInEditor(go);
                // Ring medallions are initialized after they are parented to the editor camera; a
                // monomer gets no initialization here.
                switch (go.GetComponent<PinhuaTypeObject>().Type)
                {
                    case PinhuaType.oneBodaxian:
                        go.GetComponent<PinhuaChildPosition>().Initialize();
                        break;
                    case PinhuaType.twoBodaxian:
                        go.GetComponent<Pinhua2ChildPosition>().Initialize();
                        break;
                }
            }
            else
            {
                UguiMessageBox.Show("提示", "加载拼花模型失败，文件不存在");
            }
        }
    }

    /// <summary>
    /// 编辑房间里的拼花
    /// </summary>
    public void ManagePinhuaUI(string name)
    {
        for (int i = 0; i < PinhuaList.Count; i++)
        {
            // NewId makes names unique, so the first match is the medallion. If no name matches,
            // the editor is left as it was.
            if (PinhuaList[i].PinhuaObject.name == name)
            {
                ClearUIPinhua();
                EditObject = PinhuaList[i].PinhuaObject;
                // The copy is what gets edited, and the original stays in the room until
                // SavePinhua replaces it.
                GameObject go = Instantiate(EditObject);
                go.name = name;
                ShowInEditor(go);
                break;
            }
        }
    }

    /// <summary>
    /// 放到拼花摄像机前，朝向摄像机
    /// </summary>
    void ShowInEditor(GameObject go)
    {
        Camera PinhuaCamera = PublicModeClass.UserMode.PinhuaCamera.GetComponent<Camera>();
        if (PinhuaCamera.targetTexture == null)
        {
            // The render texture is created once and then reused; GetPreview reads from it.
            PinhuaCamera.targetTexture = new RenderTexture(256, 256, 0);
        }
        go.transform.SetParent(PublicModeClass.UserMode.PinhuaCamera);
        go.transform.localPosition = new Vector3(0f, 0f, 5f);
        go.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        UIPinhua = go;
        // The part resets to Huapian, so ChangeTexture changes the centre until another part is
        // chosen.
        EditPart = "Huapian";
    }

    /// <summary>
    /// 选择要换产品的部分（按钮名为部分名或单体拼花的贴图序号）
    /// </summary>
    public void ChangePart(Toggle Tog)
    {
        if (Tog.isOn)
        {
            // Turning a toggle off does not change the part.
            EditPart = Tog.name;
        }
    }

    /// <summary>
    /// 所选产品放到正在编辑的部分上
    /// </summary>
    public void ChangeTexture()
    {
        if (UIPinhua == null)
            return;
        Texture2D Tex = TextureController.UserTexture.SelectTexture;
        // A part that the medallion's type does not use, such as Bodaxian2 on a one-ring
        // medallion, matches no case and changes nothing. On ring medallions, only the field is
        // set here, and their Update applies it.
        switch (UIPinhua.GetComponent<PinhuaTypeObject>().Type)
        {
            case PinhuaType.oneBodaxian:
                PinhuaChildPosition PC = UIPinhua.GetComponent<PinhuaChildPosition>();
                switch (EditPart)
                {
                    case "Zhuanjiao": PC.Zhuanjiao = Tex; break;
                    case "Bodaxian": PC.Bodaxian = Tex; break;
                    case "Huapian": PC.Huapian = Tex; break;
                }
                break;
            case PinhuaType.twoBodaxian:
                Pinhua2ChildPosition P2C = UIPinhua.GetComponent<Pinhua2ChildPosition>();
                switch (EditPart)
                {
                    case "Zhuanjiao": P2C.Zhuanjiao = Tex; break;
                    case "Bodaxian": P2C.Bodaxian = Tex; break;
                    case "Bodaxian2": P2C.Bodaxian2 = Tex; break;
                    case "Huapian": P2C.Huapian = Tex; break;
                }
                break;
            case PinhuaType.monomer:
                List<int> indexs;
                UIPinhua.GetComponent<PinhuaMonomer>().GetTextures(out indexs);
                int index;
                // Without a chosen slot the first picture slot is changed.
                if (!int.TryParse(EditPart, out index))
                {
                    if (indexs.Count == 0)
                        return;
                    index = indexs[0];
                }
                UIPinhua.GetComponent<PinhuaMonomer>().ChangeTexture(index, Tex);
                break;
        }
    }

    /// <summary>
    /// 保存编辑：新拼花放到房间里摆放，已有的拼花换成编辑后的样子
    /// </summary>
    public void SavePinhua()
    {
        if (UIPinhua == null)
            return;
        Texture2D Image = GetPreview();
        // The copy is made before ClearUIPinhua destroys the editor object.
        GameObject Placed = Instantiate(UIPinhua);
        if (EditObject != null)
        {
            // The edited medallion takes the original's name, position, rotation and scale, so
            // entries looked up by name still match it.
            Placed.name = EditObject.name;
            Placed.transform.position = EditObject.transform.position;
            Placed.transform.rotation = EditObject.transform.rotation;
            Placed.transform.localScale = EditObject.transform.localScale;
            for (int i = 0; i < PinhuaList.Count; i++)
            {
                if (PinhuaList[i].PinhuaObject == EditObject)
                {
                    // It keeps the same place in PinhuaList.
                    PinhuaList[i] = new PinhuaData(Image, Placed);
                    break;
                }
            }
            Destroy(EditObject);
            UIController.UIObject.UpdateManagePinhuaImage(Placed.name, Image);
        }
        else
        {
            // New names are the bundle name, *, then the next id, for example ph01*0 and then
            // ph01*1.
            Placed.name = UIPinhua.name + "*" + NewId();
            Placed.layer = LayerMask.NameToLayer("Pinhua");
            Placed.tag = "pinhua";
            Placed.transform.position = Vector3.zero;
            Placed.transform.rotation = ModeRotation;
            if (UIPinhua.GetComponent<PinhuaTypeObject>().Type != PinhuaType.monomer)
            {
                // Ring medallions are flattened to 0.001 in y.
                Placed.transform.localScale = new Vector3(Placed.transform.localScale.x, 0.001f, Placed.transform.localScale.z);
            }
            // It starts where the camera looks and follows the pointer until the next click.
            RaycastHit hit;
            // It starts where a ray through the centre of the screen hits the House layer within
            // 100 units; if nothing is hit, it stays at the origin.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0)), out hit, 100f, 1 << LayerMask.NameToLayer("House")))
            {
                Placed.transform.position = hit.point;
            }
            PinhuaList.Add(new PinhuaData(Image, Placed));
            PlaceObject = Placed;
            CreatPinhua = true;
        }
        ClearUIPinhua();
        EditObject = null;
    }

    /// <summary>
    /// 删除正在编辑的拼花
    /// </summary>
    public void DeletePinhua()
    {
        ClearUIPinhua();
        if (EditObject != null)
        {
            for (int i = 0; i < PinhuaList.Count; i++)
            {
                if (PinhuaList[i].PinhuaObject == EditObject)
                {
                    PinhuaList.RemoveAt(i);
                    break;
                }
            }
            UIController.UIObject.DeletePinhua(EditObject.name);
            Destroy(EditObject);
            EditObject = null;
        }
    }

    void Update()
    {
        if (!CreatPinhua || PlaceObject == null)
            return;
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f, 1 << LayerMask.NameToLayer("House")))
        {
            PlaceObject.transform.position = hit.point;
        }
        // Releasing the button over UI does not end placement.
        if (Input.GetMouseButtonUp(0) && !IPointerOverUI.Instance.IsPointerOverUIObject())
        {
            PlaceObject = null;
            // Cleared a frame later, so the click that places the medallion lays no tile.
            StartCoroutine(EndPlacing());
        }
    }

    IEnumerator EndPlacing()
    {
        yield return null;
        CreatPinhua = false;
    }

    void ClearUIPinhua()
    {
        if (UIPinhua != null)
        {
            Destroy(UIPinhua);
            UIPinhua = null;
        }
    }

    /// <summary>
    /// 拼花摄像机拍到的预览图
    /// </summary>
    Texture2D GetPreview()
    {
        // The camera's target texture is the one made in ShowInEditor; it is made the active
        // render texture while its pixels are read.
        RenderTexture rt = PublicModeClass.UserMode.PinhuaCamera.GetComponent<Camera>().targetTexture;
        RenderTexture.active = rt;
        Texture2D Image = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        Image.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0, false);
        RenderTexture.active = null;
        Image.Apply();
        return Image;
    }

    /// <summary>
    /// 新拼花的序号：比已有的都大
    /// </summary>
    int NewId()
    {
        int id = 0;
        for (int i = 0; i < PinhuaList.Count; i++)
        {
            int old;
            // Names with no number after * are skipped. For ids 0 and 3 the result is 4.
            if (int.TryParse(PinhuaList[i].PinhuaObject.name.Split('*')[1], out old) && old >= id)
            {
                id = old + 1;
            }
        }
        // An empty list gives 0.
        return id;
    }
}
