/*
 * Shows the daily bonus calendar. Show labels each day slot as today, tomorrow or a numbered
 * bonus. Unless DailyBonusPreferences.justLooking is set, it also animates today's slot and plays
 * a full-screen intro made of background2, the title and the god rays. While that intro shows, pad
 * button A or HideBigPicture reverses it, plays the reward sound and moves focus to the claim
 * button. AcceptReward then grants the reward, clears justLooking and closes. In justLooking mode
 * nothing animates, the claim button reads CLOSE, and pressing it only closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyBonusPopup : PopupTemplate
{
    /// <summary>
    /// Parallel to dayTexts by slot index; the loop in Show runs over dayTexts.Length, so dayGOs
    /// must be at least as long.
    /// </summary>
    public SimpleAnimation[] dayGOs;
    public Text[] dayTexts;
    [Space(10)]
    public GameObject background2;
    public Text claimButtonText;
    public SimpleAnimation titleText;
    public SimpleAnimation bgGodRays;
    public GameObject claimButton;

    string baseDayText;

    GameSettings gs;
    bool showingBigPicture = true;

    Animator animator;

    /// <summary>
    /// Set in Show only for today's slot and only when not justLooking; AcceptReward and
    /// HideBigPicture use it only in that same mode.
    /// </summary>
    SimpleAnimation animatingDay;

    public override void Show()
    {
        base.Show();

        gs = GameSettings.Instance;

        baseDayText = I2.Loc.ScriptLocalization.Get("BONUS");

        int shift = GameSettings.Instance.DailyBonusPreferences.GetDayShift();
        int currentDay = GameSettings.Instance.DailyBonusPreferences.currentDay;
        // Caps the shift at 4 when today lies more than four days past it. Example: currentDay 5
        // and GetDayShift 0 give 5 > 4, so shift becomes 4, today is slot 1 and tomorrow slot 2.
        // With currentDay 2 and shift 0 the shift stays, so slot 2 is today.
        shift = currentDay - shift > 4 ? 4 : shift;

        for (int i = 0;  i < dayTexts.Length; i++)
        {
            string dayName = string.Empty;
            if (i == 0 + (currentDay - shift))
            {
                dayName = I2.Loc.ScriptLocalization.Get("TODAY");
            }
            else if(i == 1 + (currentDay - shift))
            {
                dayName = I2.Loc.ScriptLocalization.Get("TOMORROW");
            }
            else
            {
                // Other slots are numbered from the uncapped GetDayShift, one lower while just
                // looking: with shift 0, slot 4 reads BONUS 5, or BONUS 4 when justLooking.
                dayName = baseDayText + " " + (i + 1 + gs.DailyBonusPreferences.GetDayShift() - (Singleton<DailyBonusPreferences>.Instance.justLooking ? 1 : 0));
            }

            dayTexts[i].text = dayName;

            if (i == currentDay - shift && !DailyBonusPreferences.Instance.justLooking)
            {
                dayGOs[i].StartAnimation();
                animatingDay = dayGOs[i];
            }
        }

        if (!DailyBonusPreferences.Instance.justLooking)
        {
            showingBigPicture = true;
            background2.GetComponent<SimpleAnimation>().StartAnimation();
            titleText.StartAnimation();
            bgGodRays.StartAnimation();
        }
        
        if (DailyBonusPreferences.Instance.justLooking)
        {
            claimButtonText.text = I2.Loc.ScriptLocalization.Get("CLOSE");
        }

        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.DailyBonus, 0, 0);

        // Focus stays empty during the intro so a press dismisses the intro instead of claiming;
        // HideBigPicture later focuses the claim button.
        if (!DailyBonusPreferences.Instance.justLooking)
            Controller.selectedGameObject = null;
        else
            Controller.selectedGameObject = claimButton;
    }
   
    void Update()
    {
        // Polled every frame; only pad button A dismisses the intro, and only while
        // showingBigPicture is true.
        if (showingBigPicture && Controller.Instance.IsEnabled && Controller.Instance.pad.isPressed(ControllerButtons.BUTA))
        {
            HideBigPicture();
        }
    }

    public void AcceptReward()
    {
        if (!DailyBonusPreferences.Instance.justLooking)
        {
            DailyBonusPreferences.Instance.GiveReward();
            animatingDay.StopAnimation();
        }

        MusicManager.Instance.PlayOneShotSound(MusicManager.SoundType.Click, 0, 0);
        // Cleared on every accept, so the next Show is a claiming presentation unless the flag is
        // set again before it.
        DailyBonusPreferences.Instance.justLooking = false;
        Hide();
    }

    public void HideBigPicture()
    {
        if (!DailyBonusPreferences.Instance.justLooking)
        {
            // Each intro animation is reversed rather than stopped, so the popup returns to its
            // resting layout before the claim button takes focus.
            animatingDay.ReverseAnimation();
            titleText.ReverseAnimation();
            bgGodRays.ReverseAnimation();
            background2.GetComponent<SimpleAnimation>().ReverseAnimation();

            DailyBonusPreferences.Instance.PlayRewardSound();

            showingBigPicture = false;
            Controller.selectedGameObject = claimButton;
        }
    }

    public void ChangeBG2State()
    {
        // Flips background2's active state, so two calls restore it.
        background2.SetActive(!background2.activeSelf);
    }
}
