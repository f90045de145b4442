/*
 * Drives one power-up slot in the HUD: each frame it reads the running power-ups and shows,
 * refreshes or hides an icon and a whole-second countdown. In multiplayer the slot takes the
 * power-up at position index among those in PowerUpManager.activePowerUps that belong to a chosen
 * team. Otherwise it mirrors the single result of GetActivePowerUps. The isActive and currentType
 * fields remember what the slot last showed, so a type change restarts the display and a duration
 * at or below zero hides it.
 */
using UnityEngine;

public class UiPowerUp : MonoBehaviour {
    public int index;
    public bool isLocalTeam;
    public bool isMultiplayer = true;
    /// <summary>
    /// PowerUpType.Count serves as the no-power-up value, both here and in the data read each
    /// frame.
    /// </summary>
    private PowerUpType currentType = PowerUpType.Count;
    private bool isActive = false;
    public Sprite CopFreezer;
    public Sprite CopTime;
    public Sprite Micromachine;
    public Sprite BrushUP;
    public Sprite SuperSwitch;
    public Sprite CashOMagnet;
    public Sprite Turbo;
    public Sprite Invisible;
    public UnityEngine.UI.Image icon;
    public UnityEngine.UI.Text timeLabel;
    public Animation animation;
    public GameObject container;

    // Use this for initialization
    void Start () {
	container.SetActive (false);
	}

    // Update is called once per frame
    void Update()
    {
        if (isMultiplayer)
        {
            // Teams are numbered 1 and 2, and a slot not for the local team shows the other one;
            // for example, local team 1 gives team 2.
            int team = Singleton<MultiplayerData>.Instance.localTeam;
            if (!isLocalTeam)
            {
                if (Singleton<MultiplayerData>.Instance.localTeam == 1)
                {
                    team = 2;
                }
                else
                {
                    team = 1;
                }
            }

            // teamCounter counts only entries of the chosen team, so index 0 matches that team's
            // first running power-up even if entries of the other team come before it.
            int teamCounter = 0;
            bool foundInThisSlot = false;
            if (Singleton<PowerUpManager>.Instance.activePowerUps != null)
            {
                for (int i = 0; i < Singleton<PowerUpManager>.Instance.activePowerUps.Count; i++)
                {
                    if (Singleton<PowerUpManager>.Instance.activePowerUps[i].team == team)
                    {
                        teamCounter++;
                        if (index == teamCounter - 1)
                        {
                            foundInThisSlot = true;
                            PowerUpManager.RunningPuData puData = Singleton<PowerUpManager>.Instance.activePowerUps[i];
                            // A different type in the same slot clears isActive, so the next block
                            // sets up the icon and type again.
                            if (isActive && puData.type != PowerUpType.Count && currentType != puData.type)
                            {
                                isActive = false;
                            }
                            if (!isActive && puData.type != PowerUpType.Count && puData.actualDuration > 0)
                            {
                                currentType = puData.type;
                                isActive = true;
                                container.SetActive(true);
                                SetIcon(puData.type);
                            }
                            if (isActive && puData.actualDuration > 0)
                            {
                                // The cast truncates, so 4.7 seconds left shows as 4.
                                timeLabel.text = ((int)puData.actualDuration).ToString();
                            }
                            if (isActive && puData.actualDuration<=0)
                            {
                                isActive = false;
                                container.SetActive(false);
                            }
                        }
                    }
                }
            }
            // No entry matched this slot, for example when the team has fewer running power-ups
            // than index + 1, so a shown slot is hidden.
            if (!foundInThisSlot)
            {
                if (isActive)
                {
                    isActive = false;
                    container.SetActive(false);
                }
            }
        }
        else
        {
            PowerUpManager.PuReturn powerUpData = Singleton<PowerUpManager>.Instance.GetActivePowerUps();

            if (isActive && powerUpData.type != PowerUpType.Count && currentType != powerUpData.type)
            {
                isActive = false;
            }
            if (!isActive && powerUpData.type != PowerUpType.Count && powerUpData.duration > 0)
            {
                currentType = powerUpData.type;
                isActive = true;
                container.SetActive(true);
                SetIcon(powerUpData.type);
                // The pop-in animation is played here in the single-player branch when a new
                // power-up appears.
                animation.Play();
            }
            if (isActive && powerUpData.duration > 0)
            {
                timeLabel.text = ((int)powerUpData.duration).ToString();
            }
            if (isActive && powerUpData.duration <= 0)
            {
                isActive = false;
                container.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps a type to its inspector sprite; a type without a case, such as Count, leaves the
    /// current sprite unchanged.
    /// </summary>
    void SetIcon(PowerUpType type) {
        switch (type) {
            case PowerUpType.BrushUP:
            icon.sprite = BrushUP;
            break;
            case PowerUpType.CashOMagnet:
            icon.sprite = CashOMagnet;
            break;
            case PowerUpType.CopFreezer:
            icon.sprite = CopFreezer;
            break;
            case PowerUpType.CopTime:
            icon.sprite = CopTime;
            break;
            case PowerUpType.Invisible:
            icon.sprite = Invisible;
            break;
            case PowerUpType.Micromachine:
            icon.sprite = Micromachine;
            break;
            case PowerUpType.SuperSwitch:
            icon.sprite = SuperSwitch;
            break;
            case PowerUpType.Turbo:
            icon.sprite = Turbo;
            break;
        }
    }
}
