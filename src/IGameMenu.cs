/// <summary>
/// Operations every menu supports: showing, hiding, opening with arguments and handling the back
/// action.
/// </summary>
public interface IGameMenu
{
    void Hide();
    void Show();
    void OnBackPressed();
    void OpenMenu(params object[] args);
}
