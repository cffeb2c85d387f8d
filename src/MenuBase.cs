using UnityEngine;

/// <summary>
/// MenuManager reads these two flags when stacking, closing and restoring menus.
/// </summary>
public abstract class MenuBase : MonoBehaviour, IGameMenu
{
    [Tooltip("Destroy the Game Object when menu is closed (reduces memory usage)")]
    public bool DestroyWhenClosed = true;
    [Tooltip("Disable menus that are under this one in the stack")]
    public bool DisableMenusUnderneath = true;

    public abstract void Hide();

    public abstract void Show();

    public abstract void OnBackPressed();

    public abstract void OpenMenu(params object[] args);
}
