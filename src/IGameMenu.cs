/// <summary>
/// The contract for every menu. OpenMenu takes loose objects, so each menu casts its own arguments.
/// </summary>
public interface IGameMenu
{
    void Hide();
    void Show();
    void OnBackPressed();
    void OpenMenu(params object[] args);
}
