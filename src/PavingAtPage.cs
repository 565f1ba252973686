/*
 * A PageListBase subclass that shows paving products in a grid four columns wide. The number of
 * rows, and so the page size, comes from the available screen height. Each slot is filled by
 * loading a thumbnail from a local file. SetPageOrItems restarts the loading coroutine, so a new
 * page stops a load that has not finished.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using DG.Tweening;
using UnityEngine.UI;

public class PavingAtPage : PageListBase
{

    public float ParentPadding;
    /// <summary>
    /// Rows = floor(UseHeight / (cell height + spacing)), plus one more if the leftover exceeds a
    /// cell height, because the last row needs no spacing after it. Example: UseHeight 700, cell
    /// 200, spacing 20 gives floor(700/220) = 3 with leftover 40, which is not above 200, so 3 rows
    /// and 12 items per page. The list is then sized to exactly 4 columns by LineNumber rows, with
    /// spacing only between cells.
    /// </summary>
    public override void AdaptiveScreen()
    {
        GridLayoutGroup Layout = List.GetComponent<GridLayoutGroup>();
        float UseHeight = UICanvesScaler.GetScaleHeight() - Mathf.Abs(GetComponent<RectTransform>().offsetMax.y) - Mathf.Abs(GetComponent<RectTransform>().offsetMin.y) - ParentPadding;
        int LineNumber = Mathf.FloorToInt(UseHeight / (Layout.cellSize.y + Layout.spacing.y));
        if ((UseHeight - (Layout.cellSize.y + Layout.spacing.y) * LineNumber) > Layout.cellSize.y)
        {
            LineNumber += 1;
        }
        pageItems = LineNumber * 4;
        float Width = 4 * Layout.cellSize.x + 3 * Layout.spacing.x + Layout.padding.left + Layout.padding.right;
        float Height = LineNumber * Layout.cellSize.y + (LineNumber - 1) * Layout.spacing.y + Layout.padding.top + Layout.padding.bottom;
        List.sizeDelta = new Vector2(Width, Height);
    }

    /// <summary>
    /// Empties the sprite and the title before hiding the slot, so a reused slot shows no stale
    /// content.
    /// </summary>
    public override void ClearItem(GameObject Item)
    {
        Item.transform.Find("BG/SceneImage").GetComponent<Image>().sprite = null;
        Item.transform.Find("Button/Text").GetComponent<Text>().text = string.Empty;
        Item.SetActive(false);
    }

    /// <summary>
    /// Slides the list 1000 units left for the next page, or right for the previous one, and calls
    /// Complete when the tween ends.
    /// </summary>
    public override void NextPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(-1000, AnimSpeed, false).OnComplete(() => { Complete(); });
    }

    public override void ProPageAnimation(Transform transform, ChangePageAmimationOnCompleteEvent Complete)
    {
        List.GetComponent<RectTransform>().DOLocalMoveX(1000, AnimSpeed, false).OnComplete(() => { Complete(); });
    }

    /// <summary>
    /// Uses the string form of the coroutine calls, because StopCoroutine by name only stops
    /// coroutines that were started by name.
    /// </summary>
    public override void SetPageOrItems(ArrayList Items)
    {
        StopCoroutine("ILoadItems");
        StartCoroutine("ILoadItems", Items);
    }

    /// <summary>
    /// Items[i] fills GameObjectItems[i], so Items.Count must not exceed the number of slots. The
    /// coroutine waits on each thumbnail load in turn. A failed load is only logged, and the slot
    /// is still named, titled and shown without an image. The slot name is set to Paving.Id, which
    /// PavingAtController.Item_Click uses as its lookup key.
    /// </summary>
    private IEnumerator ILoadItems(ArrayList Items)
    {
        WWW LoadTexture = null;
        for (int i = 0; i < Items.Count; i++)
        {
            PavingData Paving = (PavingData)Items[i];
            LoadTexture = new WWW("file://" + GlobalClass.EscapeURL(Paving.MinImage));
            yield return LoadTexture;
            if (string.IsNullOrEmpty(LoadTexture.error))
            {
                GameObjectItems[i].transform.Find("BG/SceneImage").GetComponent<Image>().sprite = Sprite.Create(LoadTexture.texture, new Rect(0, 0, LoadTexture.texture.width, LoadTexture.texture.height), Vector2.one * 0.5f);
            }
            else
            {
                Debug.Log(LoadTexture.error);
            }
            // The WWW is disposed only after Sprite.Create has used its texture.
            LoadTexture.Dispose();
            GameObjectItems[i].name = Paving.Id;
            GameObjectItems[i].transform.Find("Button/Text").GetComponent<Text>().text = Paving.Title;
            GameObjectItems[i].SetActive(true);
        }
        LoadTexture = null;
        if (ColliderGamgObject != null)
        {
            ColliderGamgObject.SetActive(false);
        }
        // Runs once, after every slot is filled, to release textures that are no longer
        // referenced.
        Resources.UnloadUnusedAssets();
    }
}
