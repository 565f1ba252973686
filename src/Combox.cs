/*
 * A drop-down list that opens by tweening ItemList from zero height to ListSize. Any later left
 * mouse press that doesn't hit an object named "ComBoBoxList" shrinks it back and hides it.
 * Choosing an item shows the button's name in ComboxText and passes that name to
 * JSQController.UserJSQ as a floor or wall choice.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Combox : MonoBehaviour {
    public RectTransform ItemList;
    public Vector2 ListSize;
    public float AnimationSpeed = 0.2f;
    public Text ComboxText;

    private void Start()
    {
        // Starts at zero height so the open tween grows it to full size.
        ItemList.sizeDelta = new Vector2(ListSize.x, 0);
        ItemList.gameObject.SetActive(false);
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (ItemList.gameObject.activeSelf)
            {
                // A BoxCollider on the list selects a 3D ray from the parent Canvas's world
                // camera, limited to 10 units; otherwise a 2D raycast at the mouse position is
                // used.
                if (ItemList.GetComponent<BoxCollider>() != null)
                {
                    Ray ray = this.FindInParents<Canvas>(gameObject).worldCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    Physics.Raycast(ray, out hit, 10f);
                    if (hit.collider != null)
                    {
                        if (hit.collider.gameObject.name == "ComBoBoxList")
                        {
                            return;
                        }
                    }
                    Hide();
                }
                else
                {
                    RaycastHit2D hit = Physics2D.Raycast(Input.mousePosition, Vector2.zero);
                    if (hit.collider != null)
                    {
                        if (hit.collider.gameObject.name == "ComBoBoxList")
                        {
                            return;
                        }
                    }
                    Hide();
                }


            }
        }


    }

    public void Combox_Click()
    {

        if (!ItemList.gameObject.activeSelf)
        {
            ItemList.gameObject.SetActive(true);
            ItemList.DOSizeDelta(ListSize, AnimationSpeed, true);
        }
    }

    void Hide()
    {
        // Deactivation waits for the tween to complete so the shrink stays visible.
        ItemList.DOSizeDelta(new Vector2(ListSize.x, 0), AnimationSpeed, true).OnComplete(() =>
        {
            ItemList.gameObject.SetActive(false);
        });
    }

    public void Item_Click(Button Btn)
    {
        ComboxText.text = Btn.name;
        Hide();
        // A type of 1 routes the name to FloorCombox_Click; any other value goes to
        // WallCombox_Click.
        if (JSQController.UserJSQ.type == 1)
        {
            JSQController.UserJSQ.FloorCombox_Click(Btn.name);
        }
        else
        {
            JSQController.UserJSQ.WallCombox_Click(Btn.name);
        }
    }
    //向上找到含有该组件的父物体
    T FindInParents<T>(GameObject go) where T : Component
    {
        // Checks go itself before its ancestors, and returns null once the root is passed without
        // a match.
        if (go == null) return null;
        var comp = go.GetComponent<T>();
        if (comp != null) return comp;
        var t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }

}
