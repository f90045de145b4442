/*
 * Counts rate-worthy events in the save. When Check finds any one count at its threshold, it
 * resets all three counts and shows a popup whose confirm action opens storeUrl and marks the game
 * rated, after which Check does nothing. The counting methods only increment, so the prompt
 * appears only when some caller runs Check.
 */
using UnityEngine;

/// <summary>
/// Counts the good moments in the save. Check asks for a rating once a count reaches its
/// threshold, then counts again from zero until the player rates.
/// </summary>
public class RateAppManager : Singleton<RateAppManager>
{
    public int boughtNewCarThreshold = 2;
    public int finishedNewLevelThreshold = 5;
    public int wonMultiplayerGameThreshold = 3;
    public string storeUrl;

    public void BoughtNewCar()
    {
        Singleton<GameSettings>.Instance.data.rateApp.boughtNewCarCount++;
    }

    public void FinishedNewLevel()
    {
        Singleton<GameSettings>.Instance.data.rateApp.finishedNewLevelCount++;
    }

    public void WonMultiplayerGame()
    {
        Singleton<GameSettings>.Instance.data.rateApp.wonMultiplayerGameCount++;
    }

    public void Check()
    {
        SaveData data = Singleton<GameSettings>.Instance.data;
        if (data.rateApp.rated)
        {
            return;
        }
        // Any single count at its threshold is enough: 2 bought cars trigger the popup even with
        // no finished levels or wins.
        if (data.rateApp.boughtNewCarCount < boughtNewCarThreshold && data.rateApp.finishedNewLevelCount < finishedNewLevelThreshold && data.rateApp.wonMultiplayerGameCount < wonMultiplayerGameThreshold)
        {
            return;
        }

        // The counts are reset before the popup shows, so dismissing it restarts counting from
        // zero.
        data.rateApp.boughtNewCarCount = 0;
        data.rateApp.finishedNewLevelCount = 0;
        data.rateApp.wonMultiplayerGameCount = 0;
        Singleton<PopupManager>.Instance.ShowSimplePopup(
            I2.Loc.ScriptLocalization.Get("RATE APP TITLE"),
            I2.Loc.ScriptLocalization.Get("RATE APP DESC"),
            delegate
            {
                Application.OpenURL(storeUrl);
                Singleton<GameSettings>.Instance.data.rateApp.rated = true;
            });
    }
}
