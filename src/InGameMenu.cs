/*
 * Shows the in-game gauges by writing fractions into the fillAmount of four UI images, and opens
 * the pause menu when back is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameMenu : MenuBase<InGameMenu>, IInGameMenu
{
    [SerializeField] private Image leftBullet;
    [SerializeField] private Image rightBullet;
    [SerializeField] private Image hpBar;
    [SerializeField] private Image actingBar;


    public void UpdateActingValue(float act)
    {
        actingBar.fillAmount = act;
    }


    public void UpdateHP(float hp)
    {
        hpBar.fillAmount = hp;
    }


    public override void OnBackPressed()
    {
        PauseMenu.Open();
    }


    /// <summary>
    /// Unity clamps fillAmount to 0..1, so callers pass a fraction, and the default 0 draws the
    /// gauge empty.
    /// </summary>
    public void UpdateLeftBullet(float c = 0)
    {
        leftBullet.fillAmount = c;
    }

    public void UpdateRightBullet(float c = 0)
    {
        rightBullet.fillAmount = c;
    }
}
