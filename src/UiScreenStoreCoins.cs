/// <summary>
/// The coin packs; the reward shown is the pack's coins.
/// </summary>
public class UiScreenStoreCoins : UiScreenStore
{
}
