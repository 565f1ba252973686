/*
 * Scene gallery page laid out in four columns. AdaptiveScreen fits as many rows as the screen
 * height allows and sizes the grid, and the animations slide List sideways. Each page's scenes are
 * filled by a coroutine that loads their images from disk one at a time. Item_Click opens the
 * scene stored under the slot's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class SceneAtPage : PageListBase
{
    public GameObject UICanvas;
    public Sprite[] IcoList;
    public float ParentPadding;
    public override void AdaptiveScreen()
    {
        GridLayoutGroup Gri = List.GetComponent<GridLayoutGroup>();

        //contan Height
        float ContentHeight = UICanvesScaler.GetScaleHeight() - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y) - ParentPadding;

        // Counts the rows that fit including spacing, then adds one more if the leftover still
        // fits a cell without trailing spacing. For example, a height of 1010 with cell 200 and
        // spacing 60 gives 3 rows with 230 left over, so 4 rows and 16 items per page.
        int LineCount = Mathf.FloorToInt(ContentHeight / (Gri.cellSize.y + Gri.spacing.y));

        if (ContentHeight - (Gri.cellSize.y + Gri.spacing.y) * (LineCount) > Gri.cellSize.y)
            LineCount++;


        pageItems = LineCount * 4;


        float width = 4 * Gri.cellSize.x + 3 * Gri.spacing.x + Gri.padding.left + Gri.padding.right;
        float height = LineCount * Gri.cellSize.y + (LineCount - 1) * Gri.spacing.y + Gri.padding.top + Gri.padding.bottom;

        // Sets the exact size of the 4-column grid including padding. This runs inside the base
        // Awake, before the slots are collected.
        List.sizeDelta = new Vector2(width, height);
    }

    public override void ClearItem(GameObject Item)
    {
        Item.transform.Find("SceneImage").GetComponent<Image>().sprite = null;
        Item.transform.Find("SceneText").GetComponent<Text>().text = string.Empty;
        Item.SetActive(false);
    }

    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000, AnimSpeed).OnComplete(() => { Complete(); });
    }

    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(1000, AnimSpeed).OnComplete(() => { Complete(); });
    }

    public override void SetPageOrItems(ArrayList Items)
    {
        // Stopping the earlier load first keeps a fast page change from writing the previous
        // page's data into the slots.
        StopCoroutine("ILoadItems");
        StartCoroutine("ILoadItems", Items);
    }

    IEnumerator ILoadItems(ArrayList Items)
    {
        WWW LoadTexture = null;

        for (int i = 0; i < Items.Count; i++)
        {
            SceneAtData Info = Items[i] as SceneAtData;
            LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(Info.ImagePath));
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))

            {
                GameObjectItems[i].transform.Find("SceneImage").GetComponent<Image>().sprite =
                    Sprite.Create(LoadTexture.texture,
                        new Rect(0, 0, LoadTexture.texture.width, LoadTexture.texture.height),
                        Vector2.one * 0.5f);
            }
            else
            {
                // A failed image still leaves the slot shown with its title and icon, just without
                // a new sprite.
                Debug.Log(LoadTexture.error);

            }
            // The slot's name carries the scene Id that Item_Click looks up.
            GameObjectItems[i].name = Info.Id;

            GameObjectItems[i].transform.Find("SceneText").GetComponent<Text>().text = Info.Title;

            // Type must parse to an integer that is a valid index into IcoList.
            GameObjectItems[i].transform.Find("Ico").GetComponent<Image>().sprite = IcoList[int.Parse(Info.Type)];

            GameObjectItems[i].SetActive(true);
        }

        LoadTexture = null;

        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(false);
        }

        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// 项被点击
    /// </summary>
    public void Item_Click(GameObject Item)
    {
        // A slot whose name is not a key in GlobalClass.Scenes does nothing. A scene with
        // ProductIds opens by those; otherwise it opens by its Id.
        if (GlobalClass.Scenes.ContainsKey(Item.name))
        {
            SceneAtData SD = GlobalClass.Scenes[Item.name];

            if (SD.ProductIds != null)
            {
                SceneVRCtontroller.Show(SD.ProductIds, UICanvas);
            }
            else
            {
                SceneVRCtontroller.Show(SD.Id, UICanvas);
            }

        }
    }


}
