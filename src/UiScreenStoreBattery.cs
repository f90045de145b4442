/// <summary>
/// The battery products; the reward shown is the product's batteries.
/// </summary>
public class UiScreenStoreBattery : UiScreenStore
{
}
