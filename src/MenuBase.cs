/*
 * Base for menus handled by MenuManager. The non-generic class holds per-menu stack options, and
 * MenuBase<T> gives each menu type a static Instance that is set in Awake and cleared in
 * OnDestroy. Open creates the menu from its prefab when no instance exists and otherwise shows it.
 * It then pushes the menu on the manager's stack and passes the arguments to OnMenuOpen. Close and
 * back both remove it from the stack.
 */
using UnityEngine;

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

/// <summary>
/// A menu with one instance at a time, opened and closed through MenuManager.
/// </summary>
public abstract class MenuBase<T> : MenuBase where T : MenuBase<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        Instance = null;
    }

    public static void Open(params object[] args)
    {
        // Instantiating the prefab runs its Awake, which sets Instance before the lines below use
        // it.
        if (Instance == null)
            MenuManager.Singleton.CreateInstance<T>();
        else
            Instance.Show();

        MenuManager.Singleton.OpenMenu(Instance);
        Instance.OnMenuOpen(args);
    }

    protected virtual void OnMenuOpen(params object[] args)
    {
    }

    public static void Close()
    {
        MenuManager.Singleton.CloseMenu(Instance);
    }

    public override void Show()
    {
        gameObject.SetActive(true);
    }

    public override void Hide()
    {
        gameObject.SetActive(false);
    }

    public override void OpenMenu(params object[] args)
    {
        Open(args);
    }

    public override void OnBackPressed()
    {
        Close();
    }
}
