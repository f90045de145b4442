/// <summary>
/// GUI calls made by shared code; GuiManager.GameGui finds the scene object that implements them.
/// </summary>
public interface IGameGui
{
    void RenderSnapshot(int priority = 0);

    void UpdatePaint(float percent);

    void UpdateBattery();

    void SetFuel(float percent);

    void SetHealth(float percent);

    void SetOutOfGasState(bool setActive);

    void StartFuelWarningCheck();
}
