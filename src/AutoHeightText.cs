/*
 * Keeps the RectTransform's height equal to the Text's preferred height, setting it in Start and
 * again whenever the two differ, with width left unchanged. ExecuteInEditMode also runs it in the
 * editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AutoHeightText : MonoBehaviour
{
    Text Label;
    RectTransform RT;
    // Use this for initialization
    void Start()
    {
        Label = GetComponent<Text>();
        RT = GetComponent<RectTransform>();
        RT.sizeDelta = new Vector2(RT.sizeDelta.x, Label.preferredHeight);
    }

    // Update is called once per frame
    void Update()
    {
        if (RT.sizeDelta.y != Label.preferredHeight)
        {
            RT.sizeDelta = new Vector2(RT.sizeDelta.x, Label.preferredHeight);
        }
    }
}
