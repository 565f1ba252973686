/*
 * Runs a horizontally sliding image carousel with a row of toggle dots, one dot per image.
 * SetImages builds one child Image per Texture, or per file path loaded asynchronously, and one
 * dot per image, both named by their index. Later code maps those names back to child positions
 * with int.Parse. Drags reported by AdvertisingItem pair the dragged image with a neighbour and
 * slide both, while dot clicks and a timer in Update slide straight to a chosen image. PlayAnim is
 * the shared lock: while it is true, drags and dot clicks are ignored, and each slide's completion
 * callback clears it and updates Index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// 广告栏
/// </summary>
public class Advertising : MonoBehaviour
{
    /// <summary>
    /// When non-empty, these textures are used and TexturePaths is ignored.
    /// </summary>
    public Texture2D[] Textures;
    public List<string> TexturePaths;
    public RectTransform ImageList;
    public RectTransform FocusList;
    public UnityEngine.Object FocusObject;
    Vector2 panelSize;

    public float AnimSpeed = 0.5f;
    public float SelfChangeTime = 5f;
    /// <summary>
    /// Lock set while slide animations run. SetImages also leaves it true when there are fewer than
    /// two images, which disables dragging and dot clicks.
    /// </summary>
    bool PlayAnim = false;
    public string ParentId;
    private RectTransform MoveItem;
    private RectTransform DragItem;
    /// <summary>
    /// Set by ItemBeginDrag: 1 when the next image is pulled in from the right, -1 when the
    /// previous one comes in from the left, and 0 before any drag. ItemEndDrag picks its slide from
    /// it.
    /// </summary>
    private int DragDirection = 0;
    public UICanvesScaler UIScale;
    /// <summary>
    /// Child position in ImageList of the image currently shown at x 0.
    /// </summary>
    public int Index = 0;
    public event UnityAction<Sprite> ItemClick;
    /// <summary>
    /// Seconds since the last automatic change or mouse press, compared against SelfChangeTime in
    /// Update.
    /// </summary>
    private float ChangeTime;

    void Start()
    {
        UIScale = GetUICanvasScaler(transform);
    }

    /// <summary>
    /// Walks up from the parent, never checking tr itself, and returns the first UICanvesScaler
    /// found, or null once the root is passed.
    /// </summary>
    private UICanvesScaler GetUICanvasScaler(Transform tr)
    {
        if (tr.parent == null)
            return null;
        if (tr.parent.GetComponent<UICanvesScaler>())
            return tr.parent.GetComponent<UICanvesScaler>();
        return GetUICanvasScaler(tr.parent);
    }

    /// <summary>
    /// 设置广告
    /// </summary>
    public void SetImages()
    {
        PlayAnim = false;
        Index = 0;
        ChangeTime = 0;
        // Every image is sized to this panel rect and spaced by its width, so the size must be
        // read before any image is created.
        panelSize = GetComponent<RectTransform>().rect.size;
        int i = -1;
        if (Textures != null && Textures.Length > 0)
        {
            foreach (var tex in Textures)
            {
                i++;
                CreatImage(i, tex);
            }
        }

        #region 文本路径读取
        else
        {
            foreach (var path in TexturePaths)
            {
                i++;
                //本地图片
                CreatImageByPath(i, "file://" + GlobalClass.EscapeURL(GlobalClass.GetProduct_Path() + "/" + TexturePaths[i]));
                Debug.Log(TexturePaths[i]);
            }
        }

        #endregion
        // i is the last index created, so this holds for zero or one image. Locking PlayAnim then
        // stops a lone image from being dragged or slid.
        if (i <= 0)
        {
            PlayAnim = true;
        }
    }
    /// <summary>
    /// 修正尺寸
    /// </summary>
    public void UpdateSize()
    {
        // Re-reads the panel size after a resize and restacks the images. The one at Index sits at
        // 0 and all others wait one width to the right, which is where slides expect them.
        panelSize = GetComponent<RectTransform>().rect.size;
        for (int i = 0; i < ImageList.childCount; i++)
        {
            RectTransform sprite_Item = ImageList.GetChild(i).GetComponent<RectTransform>();
            if (i == Index)
                sprite_Item.anchoredPosition = Vector2.zero;
            else
                sprite_Item.anchoredPosition = new Vector2(panelSize.x, 0f);
            sprite_Item.sizeDelta = panelSize;
        }
    }

    /// <summary>
    /// Same layout as CreatImage, but the sprite arrives later from LoadImage, so the Image has no
    /// sprite until it loads. type and url are not read here.
    /// </summary>
    private void CreatImageByPath(int i, string path, string type = "", string url = "")
    {
        //图片
        GameObject go_Item = new GameObject(i.ToString());
        go_Item.AddComponent<Image>();
        go_Item.AddComponent<AdvertisingItem>().AdverParent = this;
        go_Item.GetComponent<RectTransform>().SetParent(ImageList, false);
        RectTransform Item = go_Item.GetComponent<RectTransform>();
        Item.sizeDelta = panelSize;
        // Initial layout puts image i at i panel widths, so with a 400-wide panel the third image
        // (i = 2) starts at x 800.
        Item.anchoredPosition = new Vector2(i * panelSize.x, 0f);
        //焦点
        GameObject Focus = Instantiate(FocusObject) as GameObject;
        Focus.name = i.ToString();
        // Only the first dot starts on, matching the Index 0 set by SetImages.
        if (i == 0)
        {
            Focus.GetComponent<Toggle>().isOn = true;
        }
        else
        {
            Focus.GetComponent<Toggle>().isOn = false;
        }
        Focus.GetComponent<RectTransform>().SetParent(FocusList, false);
        Focus.GetComponent<Toggle>().group = FocusList.GetComponent<ToggleGroup>();
        Focus.SetActive(true);
        // Dot clicks reach Focus_Click through the ToggleValueChange component that FocusObject
        // must carry, along with a Toggle.
        Focus.GetComponent<ToggleValueChange>().ValueChange += Focus_Click;

        StartCoroutine(LoadImage((Item.GetComponent<Image>()), path));
        
    }

    IEnumerator LoadImage(Image Image, string ImagePath)
    {
        Debug.Log(ImagePath);
        WWW LoadTexture = new WWW(ImagePath);
        yield return LoadTexture;
        if (string.IsNullOrEmpty(LoadTexture.error))
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner.
            Image.sprite = Sprite.Create(LoadTexture.texture, new Rect(0, 0, LoadTexture.texture.width, LoadTexture.texture.height), new Vector2(0, 0));
            // Type "1" makes a click on this item raise ItemClick with the loaded sprite. On a
            // load error this step is skipped and the item does nothing when clicked.
            Image.GetComponent<AdvertisingItem>().SetInformation("1", string.Empty, (pid) =>
            {
                if (ItemClick != null)
                {
                    ItemClick(Image.sprite);
                }
            });
            Image.preserveAspect = true;
        }
        else
        {
            Debug.Log(LoadTexture.error);
        }
        LoadTexture.Dispose();
        LoadTexture = null;
        // Runs after every load attempt, success or not, to release assets no longer referenced.
        Resources.UnloadUnusedAssets();
    }

    private void CreatImage(int i, Texture Tex)
    {
        //图片
        GameObject go_Item = new GameObject(i.ToString());
        // Texture-based items never get SetInformation, so their Type stays null and
        // OnPointerClick matches no case.
        go_Item.AddComponent<Image>().sprite = Sprite.Create((Texture2D)Tex, new Rect(0, 0, Tex.width, Tex.height), new Vector2(0, 0));
        go_Item.GetComponent<Image>().preserveAspect = true;
        go_Item.GetComponent<RectTransform>().SetParent(ImageList, false);
        go_Item.AddComponent<AdvertisingItem>().AdverParent = this;
        RectTransform Item = go_Item.GetComponent<RectTransform>();
        Item.sizeDelta = panelSize;
        Item.anchoredPosition = new Vector2(i * panelSize.x, 0f);
        //焦点
        GameObject Focus = Instantiate(FocusObject) as GameObject;
        Focus.name = i.ToString();
        if (i == 0)
        {
            Focus.GetComponent<Toggle>().isOn = true;
        }
        else
        {
            Focus.GetComponent<Toggle>().isOn = false;
        }
        Focus.GetComponent<RectTransform>().SetParent(FocusList, false);
        Focus.GetComponent<Toggle>().group = FocusList.GetComponent<ToggleGroup>();
        Focus.GetComponent<ToggleValueChange>().ValueChange += Focus_Click;
        Focus.SetActive(true);
    }

	/// <summary>
	/// 拖拽开始
	/// </summary>
	public void ItemBeginDrag(int i, Vector2 dragPosition)
    {
        Debug.Log("Drag:" + Index);
        if (PlayAnim) return;

        // The delta is converted through UIScale, so the drag methods need Start to have found a
        // UICanvesScaler.
        dragPosition = UIScale.PointToScreenPoint(dragPosition);

        DragItem = ImageList.GetChild(i).GetComponent<RectTransform>();
        // A leftward (or purely vertical) delta places the next image just right of the dragged
        // one, wrapping from the last child to child 0. With 3 images, dragging item 2 puts item 0
        // at item 2's x plus the panel width.
        if (dragPosition.x <= 0)
        {
            DragDirection = 1;
            if (i == ImageList.childCount - 1)
            {
                MoveItem = ImageList.GetChild(0).GetComponent<RectTransform>();
            }
            else
            {
                MoveItem = ImageList.GetChild(i + 1).GetComponent<RectTransform>();
            }
            MoveItem.anchoredPosition = new Vector2(DragItem.anchoredPosition.x + panelSize.x, 0f);
        }
        else if (dragPosition.x > 0)
        {
            // A rightward delta does the mirror. The previous image, wrapping from child 0 to the
            // last child, is placed one width left of the dragged image.
            DragDirection = -1;
            if (i == 0)
            {
                MoveItem = ImageList.GetChild(ImageList.childCount - 1).GetComponent<RectTransform>();
            }
            else
            {
                MoveItem = ImageList.GetChild(i - 1).GetComponent<RectTransform>();
            }
            MoveItem.anchoredPosition = new Vector2(DragItem.anchoredPosition.x - panelSize.x, 0f);
        }
        Debug.Log(DragItem.name + ":" + MoveItem.name);
    }
    /// <summary>
    /// 拖拽移动
    /// </summary>
    public void ItemDrag(int i, Vector2 dragPosition)
    {
        if (PlayAnim) return;

        dragPosition = UIScale.PointToScreenPoint(dragPosition);

        // Once the dragged image has moved more than a full width away, its partner has fully
        // taken the centre. The partner then becomes the dragged image and a fresh neighbour is
        // chosen for it.
        if (DragItem.anchoredPosition.x > panelSize.x || DragItem.anchoredPosition.x < -panelSize.x)
        {
            DragItem = MoveItem;
            ItemBeginDrag(int.Parse(MoveItem.name), dragPosition);
        }
        // If the partner has drifted beyond a width, the drag has reversed direction. Re-running
        // ItemBeginDrag for the same image picks the neighbour on the side of the new delta.
        if (MoveItem.anchoredPosition.x > panelSize.x || MoveItem.anchoredPosition.x < -panelSize.x)
        {
            ItemBeginDrag(int.Parse(DragItem.name), dragPosition);
        }

        // Both images move by the same horizontal delta, which keeps them exactly one width apart.
        DragItem.anchoredPosition = new Vector2(DragItem.anchoredPosition.x + dragPosition.x, 0f);
        MoveItem.anchoredPosition = new Vector2(MoveItem.anchoredPosition.x + dragPosition.x, 0f);
    }
    /// <summary>
    /// 拖拽停止
    /// </summary>
    public void ItemEndDrag(int i)
    {
        if (PlayAnim) return;

        // The switch always completes in the last chosen direction, whatever the drag distance.
        // With direction 1 the dragged image exits left, its partner slides to 0, and Index
        // becomes the partner's name. Direction 0 does nothing.
        if (DragDirection > 0)
        {
            PlayAnim = true;
            DragItem.DOAnchorPosX(-panelSize.x, AnimSpeed);
            MoveItem.DOAnchorPosX(0f, AnimSpeed).OnComplete(() => {
                Index = int.Parse(MoveItem.name);
                // The dot is switched on while PlayAnim is still true, so if this change reaches
                // Focus_Click it starts no second slide.
                FocusList.GetChild(Index).GetComponent<Toggle>().isOn = true;
                PlayAnim = false;
            });
        }
        else if (DragDirection < 0)
        {
            PlayAnim = true;
            DragItem.DOAnchorPosX(panelSize.x, AnimSpeed);
            MoveItem.DOAnchorPosX(0f, AnimSpeed).OnComplete(() => {
                Index = int.Parse(MoveItem.name);
                FocusList.GetChild(Index).GetComponent<Toggle>().isOn = true;
                PlayAnim = false;
            });
        }
    }

    void Update()
    {
        // Holding the left mouse button keeps resetting the timer, so the automatic change waits
        // until SelfChangeTime seconds after release.
        if (Input.GetMouseButton(0))
            ChangeTime = 0f;
        ChangeTime += Time.deltaTime;
        if (ChangeTime >= SelfChangeTime)
        {
            ChangeTime = 0;
            ChangeIndex();
        }
    }

    private void ChangeIndex()
    {
        Debug.Log("COUNT:" + ImageList.childCount);
        // With fewer than two dots there is no other image to change to.
        if (FocusList.childCount < 2)
            return;
        // Advances by switching on the next dot rather than moving images, leaving the slide to
        // Focus_Click through the dot's ValueChange subscription. The last index wraps to 0.
        int next = Index + 1;
        if (Index == ImageList.childCount - 1)
        {
            next = 0;
        }
        if (FocusList.GetChild(next).GetComponent<Toggle>() != null)
        {
            FocusList.GetChild(next).GetComponent<Toggle>().isOn = true;
        }
    }


    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
    }

    public void Focus_Click(Toggle Tog)
    {
        // Only a dot turning on, while no slide is running, starts a slide from the image at Index
        // to the image named by the dot.
        if (Tog.isOn)
        {
            Debug.Log(Tog.name);
            if (!PlayAnim)
            {
                // Dots stay non-interactable until the slide completes, so no second target can be
                // picked mid-slide.
                SetFocusState(false);
                PlayAnim = true;
                int number = int.Parse(Tog.name);
                DragItem = ImageList.GetChild(Index).GetComponent<RectTransform>();
                MoveItem = ImageList.GetChild(number).GetComponent<RectTransform>();
                // A lower target enters from the left while the current image exits right;
                // otherwise the target enters from the right. With three images, wrapping from
                // Index 2 to dot 0 therefore slides in from the left.
                if (number < Index)
                {
                    MoveItem.anchoredPosition = new Vector2((-panelSize.x), 0f);
                    DragItem.DOAnchorPosX(panelSize.x, AnimSpeed);
                    MoveItem.DOAnchorPosX(0f, AnimSpeed).OnComplete(() =>
                    {
                        Index = number;
                        PlayAnim = false;
                        SetFocusState(true);
                    });
                }
                else
                {
                    MoveItem.anchoredPosition = new Vector2(panelSize.x, 0f);
                    DragItem.DOAnchorPosX(-panelSize.x, AnimSpeed);
                    MoveItem.DOAnchorPosX(0f, AnimSpeed).OnComplete(() =>
                    {
                        Index = number;
                        PlayAnim = false;
                        SetFocusState(true);
                    });
                }
            }
        }
    }

    private void SetFocusState(bool enable)
    {
        for (int i = 0; i < FocusList.childCount; i++)
        {
            FocusList.GetChild(i).GetComponent<Toggle>().interactable = enable;
        }
    }

    public void Clear()
    {
        // Both lists must be emptied before SetImages runs again, because new children are named
        // from 0 and the name-to-child mapping assumes names match positions.
        GlobalClass.ClearList(FocusList);
        GlobalClass.ClearList(ImageList);
        Resources.UnloadUnusedAssets();
    }
}
