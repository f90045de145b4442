/*
 * Drives the multiplayer in-game HUD: fuel slider with a blinking low-fuel warning, health bar,
 * team paint split bar, game timer, ping warning, nickname labels and a snapshot of the paint
 * camera. Start builds the snapshot texture, sets MultiplayerController.GUIInitialized and
 * launches the fuel blink coroutine. Each frame, Update attaches the 3D UI camera to the local car
 * once it exists, refreshes the paint bar from the team percentages and checks ping. Other scripts
 * push values through SetFuel, SetHealth and ActualizeGameTimerText, and the low-fuel state set in
 * SetFuel is read by the coroutine once per second.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using System;
using UnityEngine.SocialPlatforms;

public class MPGameGui : Singleton<MPGameGui>, IGameGui
{

    #region Variables

    public Text CountdownText
    {
        get
        {
            return countdownText;
        }
    }


    [SerializeField] Transform ui3DCameraTransform;
    [SerializeField] Text team1PercentText;
    [SerializeField] Text team2PercentText;
    [SerializeField] Text countdownText;
    [SerializeField] Text gameTimerText;

    /// <summary>
    /// Its components stay disabled until StartGame enables them, so the HUD intro plays only when
    /// the match begins.
    /// </summary>
    [SerializeField] PlayAnimation[] playHudAnimation;//Animator of countdown and hud appear

    public UiRevivePanel uiRevivePanel;

    public Camera snapCamera;
    public RenderTexture snapRenderTexture;
    public GameObject timeIsUpObject;
    public Image badInternetConnectionImage;

    #region FUEL
    [Header("*FUEL*")]
    [SerializeField] RectTransform fuelSlider;
    [SerializeField] RectTransform fuelSliderContainer;
    [SerializeField] Image fuelIcon;//get red when low fuel
    private bool lowFuel = false;
    /// <summary>
    /// Keeps FuelCheckCoroutine looping; clearing it ends the loop after the current one-second
    /// wait.
    /// </summary>
    private bool fuelWarningActive = false;
    #endregion FUEL

    #region HEALTH
    [Header("*HEALTH*")]
    [SerializeField] Image healthProgressBar;
    [SerializeField] RectTransform healthRectTransform;//health container
    [SerializeField] RectTransform healthIconRectTransform;//Icon of health on top of the line
    [SerializeField] Text healthText;
    [SerializeField] Animator healthIconAnimator;//Animator of health icon (trigger(Animation1 or Animation2) - activate animation)
    [SerializeField] Animator healthTextAnimator;//Animator of text (trigger - Start - activate animation)
    #endregion HEALTH

    #region PAINT
    [Header("*PAINT*")]
    [SerializeField] Text paintText1;
    [SerializeField] Text paintText2;
    [SerializeField] RectTransform paintLine;//Line on the ProgressBar
    [SerializeField] RectTransform paintRectTransform;//PaintProgressBar size (for the size of the line)
    [SerializeField] RectTransform paintIconRectTransform;
    [SerializeField] RectTransform paintText1RectTransform;
    [SerializeField] RectTransform paintText2RectTransform;
    [SerializeField] Image paintProgressBar;
    #endregion PAINT

    /// <summary>
    /// Seconds the ping warning must stay visible after it appears, so a brief spike does not make
    /// the image flicker.
    /// </summary>
    private float badInternetTimeout = 0;
    private float lastPercent;

    /// <summary>
    /// Holds a 1024x1024 copy of the last snapshot; the RenderSnapshot read size matches this
    /// texture.
    /// </summary>
    private PermanentTexture permanentTexture;

    #endregion Variables

    private void Start()
    {
        permanentTexture = new GameObject("PermanentTexture").AddComponent<PermanentTexture>();
        permanentTexture.texture = new Texture2D(1024, 1024, TextureFormat.RGB24, false);

        Singleton<MultiplayerController>.Instance.GUIInitialized = true;

        StartFuelWarningCheck();
        SetHealth(1.0f);
        // 50 gives both teams an even split before any team percentage arrives.
        SetPaint(50);

        uiRevivePanel.RegisterEventHandler();
    }
    /// <summary>
    /// Set once the camera has been attached, so the reparenting runs a single time rather than
    /// every frame.
    /// </summary>
    private bool isUi3DCameraParented = false;

    private void Update()
    {
        if (!isUi3DCameraParented && Singleton<MultiplayerController>.Instance.LocalCar != null)
        {
            isUi3DCameraParented = true;
            // The UI camera is placed at the car camera's origin with no local rotation, so it
            // follows that camera's view exactly.
            ui3DCameraTransform.parent = Singleton<MultiplayerController>.Instance.LocalCar.CarCamera.transform;
            ui3DCameraTransform.localPosition = Vector3.zero;
            ui3DCameraTransform.localRotation = Quaternion.identity;
        }

        UpdateTeamsPercent();
        CheckInternetConnection();
    }

    public void StartGame()
    {
        for (int i = 0; i < playHudAnimation.Length; i++)
        {
            playHudAnimation[i].enabled = true;
        }
    }

    void CheckInternetConnection()
    {
        if (badInternetTimeout > 0)
            badInternetTimeout -= Time.deltaTime;

        // Above 500 ms ping the warning shows and the 2 second hold restarts only when the image
        // turns on; it hides once ping is back down and the hold has run out.
        if (PhotonNetwork.GetPing() > 500)
        {
            if (!badInternetConnectionImage.enabled)
            {
                badInternetConnectionImage.enabled = true;
                badInternetTimeout = 2f;
            }
        }
        else
        {
            if (badInternetTimeout <= 0 && badInternetConnectionImage.enabled)
            {
                badInternetConnectionImage.enabled = false;
            }

        }
    }
    #region FUEL
    public void SetFuel(float percent)
    {

        // Moves the slider 15% of the way toward its target per call, so repeated calls ease it
        // there. The target maps 0..1 across the container around its centre, e.g. width 200:
        // percent 0 gives -100, 0.5 gives 0, 1 gives 100.
        float setX = Mathf.Lerp(fuelSlider.anchoredPosition.x, ((fuelSliderContainer.rect.width * percent) - (fuelSliderContainer.rect.width / 2.0f)), 0.15f);

        fuelSlider.anchoredPosition = new Vector2(setX, fuelSlider.anchoredPosition.y);

        // At exactly 0.27 neither branch runs, so the current low-fuel state is kept.
        if (lowFuel == false && percent < 0.27f)
        {

            lowFuel = true;

        }
        else if (lowFuel == true && percent > 0.27f)
        {

            lowFuel = false;
        }
    }
    #endregion FUEL

    private string percentString = "%";
    #region HEALTH
    public void SetHealth(float percent)
    {
        // Inverts the input before display: 0.25 becomes 0.75, and the SetHealth(1.0f) call in
        // Start gives an empty bar and "0%".
        percent = Mathf.Abs(percent - 1);

        healthProgressBar.fillAmount = percent;
        healthText.text = (percent * 100.0f).ToString("F0") + percentString;

        // The icon position is clamped to 10%..90% of the bar width so it stays inside the
        // container, while the fill and text use the unclamped value.
        float icP = percent;
        if (icP <= .1f)
            icP = .1f;
        else if (icP >= .9f)
            icP = .9f;

        healthIconRectTransform.localPosition = new Vector2(healthRectTransform.rect.width * icP, healthIconRectTransform.localPosition.y);

        // The animation is skipped at exactly 0 and 1, including the initial call from Start.
        if (percent < 1f && percent > 0)
            PlayHealthAnimation();
    }
    #endregion HEALTH

    #region CAMERA SNAPSHOT
    public void RenderSnapshot(int priority = 0)
    {
        snapCamera.orthographicSize = Singleton<MaskCamera>.Instance.maskCamera.orthographicSize;
        snapCamera.targetTexture = snapRenderTexture;
        snapCamera.Render();

        // ReadPixels copies from RenderTexture.active, so the snapshot texture is made active for
        // the read and the previous active texture restored afterward.
        RenderTexture old = RenderTexture.active;
        RenderTexture.active = snapRenderTexture;
        permanentTexture.texture.ReadPixels(new Rect(0, 0, 1024, 1024), 0, 0);
        permanentTexture.texture.Apply();
        RenderTexture.active = old;
    }
    #endregion

    public void UpdateBattery()
    {

    }

    #region OUT OF GAS TRIGGER
    public bool OutOfGasActive()
    {
        return Singleton<GameControllerManager>.Instance.GameController.CarScript.CurrentFuel <= 0.0f;
    }

    public void SetOutOfGasState(bool setActive)
    {
    }
    #endregion OUT OF GAS TRIGGER

    public bool LastSaveIsShowing()
    {
        return false;
    }

    #region PAINT
    public void UpdatePaint(float value)
    {

    }
    #endregion PAINT

    public GameObject[] nicknamesGO;

    /// <summary>
    /// Uses nicknamesGO as a pool: an entry without a parent is free. It is attached to the given
    /// parent at local height 1.8 + height, all its Text children get the name, and null is
    /// returned when every entry is in use.
    /// </summary>
    public GameObject SetNickname(Transform parent, string name, float height)
    {
        for (int i = 0; i < nicknamesGO.Length; i++)
        {
            if (nicknamesGO[i].transform.parent == null)
            {
                nicknamesGO[i].transform.parent = parent;
                nicknamesGO[i].transform.localPosition = new Vector3(0, 2.8f + height - 1f, 0);
                Text[] texts = nicknamesGO[i].GetComponentsInChildren<Text>();
                for (int n = 0; n < texts.Length; n++)
                {
                    texts[n].text = name;
                }
                return nicknamesGO[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Takes a 0..100 value for the local team; the left text shows the truncated value and the
    /// right its complement, e.g. 37.8 gives "37%" and "63%".
    /// </summary>
    public void SetPaint(float percent)
    {
        paintText1.text = ((int)percent).ToString() + percentString;
        paintText2.text = (100f - (int)percent).ToString() + percentString;

        percent /= 100f;

        paintProgressBar.fillAmount = percent;

        // Markers are clamped to 10%..90% of the bar so the texts keep room. With width 400 and
        // 0.37: line and icon at 148, left text at 74 (middle of the left part), right text at 148
        // + 126 = 274 (middle of the right part).
        float setP = percent;
        if (setP <= .1f)
            setP = .1f;
        else if (setP >= .9f)
            setP = .9f;

        paintLine.anchoredPosition = new Vector2(paintRectTransform.rect.width * setP, paintLine.anchoredPosition.y);
        paintIconRectTransform.anchoredPosition = new Vector2(paintRectTransform.rect.width * setP, paintIconRectTransform.anchoredPosition.y);
        paintText1RectTransform.anchoredPosition = new Vector2(paintRectTransform.rect.width * setP / 2, paintText1RectTransform.anchoredPosition.y);
        paintText2RectTransform.anchoredPosition = new Vector2(paintRectTransform.rect.width * setP + paintRectTransform.rect.width * (1f - setP) / 2, paintText2RectTransform.anchoredPosition.y);
    }

    #region FUEL
    private IEnumerator FuelCheckCoroutine()//blink low fuel warning
    {
        while (fuelWarningActive)
        {
            if (GameStateManager.gamePaused == false)
            {
                // While fuel is low the icon alternates each second, with the warning sound played
                // on each switch to red, so it sounds every two seconds. Paused ticks change
                // nothing.
                if (lowFuel == true)
                {
                    if (fuelIcon.color == Color.red)
                    {
                        fuelIcon.color = Color.white;
                    }
                    else
                    {
                        Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.LowGas);
                        fuelIcon.color = Color.red;
                    }
                }
                else
                {
                    fuelIcon.color = Color.white;
                }

            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void StartFuelWarningCheck()
    {
        fuelWarningActive = true;
        StartCoroutine(FuelCheckCoroutine());
    }

    public void StopFuelWarningCheck()
    {
        fuelWarningActive = false;
    }
    #endregion FUEL

    #region HEALTH
    private void PlayHealthAnimation()
    {
        // Random.Range with int bounds excludes the maximum, so the trigger is "Animation1" or
        // "Animation2".
        healthIconAnimator.SetTrigger("Animation" + UnityEngine.Random.Range(1, 3));
        healthTextAnimator.SetTrigger("Start");
    }
    #endregion HEALTH
    /// <summary>
    /// Last team values seen, so SetPaint runs only on frames where either value changed.
    /// </summary>
    private float team1Percent;
    private float team2Percent;


    public void UpdateTeamsPercent()
    {

        bool updated = false;
        if (team1Percent != Singleton<MultiplayerController>.Instance.Team1Percent)
        {

            team1Percent = Singleton<MultiplayerController>.Instance.Team1Percent;

            updated = true;
        }
        if (team2Percent != Singleton<MultiplayerController>.Instance.Team2Percent)
        {

            team2Percent = Singleton<MultiplayerController>.Instance.Team2Percent;
            updated = true;
        }

        if (updated == true)
            SetPaint(Singleton<MultiplayerData>.Instance.localTeam == 1 ? Singleton<MultiplayerController>.Instance.Team1Percent : Singleton<MultiplayerController>.Instance.Team2Percent);
    }

    public void ActualizeGameTimerText(int time)
    {
        // time is in seconds, e.g. 125 gives "2:05". In the final five seconds the countdown text
        // turns red and shows the seconds left, and it is hidden at zero.
        int m = time / 60;
        int s = time % 60;
        gameTimerText.text = m + ":" + s.ToString("00");
        if (m <= 0 && s < 6)
        {
            CountdownText.color = Color.red;
            CountdownText.text = s.ToString();


            if (s <= 0)
            {
                CountdownText.enabled = false;
            }
            else
            {
                CountdownText.enabled = true;
            }
        }

    }

    [HideInInspector]
    public bool runGameTimerUpdate = true;

    public void TmpQuitGame()
    {
        Singleton<MultiplayerController>.Instance.StopGame();
    }
}
