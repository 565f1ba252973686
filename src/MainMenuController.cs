/*
 * Slides the highlight SelectBackGroud to a clicked button in two tweens, first overshooting by 25
 * units in the direction of travel, then settling on the button's x in 0.1 seconds less. It loads
 * the scene named after the button once the second tween ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour {
    public RectTransform SelectBackGroud;
    float AminSpeed = 0.25f;
    
    public void Menu_Click(Button Btn)
    {
        float PositionX = SelectBackGroud.anchoredPosition.x;
        float Btn_x = Btn.GetComponent<RectTransform>().anchoredPosition.x;
        float PositionY = SelectBackGroud.anchoredPosition.y;
        float Overshoot = 25;
        // E.g. moving from x=300 to a button at 100 gives a first target of 75, then 100.
        if (PositionX > Btn_x) Overshoot = -Overshoot;

        try
        {
            SelectBackGroud.DOAnchorPos(new Vector2(Btn_x + Overshoot, PositionY), AminSpeed, true)
            .OnComplete(() =>
            {
                SelectBackGroud.DOAnchorPos(new Vector2(Btn_x, PositionY), AminSpeed - 0.1f, true)
                .OnComplete(() =>
                {
                SceneManager.LoadScene(Btn.name);
            });
        });
        }catch(UnityException ex)
        {
            UguiMessageBox.Show("提示", ex.Message, UguiMessageButtonStyle.Ok);
        }
    }
}
