/*
 * Holds the Inspector references for one leaderboard row, which the controller fills with rank,
 * name, score, car sprite, arrows, stripe and crown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiLeaderboardLine : MonoBehaviour
{
    public Text rank;
    public Image carImage;
    public Text name;

    public Text cupsText;
    public GameObject rankMovePositive;
    public GameObject rankMoveNegative;
    public Text rankMovePositiveValue;
    public Text rankMoveNegativeValue;

    public GameObject background;
    public Image crownSprite;
    public Color colorMyName;
    public Sprite[] crowns;
}
