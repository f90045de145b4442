/*
 * Shows one of three leaderboards (common, special and legendary) as rows of a grid, each row made
 * from a prefab under the content object. Every public Load call runs Clear first. It then starts
 * a coroutine that either redraws that category's cached list after a short wait, or asks
 * Operations for the list, trims it around the local player and caches it. Populating walks the
 * list in order, inserts a separator after the top ten when the player ranks low, stripes
 * alternate rows, and highlights the player's row and scrolls to it. The loadCount counter shared
 * by Clear and the server callbacks makes only the latest load draw rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WebAccount;
using static WebAccount.Operations;

public class UiLeaderboardController : MonoBehaviour
{
    /// <summary>
    /// Height of every grid cell; Update pairs it with the viewport width so each row spans the
    /// visible width.
    /// </summary>
    private const float ROW_HEIGHT = 63f;

    public UiLeaderboardLine uiLeaderboardLinePrefab;
    public GameObject leaderboardSeparatorPrefab;
    public RectTransform viewport;
    public GameObject content;
    /// <summary>
    /// Its cell size is set once in Update, and rows and the separator become its children in the
    /// order they are parented, which is their on-screen order.
    /// </summary>
    public GridLayoutGroup contentGrid;
    /// <summary>
    /// Moved to the local player's row when that row is built.
    /// </summary>
    public UiScrollRectSnap scrollRectSnap;
    /// <summary>
    /// Shown while a load is pending; hidden when rows are built or when the server returns a null
    /// list.
    /// </summary>
    public GameObject loading;

    /// <summary>
    /// Rows built by the latest load, created lazily by the load coroutines and emptied by Clear,
    /// which also destroys their objects.
    /// </summary>
    private List<UiLeaderboardLine> lines;
    /// <summary>
    /// Number of rows built so far in the current populate; its parity picks the row stripe, so
    /// each load resets it to 0.
    /// </summary>
    private int rows;
    /// <summary>
    /// Only the last separator made is kept here, and Clear destroys that one.
    /// </summary>
    private GameObject separatorObject;
    /// <summary>
    /// Cached trimmed lists, one per category. A non-empty cache skips the server on that
    /// category's next load, and ClearData sets them back to null to force a refetch.
    /// </summary>
    private List<CommonLeaderboardLine> commonData;
    private List<SpecialLeaderboardLine> specialData;
    private List<LegendaryLeaderboardLine> legendaryData;
    /// <summary>
    /// Stays true until Update sees a laid-out viewport, so the grid is sized only once.
    /// </summary>
    private bool shouldSetGrid = true;
    /// <summary>
    /// Raised by every Clear; each load captures its value so that a server reply from an earlier
    /// load can tell it is stale.
    /// </summary>
    private int loadCount;
    /// <summary>
    /// False from Clear until a populate finishes, and still false after a null server reply.
    /// </summary>
    public bool isLoaded { get; private set; }

    /// <summary>
    /// Rank of the local player in the last list trimmed or populated, or 0 when the player is not
    /// in it.
    /// </summary>
    public int myRank { get; private set; }

    // Update is called once per frame
    private void Update()
    {
        // Before layout runs the viewport width is 0, so the check repeats each frame until it is
        // positive; a width of 400 then gives 400 by 63 cells.
        if (shouldSetGrid)
        {
            if(viewport.rect.width>0)
            {

                contentGrid.cellSize = new Vector2(viewport.rect.width, ROW_HEIGHT);
                shouldSetGrid = false;
            }
        }
    }
    /// <summary>
    /// Drops the three cached lists without touching the rows on screen, so each category's next
    /// load asks the server again.
    /// </summary>
    public void ClearData()
    {
        if (commonData != null)
        {
            commonData.Clear();
            commonData = null;
        }
        if (specialData != null)
        {
            specialData.Clear();
            specialData = null;
        }
        if (legendaryData != null)
        {
            legendaryData.Clear();
            legendaryData = null;
        }
    }

    /// <summary>
    /// Destroys the shown rows and the separator but keeps the cached lists. Every Load call runs
    /// this first, so rows from the previous category never stay on screen, and a load still
    /// waiting or asking the server builds nothing.
    /// </summary>
    public void Clear()
    {
        // The load callbacks compare their captured count with this field, so raising it makes any
        // earlier reply return without drawing; StopAllCoroutines ends a cached load still in its
        // wait.
        loadCount++;
        StopAllCoroutines();
        isLoaded = false;
        if (lines != null)
        {
            for (int i = 0; i < lines.Count; ++i)
            {
                Destroy(lines[i].gameObject);
            }
            lines.Clear();
        }
        if (separatorObject != null)
            Destroy(separatorObject);
    }

    #region COMMON

    /// <summary>
    /// Clear has to run before the coroutine starts: its StopAllCoroutines would otherwise stop the
    /// new coroutine, and the coroutine must capture the already raised loadCount.
    /// </summary>
    public void LoadLeaderboardCommon()
    {
        Clear();
        StartCoroutine(IE_LoadLeaderboardCommon());
    }

    /// <summary>
    /// A cached list that is non-empty is rebuilt after a 0.3 second wait. Otherwise the server
    /// list is requested, and the rows are built in the callback. A null list in the callback
    /// builds nothing and takes the loading sign away.
    /// </summary>
    IEnumerator IE_LoadLeaderboardCommon()
    {
        // Captured after Clear's increment, so only this load's reply still matches loadCount.
        int load = loadCount;
        if (lines == null)
        {
            lines = new List<UiLeaderboardLine>();
        }
        // Reset so the first row built sees rows equal to 0 and gets no stripe.
        rows = 0;

        loading.SetActive(true);
        isLoaded = false;

        if (commonData != null && commonData.Count > 0)
        {
            yield return new WaitForSeconds(0.3f);
            PopulateCommonLeaderboard(commonData);

        }
        else
        {
            // The callback's first argument is not read; only whether the list is null decides
            // between drawing rows and hiding the loading sign.
            Operations.GetInstance().GetCommonLeaderboard2(false, (e, l) =>
            {
                if (load != loadCount)
                {
                    return;
                }
                if (l != null)
                {
                    // The trimmed list is cached rather than the full reply, so later cached loads
                    // show the same window of rows.
                    commonData = new List<CommonLeaderboardLine>(CutDataCommon(l));
                    PopulateCommonLeaderboard(commonData);
                }
                else
                {
                    loading.SetActive(false);
                }
            }
            );
        }
    }
    /// <summary>
    /// Lists of 35 rows or fewer, and null, come back as given. Longer lists are cut around the
    /// local player's index, found by id, with the last match winning. No match (-1) or an index
    /// under 10 keeps the first 20 rows, and 10 to 19 keeps the first 30. At 20 or more, indices 0
    /// to 9 are kept plus the player's index ±10; index 50 keeps 0-9 and 40-60, 31 rows. myRank is
    /// the player's rank when found in a long list, else 0.
    /// </summary>
    private List<CommonLeaderboardLine> CutDataCommon(List<CommonLeaderboardLine> l)
    {
        if (l != null)
        {
            int myPlaceInTop = -1;
            myRank = 0;
            if (l.Count > 35)
            {
                for (int i = 0; i < l.Count; i++)
                {
                    CommonLeaderboardLine lineD = l[i];
                    if (lineD.player.id_player == LoginInfo.getInstance().GetPlayerID())
                    {
                        myPlaceInTop = i;
                        myRank = lineD.rank;
                    }
                }
                //showing
                List<CommonLeaderboardLine> tempL = new List<CommonLeaderboardLine>();

                for (int i = 0; i < l.Count; i++)
                {
                    if (myPlaceInTop < 10)
                    {
                        if (i < 20)
                        {
                            tempL.Add(l[i]);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if (myPlaceInTop < 20)
                    {
                        if (i < 30)
                        {
                            tempL.Add(l[i]);
                        }
                        else
                        {
                            break;
                        }

                    }
                    else if (myPlaceInTop >= 20)
                    {
                        // Close to the end of the list the +10 bound passes the last index, so
                        // fewer window rows are kept; index 55 of 60 keeps 45-59.
                        if ((i >= myPlaceInTop - 10 && i <= myPlaceInTop + 10) || i <= 9)
                        {
                            tempL.Add(l[i]);
                        }
                    }
                }
                return tempL;
            }
            else
            {
                return l;
            }
        }
        return l;
    }

    /// <summary>
    /// Builds every row of the list in order, then hides the loading sign and sets isLoaded. A null
    /// list does nothing, and the loading sign stays shown.
    /// </summary>
    void PopulateCommonLeaderboard(List<CommonLeaderboardLine> l)
    {

        if (l != null)
        {
            // A first pass finds the player's index and rank, so the separator rule below knows
            // where the player sits.
            int myPlaceInTop = -1;
            int counter = 0;
            int prevRank = 0;
            bool isOverTopTen = true;
            myRank = 0;

            for (int i = 0; i < l.Count; i++)
            {
                CommonLeaderboardLine lineD = l[i];
                if (lineD.player.id_player == LoginInfo.getInstance().GetPlayerID())
                {
                    myPlaceInTop = i;
                    myRank = lineD.rank;
                }
            }
            while (counter < l.Count)
            {
                CommonLeaderboardLine lineData = l[counter];
                // When the player is found ranked 20 or better, no separator is drawn; the flag is
                // checked on every pass but can only turn false.
                if ((myPlaceInTop > -1) && (l[myPlaceInTop].rank <= 20))
                {
                    isOverTopTen = false;
                }
                // prevRank starts at 0, so the separator goes before the first row ranked above 10
                // whose previous row was ranked 10 or less, or before the very first row if that
                // row is already above 10. For rows ranked 1 to 10 and then 41 to 61, it lands
                // between 10 and 41.
                if (isOverTopTen && prevRank <= 10 && lineData.rank > 10)
                {
                    // Parented before the next row is made, so it sits between those two rows in
                    // the grid's child order.
                    separatorObject = Instantiate(leaderboardSeparatorPrefab);
                    Transform transform = separatorObject.transform;
                    transform.SetParent(content.transform);
                    transform.localScale = new Vector3(1f, 1f, 1f);
                }

                if (lineData.player.id_player == LoginInfo.getInstance().GetPlayerID())
                {
                    CreateLeaderboardLine(lineData, true);
                }
                else
                {
                    CreateLeaderboardLine(lineData, false);
                }
                // Raised after the row is built, so CreateLeaderboardLine sees 0 for the first
                // row, 1 for the second, and so on.
                rows++;
                prevRank = lineData.rank;
                counter++;
            }
            loading.SetActive(false);
            isLoaded = true;
        }
    }

    /// <summary>
    /// Makes a row from the prefab under the content grid, fills it and adds it to lines so that
    /// Clear can destroy it. Only the player's row reads the common progress value from
    /// MultiplayerData and makes the scroll snap move to it.
    /// </summary>
    private void CreateLeaderboardLine(CommonLeaderboardLine lineData, bool isMe)
    {

        var progress = 0;

        if (isMe)
        {
            progress = MultiplayerData.Instance.leaderboardProgressCommon;
        }

        UiLeaderboardLine line = Instantiate(uiLeaderboardLinePrefab);
        Transform transform = line.transform;
        transform.SetParent(content.transform);
        // SetParent keeps the world scale by changing localScale, so the scale is set back to 1
        // here.
        transform.localScale = new Vector3(1f, 1f, 1f);

        SetLeaderboardLine(line, lineData, isMe, progress);

        lines.Add(line);

        // Odd row counts, that is the second, fourth and later rows, show the background stripe.
        if (rows % 2 > 0)
        {
            line.background.SetActive(true);
        }
        else
        {
            line.background.SetActive(false);
        }

        if (isMe)
        {
            scrollRectSnap.LerpTo(transform);
        }
    }

    private void SetLeaderboardLine(UiLeaderboardLine line, CommonLeaderboardLine lineData, bool isMe, int progress)
    {
        // The rank gets a trailing dot, so rank 7 shows "7.".
        line.rank.text = lineData.rank + ".";
        line.name.text = lineData.player.nickname;
        line.cupsText.text = Functions.GetNumberFormat(lineData.score);

        if (isMe)
        {
            // The player's row takes colorMyName on all three texts; other rows are set to white
            // with both arrows hidden, so no highlight stays from the prefab.
            line.rank.color = line.cupsText.color = line.name.color = line.colorMyName;

            // The sign of progress picks the arrow: 3 shows "+3" on the positive arrow, -2 shows
            // "-2" on the negative one since ToString keeps the minus, and 0 hides both.
            switch (progress)
            {
                case 0:
                    line.rankMoveNegative.SetActive(false);
                    line.rankMovePositive.SetActive(false);
                    break;
                case var prog when (prog > 0):
                    line.rankMoveNegative.SetActive(false);
                    line.rankMovePositive.SetActive(true);
                    line.rankMovePositiveValue.text = "+" + progress;
                    break;
                case var prog when (prog < 0):
                    line.rankMoveNegative.SetActive(true);
                    line.rankMovePositive.SetActive(false);
                    line.rankMoveNegativeValue.text = progress.ToString();
                    break;
                default:
                    break;
            }
        }
        else
        {
            line.rank.color = line.cupsText.color = line.name.color = Color.white;
            line.rankMoveNegative.SetActive(false);
            line.rankMovePositive.SetActive(false);
        }

        // A skinIndex of -1 selects the car's base sprite; any other value indexes into that car's
        // skin list.
        if (lineData.skinIndex == -1)
        {
            line.carImage.sprite = GameSettings.Instance.CarPreferences.carSettings[lineData.carIndex].uiSprite;
        }
        else
        {
            line.carImage.sprite = GameSettings.Instance.CarPreferences.carSettings[lineData.carIndex].skinSettings[lineData.skinIndex].uiSprite;
        }
        SetCrown(line, lineData.player.id_player);
    }
    #endregion
    #region SPECIAL
    /// <summary>
    /// Same flow as the common board, using specialData and GetSpecialLeaderboard2; Clear again has
    /// to come first.
    /// </summary>
    public void LoadLeaderboardSpecial()
    {
        Clear();
        StartCoroutine(IE_LoadLeaderboardSpecial());
    }

    /// <summary>
    /// As for the common board, a non-empty cached list is drawn after 0.3 seconds; otherwise the
    /// server reply is checked against loadCount, then trimmed, cached and drawn.
    /// </summary>
    IEnumerator IE_LoadLeaderboardSpecial()
    {
        int load = loadCount;
        if (lines == null)
        {
            lines = new List<UiLeaderboardLine>();
        }
        rows = 0;

        loading.SetActive(true);
        isLoaded = false;

        if (specialData != null && specialData.Count > 0)
        {
            yield return new WaitForSeconds(0.3f);
            PopulateSpecialLeaderboard(specialData);
        }
        else
        {

            Operations.GetInstance().GetSpecialLeaderboard2(false, (e, l) =>
            {
                // A reply to a load that a later Clear has replaced stops here and builds nothing.
                if (load != loadCount)
                {
                    return;
                }
                if (l != null)
                {
                    specialData = new List<SpecialLeaderboardLine>(CutDataSpecial(l));
                    PopulateSpecialLeaderboard(specialData);
                }
                else
                {
                    loading.SetActive(false);
                }
            }
            );
        }
    }
    /// <summary>
    /// Applies the common trimming rule to special lines: over 35 rows, the player's index picks
    /// the first 20, the first 30, or the top ten plus the index ±10.
    /// </summary>
    private List<SpecialLeaderboardLine> CutDataSpecial(List<SpecialLeaderboardLine> l)
    {
        if (l != null)
        {
            int myPlaceInTop = -1;
            myRank = 0;
            if (l.Count > 35)
            {
                for (int i = 0; i < l.Count; i++)
                {
                    SpecialLeaderboardLine lineD = l[i];
                    if (lineD.player.id_player == LoginInfo.getInstance().GetPlayerID())
                    {
                        myPlaceInTop = i;
                        myRank = lineD.rank;
                    }
                }
                //showing
                List<SpecialLeaderboardLine> tempL = new List<SpecialLeaderboardLine>();

                for (int i = 0; i < l.Count; i++)
                {
                    if (myPlaceInTop < 10)
                    {
                        if (i < 20)
                        {
                            tempL.Add(l[i]);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if (myPlaceInTop < 20)
                    {
                        if (i < 30)
                        {
                            tempL.Add(l[i]);
                        }
                        else
                        {
                            break;
                        }

                    }
                    else if (myPlaceInTop >= 20)
                    {
                        if ((i >= myPlaceInTop - 10 && i <= myPlaceInTop + 10) || i <= 9)
                        {
                            tempL.Add(l[i]);
                        }
                    }
                }
                return tempL;
            }
            else
            {
                return l;
            }
        }
        return l;
    }
    /// <summary>
    /// Same two passes as the common board: find the player, then build rows with a separator after
    /// rank 10 unless the player ranks 20 or better.
    /// </summary>
    void PopulateSpecialLeaderboard(List<SpecialLeaderboardLine> l)
    {

        if (l != null)
        {
            int myPlaceInTop = -1;
            int counter = 0;
            int prevRank = 0;
            bool isOverTopTen = true;
            myRank = 0;

            for (int i = 0; i < l.Count; i++)
            {
                SpecialLeaderboardLine lineD = l[i];
                if (lineD.player.id_player == LoginInfo.getInstance().GetPlayerID())
                {
                    myPlaceInTop = i;
                    myRank = lineD.rank;
                }
            }
            while (counter < l.Count)
            {
                SpecialLeaderboardLine lineData = l[counter];
                if ((myPlaceInTop > -1) && (l[myPlaceInTop].rank <= 20))
                {
                    isOverTopTen = false;
                }
                // With prevRank starting at 0, this fires once, at the step from rank 10 or less
                // to above 10.
                if (isOverTopTen && prevRank <= 10 && lineData.rank > 10)
                {
                    separatorObject = Instantiate(leaderboardSeparatorPrefab);
                    Transform transform = separatorObject.transform;
                    transform.SetParent(content.transform);
                    transform.localScale = new Vector3(1f, 1f, 1f);
                }

                if (lineData.player.id_player == LoginInfo.getInstance().GetPlayerID())
                {
                    CreateLeaderboardLine(lineData, true);
                }
                else
                {
                    CreateLeaderboardLine(lineData, false);
                }
                // Raised after the row is built, which keeps the stripe pattern starting
                // unstriped.
                rows++;
                prevRank = lineData.rank;
                counter++;
            }
            loading.SetActive(false);
            isLoaded = true;

        }

    }
    /// <summary>
    /// Builds a special row; only the player's row reads leaderboardProgressSpecial and is scrolled
    /// to.
    /// </summary>
    private void CreateLeaderboardLine(SpecialLeaderboardLine lineData, bool isMe)
    {

        var progress = 0;

        if (isMe)
        {
            progress = MultiplayerData.Instance.leaderboardProgressSpecial;
        }

        UiLeaderboardLine line = Instantiate(uiLeaderboardLinePrefab);
        Transform transform = line.transform;
        transform.SetParent(content.transform);
        transform.localScale = new Vector3(1f, 1f, 1f);

        SetLeaderboardLine(line, lineData, isMe, progress);

        lines.Add(line);

        // The stripe alternates with the rows count kept by the populate loop.
        if (rows % 2 > 0)
        {
            line.background.SetActive(true);
        }
        else
        {
            line.background.SetActive(false);
        }

        if (isMe)
        {
            scrollRectSnap.LerpTo(transform);
        }
    }

    /// <summary>
    /// Fills a special row the same way as the common one: rank with a dot, nickname, formatted
    /// score, highlight and arrows for the player, car or skin sprite, crown.
    /// </summary>
    private void SetLeaderboardLine(UiLeaderboardLine line, SpecialLeaderboardLine lineData, bool isMe, int progress)
    {
        line.rank.text = lineData.rank + ".";
        line.name.text = lineData.player.nickname;
        line.cupsText.text = Functions.GetNumberFormat(lineData.score);

        if (isMe)
        {
            line.rank.color = line.cupsText.color = line.name.color = line.colorMyName;

            switch (progress)
            {
                case 0:
                    line.rankMoveNegative.SetActive(false);
                    line.rankMovePositive.SetActive(false);
                    break;
                case var prog when (prog > 0):
                    line.rankMoveNegative.SetActive(false);
                    line.rankMovePositive.SetActive(true);
                    line.rankMovePositiveValue.text = "+" + progress;
                    break;
                case var prog when (prog < 0):
                    line.rankMoveNegative.SetActive(true);
                    line.rankMovePositive.SetActive(false);
                    line.rankMoveNegativeValue.text = progress.ToString();
                    break;
                default:
                    break;
            }
        }
        else
        {
            line.rank.color = line.cupsText.color = line.name.color = Color.white;
            line.rankMoveNegative.SetActive(false);
            line.rankMovePositive.SetActive(false);
        }

        // A skinIndex of -1 picks the base car sprite; any other value picks a skin sprite of that
        // car.
        if (lineData.skinIndex == -1)
        {
            line.carImage.sprite = GameSettings.Instance.CarPreferences.carSettings[lineData.carIndex].uiSprite;
        }
        else
        {
            line.carImage.sprite = GameSettings.Instance.CarPreferences.carSettings[lineData.carIndex].skinSettings[lineData.skinIndex].uiSprite;
        }

        SetCrown(line, lineData.player.id_player);
    }
    #endregion

    #region LEGENDARY

    /// <summary>
    /// Same flow as the other boards, using legendaryData and GetLegendaryLeaderboard2, with Clear
    /// first.
    /// </summary>
    public void LoadLeaderboardLegendary()
    {
        Clear();
        StartCoroutine(IE_LoadLeaderboardLegendary());
    }

    /// <summary>
    /// A non-empty cache is redrawn after 0.3 seconds; otherwise the reply from Operations is
    /// trimmed, cached in legendaryData and drawn.
    /// </summary>
    IEnumerator IE_LoadLeaderboardLegendary()
    {
        int load = loadCount;
        if (lines == null)
        {
            lines = new List<UiLeaderboardLine>();
        }
        rows = 0;

        loading.SetActive(true);
        isLoaded = false;

        if (legendaryData != null && legendaryData.Count > 0)
        {
            yield return new WaitForSeconds(0.3f);
            PopulateLegendaryLeaderboard(legendaryData);

        }
        else
        {
            Operations.GetInstance().GetLegendaryLeaderboard2(false, (e, l) =>
            {
                // Replies that arrive after another Load has raised loadCount are ignored.
                if (load != loadCount)
                {
                    return;
                }
                if (l != null)
                {
                    legendaryData = new List<LegendaryLeaderboardLine>(CutDataLegendary(l));
                    PopulateLegendaryLeaderboard(legendaryData);
                }
                else
                {
                    loading.SetActive(false);
                }
            }
            );
        }
    }
    /// <summary>
    /// Applies the same trimming rule to legendary lines; a list of 36 rows with the player at
    /// index 25 keeps 0-9 and 15-35.
    /// </summary>
    private List<LegendaryLeaderboardLine> CutDataLegendary(List<LegendaryLeaderboardLine> l)
    {
        if (l != null)
        {
            int myPlaceInTop = -1;
            myRank = 0;

            if (l.Count > 35)
            {
                for (int i = 0; i < l.Count; i++)
                {
                    LegendaryLeaderboardLine lineD = l[i];
                    if (lineD.player.id_player == LoginInfo.getInstance().GetPlayerID())
                    {
                        myPlaceInTop = i;
                        myRank = lineD.rank;
                    }
                }
                //showing
                List<LegendaryLeaderboardLine> tempL = new List<LegendaryLeaderboardLine>();

                for (int i = 0; i < l.Count; i++)
                {
                    if (myPlaceInTop < 10)
                    {
                        if (i < 20)
                        {
                            tempL.Add(l[i]);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else if (myPlaceInTop < 20)
                    {
                        if (i < 30)
                        {
                            tempL.Add(l[i]);
                        }
                        else
                        {
                            break;
                        }

                    }
                    else if (myPlaceInTop >= 20)
                    {
                        if ((i >= myPlaceInTop - 10 && i <= myPlaceInTop + 10) || i <= 9)
                        {
                            tempL.Add(l[i]);
                        }
                    }
                }
                return tempL;
            }
            else
            {
                return l;
            }
        }
        return l;
    }

    /// <summary>
    /// Same two passes as the other boards; the player's rank of 20 or better suppresses the
    /// separator.
    /// </summary>
    void PopulateLegendaryLeaderboard(List<LegendaryLeaderboardLine> l)
    {

        if (l != null)
        {
            int myPlaceInTop = -1;
            int counter = 0;
            int prevRank = 0;
            bool isOverTopTen = true;
            myRank = 0;

            for (int i = 0; i < l.Count; i++)
            {
                LegendaryLeaderboardLine lineD = l[i];
                if (lineD.player.id_player == LoginInfo.getInstance().GetPlayerID())
                {
                    myPlaceInTop = i;
                    myRank = lineD.rank;
                }
            }
            while (counter < l.Count)
            {
                LegendaryLeaderboardLine lineData = l[counter];
                if ((myPlaceInTop > -1) && (l[myPlaceInTop].rank <= 20))
                {
                    isOverTopTen = false;
                }
                // The separator marks the jump from the top ten to lower ranks in a trimmed list.
                if (isOverTopTen && prevRank <= 10 && lineData.rank > 10)
                {
                    separatorObject = Instantiate(leaderboardSeparatorPrefab);
                    Transform transform = separatorObject.transform;
                    transform.SetParent(content.transform);
                    transform.localScale = new Vector3(1f, 1f, 1f);
                }

                if (lineData.player.id_player == LoginInfo.getInstance().GetPlayerID())
                {
                    CreateLeaderboardLine(lineData, true);
                }
                else
                {
                    CreateLeaderboardLine(lineData, false);
                }
                rows++;
                prevRank = lineData.rank;
                counter++;
            }
            loading.SetActive(false);
            isLoaded = true;
        }
    }

    /// <summary>
    /// Builds a legendary row; only the player's row reads leaderboardProgressLegendary and is
    /// scrolled to.
    /// </summary>
    private void CreateLeaderboardLine(LegendaryLeaderboardLine lineData, bool isMe)
    {

        var progress = 0;

        if (isMe)
        {
            progress = MultiplayerData.Instance.leaderboardProgressLegendary;
        }

        UiLeaderboardLine line = Instantiate(uiLeaderboardLinePrefab);
        Transform transform = line.transform;
        transform.SetParent(content.transform);
        transform.localScale = new Vector3(1f, 1f, 1f);

        SetLeaderboardLine(line, lineData, isMe, progress);

        lines.Add(line);

        // Second, fourth and later rows get the background stripe.
        if (rows % 2 > 0)
        {
            line.background.SetActive(true);
        }
        else
        {
            line.background.SetActive(false);
        }

        if (isMe)
        {
            scrollRectSnap.LerpTo(transform);
        }
    }

    /// <summary>
    /// Fills a legendary row the same way as the other kinds, ending with the crown lookup.
    /// </summary>
    private void SetLeaderboardLine(UiLeaderboardLine line, LegendaryLeaderboardLine lineData, bool isMe, int progress)
    {
        line.rank.text = lineData.rank + ".";
        line.name.text = lineData.player.nickname;
        line.cupsText.text = Functions.GetNumberFormat(lineData.score);

        if (isMe)
        {
            line.rank.color = line.cupsText.color = line.name.color = line.colorMyName;

            switch (progress)
            {
                case 0:
                    line.rankMoveNegative.SetActive(false);
                    line.rankMovePositive.SetActive(false);
                    break;
                case var prog when (prog > 0):
                    line.rankMoveNegative.SetActive(false);
                    line.rankMovePositive.SetActive(true);
                    line.rankMovePositiveValue.text = "+" + progress;
                    break;
                case var prog when (prog < 0):
                    line.rankMoveNegative.SetActive(true);
                    line.rankMovePositive.SetActive(false);
                    line.rankMoveNegativeValue.text = progress.ToString();
                    break;
                default:
                    break;
            }
        }
        else
        {
            line.rank.color = line.cupsText.color = line.name.color = Color.white;
            line.rankMoveNegative.SetActive(false);
            line.rankMovePositive.SetActive(false);
        }

        // A skinIndex of -1 means no skin, so the base car sprite is used.
        if (lineData.skinIndex == -1)
        {
            line.carImage.sprite = GameSettings.Instance.CarPreferences.carSettings[lineData.carIndex].uiSprite;
        }
        else
        {
            line.carImage.sprite = GameSettings.Instance.CarPreferences.carSettings[lineData.carIndex].skinSettings[lineData.skinIndex].uiSprite;
        }

        SetCrown(line, lineData.player.id_player);
    }
    #endregion
    /// <summary>
    /// Searches MultiplayerData.playersWithCrown for the row's player; a null array leaves no
    /// crown. The first match with crownType 3 or less shows crowns[crownType - 1], so type 1 uses
    /// crowns[0] and type 3 uses crowns[2]. A match with a higher type is skipped and the search
    /// goes on.
    /// </summary>
    private void SetCrown(UiLeaderboardLine line, int playerID)
    {
        // Hidden first, so a row without a matching entry shows no crown.
        line.crownSprite.gameObject.SetActive(false);

        MultiplayerData data = MultiplayerData.Instance;

        if (data.playersWithCrown != null)
        {
            for (int i = 0; i < data.playersWithCrown.Length; i++)
            {
                if (playerID == data.playersWithCrown[i].playerID)
                {
                    if (data.playersWithCrown[i].crownType <= 3)
                    {
                        line.crownSprite.gameObject.SetActive(true);
                        line.crownSprite.sprite = line.crowns[data.playersWithCrown[i].crownType - 1];
                        break;
                    }
                }
            }
        }
    }
}
