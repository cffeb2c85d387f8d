/// <summary>
/// Contract for updating the in-game bullet, health and action gauges.
/// </summary>
public interface IInGameMenu
{
    public void UpdateLeftBullet(float c = 0);

    public void UpdateRightBullet(float c = 0);

    public void UpdateHP(float hp);

    public void UpdateActingValue(float act);
}
