/*
 * Title menu whose start handler opens the in-game menu, and whose back press opens the pause
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenu : MenuBase<StartMenu>
{
    public Button btnStart;


    public void OnClickStart()
    {
        InGameMenu.Open();
    }


    public override void OnBackPressed()
    {
        PauseMenu.Open();
    }
}
