/*
 * Fetches each league's board from the Operations service and fills a fixed set of line views. The
 * loading indicator shows from the request until the answer. A null answer leaves the lines as
 * they were, and ClearLeaderboards hides every line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WebAccount;

/// <summary>
/// The two small leaderboards of the multiplayer hub. Each panel shows the top rows of its league;
/// a player ranked below them takes the last row.
/// </summary>
public class UiLeaderboardControllerMini : MonoBehaviour
{
    [Serializable]
    public class Panel
    {
        public Text timeText;
        public GameObject loading;
        public UiLeaderboardLine[] lines;
    }

    public Panel panelCommon;
    public Panel panelSpecial;

    public void ClearLeaderboards()
    {
        Clear(panelCommon);
        Clear(panelSpecial);
    }

    public void LoadLeaderboardCommon()
    {
        panelCommon.loading.SetActive(true);
        // The callback's lines are copied into a new list; e is not read.
        Operations.GetInstance().GetCommonLeaderboard2(false, (e, l) =>
        {
            Populate(panelCommon, l == null ? null : new List<Operations.LeaderboardLine>(l));
        });
    }

    public void LoadLeaderboardSpecial()
    {
        panelSpecial.loading.SetActive(true);
        Operations.GetInstance().GetSpecialLeaderboard2(false, (e, l) =>
        {
            Populate(panelSpecial, l == null ? null : new List<Operations.LeaderboardLine>(l));
        });
    }

    void Clear(Panel panel)
    {
        for (int i = 0; i < panel.lines.Length; i++)
        {
            panel.lines[i].gameObject.SetActive(false);
        }
    }

    void Populate(Panel panel, List<Operations.LeaderboardLine> l)
    {
        panel.loading.SetActive(false);
        if (l == null)
        {
            return;
        }

        // -1 when the player is not in the list.
        int myIndex = l.FindIndex(x => x.player.id_player == LoginInfo.getInstance().GetPlayerID());
        for (int i = 0; i < panel.lines.Length; i++)
        {
            int index = (i == panel.lines.Length - 1 && myIndex > i) ? myIndex : i;
            // Lines past the end of a short list are hidden.
            panel.lines[i].gameObject.SetActive(index < l.Count);
            if (index < l.Count)
            {
                SetLine(panel.lines[i], l[index], index == myIndex);
            }
        }
    }

    void SetLine(UiLeaderboardLine line, Operations.LeaderboardLine lineData, bool isMe)
    {
        line.rank.text = lineData.rank + ".";
        line.name.text = lineData.player.nickname;
        line.cupsText.text = Functions.GetNumberFormat(lineData.score);
        // One chained assignment colours rank, name and cups alike.
        line.rank.color = line.cupsText.color = line.name.color = isMe ? line.colorMyName : Color.white;
        line.rankMoveNegative.SetActive(false);
        line.rankMovePositive.SetActive(false);

        CarSettings car = GameSettings.Instance.CarPreferences.carSettings[lineData.carIndex];
        // The server's carIndex and skinIndex index the local car settings; skinIndex -1 takes the
        // car's base sprite.
        line.carImage.sprite = lineData.skinIndex == -1 ? car.uiSprite : car.skinSettings[lineData.skinIndex].uiSprite;

        int crownType;
        bool hasCrown = MultiplayerData.Instance.HasCrown(lineData.player.id_player, out crownType);
        line.crownSprite.gameObject.SetActive(hasCrown);
        if (hasCrown)
        {
            // Crown types count from 1, so type 1 uses crowns[0].
            line.crownSprite.sprite = line.crowns[crownType - 1];
        }
    }
}
