/*
 * Backs the demand detail window. It opens the current demand's scene image full-screen and closes
 * the window again. ShowSceneImage relies on DemandList.GetDemandInformation having stored
 * SceneImagePath first. HideDemand clears the panel and returns to the list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DemandManage : MonoBehaviour
{
    public DemandList DList;
    public RectTransform PList;

    //显示场景图片
    public void ShowSceneImage()
    {
        StartCoroutine(GetSceneImage(DList.SceneImagePath));
    }

    /// <summary>
    /// 加载场景图片
    /// </summary>
    /// <param name="filepath"></param>
    /// <returns></returns>
    IEnumerator GetSceneImage(string filepath)
    {
        UguiWaitingBox.Show("加载图片中...");
        WWW loadtexture = new WWW(filepath);
        yield return loadtexture;
        UguiWaitingBox.Close();
        if (string.IsNullOrEmpty(loadtexture.error))
        {
            // The scene image is shown with the scene-number text already filled in the detail
            // panel as its caption.
            uguiShowProduct.Show(ApplyTextureByGuiSprit(loadtexture.texture), DList.DemandWindows.Find("DemandPanel/Panel/SceneNumber").GetComponent<Text>().text);
        }
        else
        {
            // If the download fails, an error message is shown instead of the image.
            UguiMessageBox.Show("提示", "图片加载失败");
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// 自适应计算需求场景图
    /// </summary>
    /// <param name="tex"></param>
    /// <returns></returns>
    Sprite ApplyTextureByGuiSprit(Texture2D tex)
    {
        //计算缩放比例
        float scale = (float)Screen.height / (float)tex.height;
        //计算宽度
        int w = Mathf.FloorToInt(tex.width * scale);
        //计算高度
        int h = Screen.height;
        //缩放
        Texture2D newtex = GlobalClass.ApplyTextureByScale(tex, w, h);
        //刷新
        newtex.Apply();
        //生成sprite精灵对象
        return Sprite.Create(newtex, new Rect(0, 0, newtex.width, newtex.height), new Vector2(0, 0));
    }

    //隐藏需求窗口
    public void HideDemand() {
        //删除老式铺贴
        for (int i = 0; i < PList.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so DetachChildren below empties the
            // list immediately.
            Destroy(PList.GetChild(i).gameObject);
        }
        PList.DetachChildren();
        DList.DemandWindows.Find("DemandPanel/Panel/SceneNumber").GetComponent<Text>().text = string.Empty;
        DList.DemandWindows.Find("DemandPanel/Panel/SceneStyle").GetComponent<Text>().text = string.Empty;
        DList.DemandWindows.Find("DemandPanel/Panel/PutInThePosition/Content").GetComponent<Text>().text = string.Empty;
        DList.DemandWindows.Find("DemandPanel/Panel/SceneImage").GetComponent<Image>().sprite = null;
        // Restores the views GetDemandInformation swapped, showing the list again and hiding the
        // detail window.
        DList.transform.parent.gameObject.SetActive(true);
        DList.DemandWindows.gameObject.SetActive(false);
    }
}
