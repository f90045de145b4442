using System.Collections;
using UnityEngine;
using Ads;

/// <summary>
/// Rewarded videos and interstitials. callVideo carries no context, so the reward is chosen by
/// where it is called from: the last-save screen in a ride, the multiplayer results, or else the
/// energy refill popup.
/// </summary>
public class AdsController : Singleton<AdsController>
{
    private enum VideoPlace
    {
        EnergyRefill,
        LastSave,
        MpAfter
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public bool rewardedVideosReady
    {
        get { return VideoNetwork.videoReady; }
    }

    public void initSponsorPay()
    {
        VideoNetwork.Request();
    }

    public void RequestRewardedSponsorPayWithDelay(float delay)
    {
        StartCoroutine(IE_Request(delay));
    }

    public void requestInterstitialSponsorPay()
    {
        VideoNetwork.Request();
        if (VideoNetwork.interstitialReady)
        {
            VideoNetwork.ShowInterstitial();
        }
    }

    public void callVideo()
    {
        VideoPlace place = VideoPlace.EnergyRefill;
        if (Singleton<UiLoader>.Instance.sceneLoaded == SceneType.Game)
        {
            place = VideoPlace.LastSave;
        }
        else if (!Singleton<UiManagerMenu>.IsNull && Singleton<UiManagerMenu>.Instance.CurrentScreen == UiManagerMenu.Screens.MpAfter)
        {
            place = VideoPlace.MpAfter;
        }
        StartCoroutine(IE_ShowVideo(place));
    }

    private IEnumerator IE_Request(float delay)
    {
        yield return new WaitForSeconds(delay);
        VideoNetwork.Request();
    }

    private IEnumerator IE_ShowVideo(VideoPlace place)
    {
        // The video plays on the next frame, once the caller has hidden its popup or screen.
        yield return null;
        VideoNetwork.Show(delegate (bool watched)
        {
            if (watched)
            {
                GiveReward(place);
            }
            else
            {
                VideoFailed(place);
            }
        });
    }

    private void GiveReward(VideoPlace place)
    {
        if (place == VideoPlace.LastSave)
        {
            // The same continue as the last-save screen's others: fuel, health, resume.
            GameController gameController = Singleton<GameController>.Instance;
            gameController.CarScript.AddFuel(30 + 0.3f * Singleton<AchievementsPreferences>.Instance.GetAchievementValue(AchievementType.lastSaveFuelBonus));
            gameController.CarScript.AddHealth(1);
            gameController.ResumeGame();
            gameController.carCamera.SetZoom(1);
        }
        else if (place == VideoPlace.MpAfter)
        {
            Singleton<UiManagerMenu>.Instance.uiScreenMpAfter.DoubleReward();
        }
        else
        {
            Singleton<GameSettings>.Instance.AddBattery(1);
            Singleton<GameSettings>.Instance.SaveAll();
        }
    }

    private void VideoFailed(VideoPlace place)
    {
        if (place == VideoPlace.LastSave)
        {
            // The screen is already hidden with the game paused: the ride ends as on giving up.
            GameController gameController = Singleton<GameController>.Instance;
            gameController.lastSaveUsed = false;
            gameController.ResumeGame();
            gameController.carCamera.SetZoom(1);
            gameController.SetGameOver(false);
        }
        else if (place == VideoPlace.MpAfter)
        {
            Singleton<UiManagerMenu>.Instance.uiScreenMpAfter.VideoFailed();
        }
    }
}
