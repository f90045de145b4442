/*
 * Rebuilds the rows from AchievementsPreferences on each activation and after each claim,
 * destroying the old ones. The pad focus goes to the first shown Claim button or, when none is
 * shown, to the main bar's back button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row per achievement, made from an inactive template with the children "Meters" and "Reward"
/// (Text), "Claim" (Button), "Claimed" and "Locked". An unlocked achievement is claimed with its
/// Claim button.
/// </summary>
public class UiScreenAchievements : UiScreen
{
    public GameObject rowPrefab;
    public Transform content;
    public float rowSpacing = 120f;

    private List<GameObject> rows = new List<GameObject>();

    protected override void ScreenActivation()
    {
        // Every milestone the meters driven have reached is unlocked before the list is shown.
        while (Singleton<AchievementsPreferences>.Instance.CheckAchievements() != null)
        {
        }
        ShowRows();
    }

    protected override void ScreenDeactivation()
    {
        ClearRows();
    }

    public override void SelectFocusOnScreen()
    {
        for (int i = 0; i < rows.Count; i++)
        {
            // Each row needs a child named Claim; otherwise Find returns null and gameObject
            // throws.
            GameObject claim = rows[i].transform.Find("Claim").gameObject;
            if (claim.activeSelf)
            {
                Controller.selectedGameObject = claim;
                return;
            }
        }
        Controller.selectedGameObject = Singleton<UiManagerMenu>.Instance.uiMainBar.buttonBack;
    }

    public void ExecuteButtonClaim(int achievementIndex)
    {
        Singleton<AchievementsPreferences>.Instance.ClaimCompletedAchievement(achievementIndex);
        // The claim is saved before the rows are rebuilt from the new states.
        Singleton<GameSettings>.Instance.SaveAll();
        // The rebuilt row shows Claimed instead of its button, so the focus moves to the next
        // claimable row.
        ShowRows();
        SelectFocusOnScreen();
    }

    private void ShowRows()
    {
        ClearRows();
        List<AchievementSettings> achievements = Singleton<AchievementsPreferences>.Instance.achievementSettings;
        for (int i = 0; i < achievements.Count; i++)
        {
            AchievementSettings achievement = achievements[i];
            GameObject row = Instantiate(rowPrefab, content);
            row.name = "Achievement" + (i + 1);
            row.SetActive(true);
            // Rows run downward from the content origin: with spacing 120 the third row sits at y
            // -240.
            row.transform.localPosition = new Vector3(0f, -i * rowSpacing, 0f);
            row.transform.Find("Meters").GetComponent<Text>().text = Functions.GetMetersFormat(achievement.unlockMeters);
            row.transform.Find("Reward").GetComponent<Text>().text = achievement.GetRewardString();
            row.transform.Find("Claimed").gameObject.SetActive(achievement.state == AchievementState.claimed);
            row.transform.Find("Locked").gameObject.SetActive(achievement.state == AchievementState.locked);

            Button claim = row.transform.Find("Claim").GetComponent<Button>();
            claim.gameObject.SetActive(achievement.state == AchievementState.unlocked);
            // Copied into a per-row local so each listener claims its own achievement. The
            // listener passes achiID, not the list position i.
            int achievementIndex = achievement.achiID;
            claim.onClick.AddListener(delegate { ExecuteButtonClaim(achievementIndex); });

            rows.Add(row);
        }
    }

    private void ClearRows()
    {
        for (int i = 0; i < rows.Count; i++)
        {
            // Deactivated first because Destroy takes effect only at the end of the frame.
            rows[i].SetActive(false);
            Destroy(rows[i]);
        }
        rows.Clear();
    }
}
