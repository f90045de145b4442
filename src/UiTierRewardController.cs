/*
 * Fills the content list with one UiTierReward per tier for whichever of three leaderboards was
 * asked for last. Common and special tiers are fetched through Operations and cached in their
 * fields, and later loads reuse that cache unless freshData is true. shownLeaderboard records the
 * latest request, so an answer that arrives after the player has moved to another leaderboard is
 * cached but not drawn. Each load starts from an empty list: Clear destroys every row that
 * CreateTierReward recorded in tierRewards.
 */
using System.Collections.Generic;
using UnityEngine;
using WebAccount;

/// <summary>
/// Lists the reward tiers of the league on display, one UiTierReward per tier. The common and
/// special tiers come from the web service and are kept until fresh data is asked for; the
/// legendary tiers are the three crowns.
/// </summary>
public class UiTierRewardController : MonoBehaviour
{
    /// <summary>
    /// Legendary rows are ranks 1 up to this count, each drawn as a crown.
    /// </summary>
    const int CROWN_TIERS = 3;

    public UiTierReward tierRewardPrefab;
    public Transform content;

    /// <summary>
    /// Holds exactly the rows made by CreateTierReward, so Clear removes these and nothing else
    /// under content.
    /// </summary>
    List<UiTierReward> tierRewards = new List<UiTierReward>();
    List<Operations.RewardTier> commonTiers;
    List<Operations.RewardTier> specialTiers;
    /// <summary>
    /// Written at the start of every Load method and read by the fetch callbacks.
    /// </summary>
    UiScreenMpLeaderboard.LeaderboardType shownLeaderboard;

    public void LoadCommon(bool freshData)
    {
        shownLeaderboard = UiScreenMpLeaderboard.LeaderboardType.Common;
        if (freshData || commonTiers == null)
        {
            // Clearing before the request keeps the previous leaderboard's rows from showing while
            // the answer is pending. The callback ignores its error argument, and a null list
            // reaches Populate as a single no-reward row.
            Clear();
            Operations.GetInstance().CommonGetRewardTiers((e, l) =>
            {
                commonTiers = l;
                // A reply that lands after LoadSpecial or LoadLegendary has run is cached for the
                // next visit but not drawn over the other leaderboard.
                if (shownLeaderboard == UiScreenMpLeaderboard.LeaderboardType.Common)
                {
                    Populate(commonTiers);
                }
            });
        }
        else
        {
            Populate(commonTiers);
        }
    }

    public void LoadSpecial(bool freshData)
    {
        shownLeaderboard = UiScreenMpLeaderboard.LeaderboardType.Special;
        if (freshData || specialTiers == null)
        {
            Clear();
            Operations.GetInstance().SpecialGetRewardTiers((e, l) =>
            {
                specialTiers = l;
                if (shownLeaderboard == UiScreenMpLeaderboard.LeaderboardType.Special)
                {
                    Populate(specialTiers);
                }
            });
        }
        else
        {
            Populate(specialTiers);
        }
    }

    public void LoadLegendary()
    {
        shownLeaderboard = UiScreenMpLeaderboard.LeaderboardType.Legendary;
        // Crown tiers are fixed, so nothing is fetched or cached.
        Clear();
        for (int rank = 1; rank <= CROWN_TIERS; rank++)
        {
            UiTierReward tierReward = CreateTierReward();
            tierReward.SetRank(rank);
            // Each crown tier covers one rank only.
            tierReward.SetTierRanks(rank);
            tierReward.InitAsCrown(rank);
        }
    }

    void Clear()
    {
        for (int i = 0; i < tierRewards.Count; i++)
        {
            Destroy(tierRewards[i].gameObject);
        }
        tierRewards.Clear();
    }

    UiTierReward CreateTierReward()
    {
        UiTierReward tierReward = Instantiate(tierRewardPrefab);
        tierReward.transform.SetParent(content);
        // SetParent keeps the world transform, so the local scale is reset to fit the content's
        // scale.
        tierReward.transform.localScale = Vector3.one;
        tierRewards.Add(tierReward);
        return tierReward;
    }

    /// <summary>
    /// No tiers (or no answer) shows a single no-reward entry.
    /// </summary>
    void Populate(List<Operations.RewardTier> tiers)
    {
        Clear();
        if (tiers == null || tiers.Count == 0)
        {
            CreateTierReward().InitAsNoReward();
            return;
        }

        for (int i = 0; i < tiers.Count; i++)
        {
            UiTierReward tierReward = CreateTierReward();
            // The shown rank is the tier's position in the list, starting at 1, not its rankFrom.
            tierReward.SetRank(i + 1);
            // A tier covering ranks 4 to 10 shows the range, and one with both set to 4 shows just
            // 4.
            if (tiers[i].rankFrom == tiers[i].rankTo)
            {
                tierReward.SetTierRanks(tiers[i].rankFrom);
            }
            else
            {
                tierReward.SetTierRanks(tiers[i].rankFrom, tiers[i].rankTo);
            }
            InitReward(tierReward, tiers[i].reward);
        }
    }

    /// <summary>
    /// The reward has the "type_value1_value2" form of the round rewards (see MpRewardPopup); a
    /// skin's number starts at 1.
    /// </summary>
    void InitReward(UiTierReward tierReward, string reward)
    {
        // A null reward becomes an empty string, which splits into one empty part and falls to the
        // default case. For "skin_3_2", value1 is 3 and value2 is 2.
        string[] parts = (reward ?? string.Empty).Split('_');
        int value1 = 0;
        int value2 = 0;
        if (parts.Length > 1)
        {
            // A part that does not parse leaves its value at 0.
            int.TryParse(parts[1], out value1);
        }
        if (parts.Length > 2)
        {
            int.TryParse(parts[2], out value2);
        }

        switch (parts[0])
        {
            case "coins":
                tierReward.InitAsCoins(value1);
                break;
            case "blueprints":
                tierReward.InitAsBlueprints(value1);
                break;
            case "battery":
                tierReward.InitAsBattery(value1);
                break;
            case "batteryrefill":
                tierReward.InitAsBatteryRefill(value1);
                break;
            case "car":
                tierReward.InitAsCar(value1);
                break;
            case "skin":
                // The 1-based skin number becomes a 0-based index, so "skin_3_2" gives
                // InitAsCarSkin(3, 1).
                tierReward.InitAsCarSkin(value1, value2 - 1);
                break;
            case "nextcarunlock":
                tierReward.InitAsUnlockNextCar();
                break;
            default:
                // Any unknown type, or an empty reward, shows as no reward.
                tierReward.InitAsNoReward();
                break;
        }
    }
}
