/*
 * Keeps one persistent manager that creates menus from prefabs and tracks open ones on a
 * MenuStack, with the newest menu last. Opening a menu can hide those beneath it. Closing one
 * re-activates the menus below, down to the first one that hides its own underneath. The Cancel
 * button forwards to the top menu's OnBackPressed. The first manager also sets the CanvasScaler
 * match and opens the start menu, and any later copy destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Together with Singleton, makes every later MenuManager destroy itself in Awake.
    /// </summary>
    public static bool isStarted;
    public static MenuManager Singleton { get; private set; }
    public GameObject[] disableObjInGame;

    [SerializeField]
    private List<MenuBase> m_Menus; //Available Menus
    [SerializeField]
    private MenuBase m_StartMenu;

    private MenuStack<MenuBase> m_OpeningMenuStack = new MenuStack<MenuBase>();

    private void Awake()
    {
        if (Singleton == null && !isStarted)
        {
            Singleton = this;
            isStarted = true;
            DontDestroyOnLoad(this);

            //change resolution
            var canvasScalar = GetComponent<CanvasScaler>();
            // Matches the dimension with the larger screen-to-reference ratio. For 2560x1080
            // against 1920x1080 the ratios are 1.33 and 1, so match becomes 1 (height).
            float aspectWidth = Screen.width / canvasScalar.referenceResolution.x;
            float aspectHeight = Screen.height / canvasScalar.referenceResolution.y;
            canvasScalar.matchWidthOrHeight = aspectWidth > aspectHeight ? 1 : 0;

            //spawn open start menu
            m_StartMenu?.OpenMenu();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void CreateInstance<T>() where T : MenuBase
    {
        var template = GetPrefab<T>();
        // The menu is instantiated as a child of the manager, which survives scene loads.
        Instantiate(template, transform);
    }

    public void OpenMenu(MenuBase instance)
    {
        // With DisableMenusUnderneath set, every menu already on the stack is deactivated, not
        // only the top one. Destroyed entries compare equal to null and are skipped.
        if (m_OpeningMenuStack.Count > 0)
        {
            if (instance.DisableMenusUnderneath)
            {
                foreach (var menuBelow in m_OpeningMenuStack.GetStackEnumerable())
                {
                    if (menuBelow != null)
                    {
                        menuBelow.gameObject.SetActive(false);
                    }
                }
            }
        }

        m_OpeningMenuStack.Push(instance);
    }

    private T GetPrefab<T>() where T : MenuBase
    {
        foreach (var prefab in m_Menus)
        {
            // Returns the first prefab in m_Menus whose type is T or derives from T, and throws if
            // none matches.
            var tPrefab = prefab as T;
            if (tPrefab != null)
            {
                return tPrefab;
            }
        }

        throw new MissingReferenceException("Prefab not found for type " + typeof(T));
    }

    public void CloseMenu(MenuBase menu)
    {
        if (m_OpeningMenuStack.Count == 0)
        {
            Debug.LogErrorFormat(menu, "{0} cannot be closed because menu stack is empty", menu.GetType());
            return;
        }

        // Remove finds the menu anywhere in the stack, not only at the top. A menu that is not on
        // the stack is left untouched.
        if (m_OpeningMenuStack.Remove(menu))
        {
            if (menu.DestroyWhenClosed)
                Destroy(menu.gameObject);
            else
                menu.gameObject.SetActive(false);

            // Walks from the top down, re-activating menus until one that disables those beneath
            // it, since menus below that one should stay hidden.
            foreach (var menuBelow in m_OpeningMenuStack.GetStackEnumerable())
            {
                if (menuBelow)
                {
                    menuBelow.gameObject.SetActive(true);

                    if (menuBelow.DisableMenusUnderneath)
                        break;
                }
            }
        }
    }

    public void CloseAllMenu()
    {
        // Destroys every open menu regardless of DestroyWhenClosed, then empties the stack.
        foreach (var item in m_OpeningMenuStack)
        {
            Destroy(item.gameObject);
        }
        m_OpeningMenuStack.Clear();
    }

    public void CloseTopMenu(MenuBase m)
    {
        // Always closes whichever menu is on top, then re-shows the menus below using the same
        // stopping rule as CloseMenu.
        MenuBase topMenu = m_OpeningMenuStack.Pop();

        if (topMenu.DestroyWhenClosed)
            Destroy(topMenu.gameObject);
        else
            topMenu.Hide();

        foreach (var menuBelow in m_OpeningMenuStack.GetStackEnumerable())
        {
            menuBelow.Show();

            if (menuBelow.DisableMenusUnderneath)
                break;
        }
    }

    protected void CheckBackPressed()
    {
        if (Input.GetButtonDown("Cancel"))
        {
            if (m_OpeningMenuStack.Count > 0)
            {
                // Only the top menu handles back; MenuBase's default closes that menu.
                m_OpeningMenuStack.Peek().OnBackPressed();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        CheckBackPressed();
    }
}

/// <summary>
/// A List used as a stack. Push appends, Peek and Pop use the last element and return default when
/// empty, and GetStackEnumerable walks from top to bottom. A plain foreach runs from bottom to top.
/// </summary>
public class MenuStack<T> : List<T>
{
    int m_Pos { get; set; }

    public void Push(T item)
    {
        Add(item);
    }

    public T Peek()
    {
        if (Count > 0)
        {
            return this[Count - 1];
        }

        return default(T);
    }

    public T Pop()
    {
        if (Count > 0)
        {
            var item = this[Count - 1];
            RemoveAt(Count - 1);
            return item;
        }

        return default(T);
    }

    public IEnumerable<T> GetStackEnumerable()
    {
        for (int i = Count - 1; i >= 0; --i)
        {
            yield return this[i];
        }
    }

}
