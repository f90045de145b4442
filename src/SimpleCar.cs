/*
 * Base for the traffic and roaming cars: it caches the transform, controls the brush particles and
 * holds the wheel and lean transforms that subclasses fill in. BaseAwake must run before the other
 * helpers, because they read myTransform. BaseUpdate fires a single snapshot when the car first
 * rises above 0.5 in height. BaseUpdateGrid sends the car's position, a 5 by 5 size and the
 * friendly flag to MaskCamera.UpdateGrid.
 */
using UnityEngine;

public class SimpleCar : MonoBehaviour
{
    protected Transform myTransform;

    public Transform MyTransform
    {
        get
        {

            return myTransform;
        }
    }

    public ParticleSystem brushParticles;
    public GameObject myGraphicsParent;
    protected bool particlesFriendly;

    public bool ParticlesFriendly
    {
        get
        {
            return particlesFriendly;
        }
        set
        {
            particlesFriendly = value;
        }

    }

    protected MeshRenderer[] myCachedRenderers;

    protected Transform myLeanPivot;
    protected Transform wheelFL;
    protected Transform wheelFR;
    protected Transform wheelFLPivot;
    protected Transform wheelFRPivot;
    protected Transform wheelsRear;

    /// <summary>
    /// Set on the first snapshot and never cleared here, so each car triggers at most one snapshot.
    /// </summary>
    private bool alreadySnapped;

    [HideInInspector]
    public float originalCarSpeed;
    public float carSpeed = 3f;
    public float maxLeanAngle = 5f;

    protected  void BaseAwake()
    {
        myTransform = transform;
        originalCarSpeed = carSpeed;
    }

    protected void BaseUpdate()
    {
        CheckIfShouldTakeASnapshot();
    }

    private void CheckIfShouldTakeASnapshot()
    {
        if (Singleton<GameControllerManager>.Instance.GameController.SnapshotsEnabled) {
            // A car already above 0.5 when snapshots become enabled still triggers on that frame.
            if (myTransform.position.y > .5f && !alreadySnapped)
            {
                alreadySnapped = true;
                Singleton<GameController>.Instance.CarScript.anyCarInAir = true;

                // An active qualifying powerup turns the snapshot into the combo type; otherwise
                // it is the tumbling type.
                if (Singleton<GameController>.Instance.CarScript.IsAnyPowerupWorthSnapshotActive())
                {
                    Singleton<GuiManager>.Instance.GameGui.RenderSnapshot((int)GuiManager.SnapshotType.Combo);
                }
                else
                {
                    Singleton<GuiManager>.Instance.GameGui.RenderSnapshot((int)GuiManager.SnapshotType.Tumbling);
                }
            }
        }

    }

    protected void BaseUpdateGrid() {
        Singleton<MaskCamera>.Instance.UpdateGrid(myTransform.position, Vector2.one * 5f, particlesFriendly);
    }

    public virtual void RemoveCar()
    {
        StopParticles();
    }

    public void StartParticles()
    {
        brushParticles.enableEmission = true;
        brushParticles.Play();
    }

    public void StopParticles()
    {
        brushParticles.enableEmission = false;
    }

    public void SetParticlesFriendly()
    {
        // Clearing first removes particles already emitted in the old colour.
        brushParticles.Clear();
        brushParticles.startColor = Color.white;
        particlesFriendly = true;
    }

    public void SetParticlesEnemy()
    {
        brushParticles.Clear();
        brushParticles.startColor = Color.black;
        particlesFriendly = false;
    }

    protected void BaseOnTriggerEnter(Collider c)
    {
        if (c.CompareTag("Player"))
        {
            SetParticlesFriendly();
        }
    }

}
