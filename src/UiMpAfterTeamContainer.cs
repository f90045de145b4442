using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One team's side of the multiplayer results: two players, the paint share and the trophy cup.
/// </summary>
public class UiMpAfterTeamContainer : MonoBehaviour
{
    public Text paintText;
    public Text cupText;
    public Animator cupAnimator;
    public ParticleSystem winnersCupParticle;
    public ParticleSystem losersCupParticle;

    public Image carImage1;
    public GameObject carImage1Light1;
    public GameObject carImage1Light2;
    public Text nick1;
    public GameObject disconnect1;
    public Image crownImage1;

    public Image carImage2;
    public GameObject carImage2Light1;
    public GameObject carImage2Light2;
    public Text nick2;
    public GameObject disconnect2;
    public Image crownImage2;

    /// <summary>
    /// Indexed by crown type minus 1.
    /// </summary>
    public Sprite[] crownSprites;
}
