using UnityEngine;

public interface IGameMenu
{
    public void Show();

    public void Hide();

    /// <summary>
    /// Called for the back input; each menu decides what back means.
    /// </summary>
    public void OnBackPressed();
}
