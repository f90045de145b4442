/*
 * Activate does all the bookkeeping at once; the coroutine only animates the count and then asks
 * the game's GUI for the after screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The meters screen after a ride: counts up the meters driven, adds them to the total and to the
/// daily task (claiming its reward once finished), then opens the after-screen.
/// </summary>
public class UiScreenMeters : MonoBehaviour
{
    public Text metersText;
    public Text totalMetersText;
    public Text dailyTaskText;
    public float countTime = 1f;
    public float showTime = 2f;

    public void Activate()
    {
        int meters = Singleton<GameController>.Instance.Meters;

        SaveData data = Singleton<GameSettings>.Instance.data;
        // The stored total is cast to int before the ride's meters are added.
        data.totalMetersTraveled = (int)data.totalMetersTraveled + meters;
        totalMetersText.text = Functions.GetMetersFormat(data.totalMetersTraveled);

        DailyTaskPreferences dailyTask = Singleton<DailyTaskPreferences>.Instance;
        dailyTaskText.text = string.Empty;
        // With no task available or no goal, the task text stays empty.
        if (dailyTask.IsAvailable && dailyTask.GeneratedMeters > 0)
        {
            // Tested with the ride's meters before CurrentMeters is raised by them.
            bool finished = dailyTask.IsDailyTaskFinished(meters);
            dailyTask.CurrentMeters += meters;
            dailyTaskText.text = Functions.GetMetersFormat(dailyTask.CurrentMeters) + " / " + Functions.GetMetersFormat(dailyTask.GeneratedMeters);
            if (finished)
            {
                dailyTask.ClaimReward();
            }
        }

        metersText.text = Functions.GetMetersFormat(0);
        StartCoroutine(IE_Show(meters));
    }

    IEnumerator IE_Show(int meters)
    {
        float t = 0f;
        while (t < 1f)
        {
            yield return null;
            // Time.deltaTime follows timeScale, so the count pauses with the game.
            t += Time.deltaTime / countTime;
            // A linear count: with 500 m and countTime 1, halfway shows 250. Clamp01 makes the
            // last frame show exactly 500 when t passes 1.
            metersText.text = Functions.GetMetersFormat((int)(meters * Mathf.Clamp01(t)));
        }

        yield return new WaitForSeconds(showTime);
        Singleton<GameController>.Instance.GuiGame.GoToScreen(GUIGame.GameScreens.screenAfter);
    }
}
