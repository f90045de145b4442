/*
 * Drives a car that wanders the nav mesh between random points until a tagged collision turns it
 * into a free rigidbody that is then shrunk and destroyed. Awake caches the renderers and the
 * wheel and lean transforms that Update and UpdateWheels use each frame. Update runs the base
 * snapshot check and stops or resumes the agent with the game's pause state. It then either roams
 * or times the derail. Lean and front-wheel steering come from the change in heading between
 * frames, scaled by the speed GetVelocity derives from the position history Update fills.
 * OnCollisionEnter clears runUpdate, and nothing shown sets it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathfindingRandomRoam : SimpleCar
{
    [HideInInspector]
    public NavMeshAgent nmAgent;
    [HideInInspector]
    public float nmAgentOrigSpeed;
    private Rigidbody myRigidbody;
    public GameObject myObjectCollider;
    public ScaleObject scaler;
    public ParticleSystem particleBurst;
    public ParticleSystem smokeParticles;

    private Vector3 driveDirection;
    /// <summary>
    /// Seconds spent in the derail branch; it is only advanced once the rigidbody is non-kinematic,
    /// and drives the 1.5 s and 3 s thresholds in Update.
    /// </summary>
    private float derailTimer;
    private AudioSource audioSource;
    /// <summary>
    /// Lean angle in degrees for this frame, clamped to plus or minus maxLeanAngle;
    /// currentAngularSpeed below is its smoothed copy used to steer the front wheels.
    /// </summary>
    private float angularSpeed;
    private float currentAngularSpeed;

    /// <summary>
    /// Lets Update call nmAgent.Stop and Resume once per pause transition rather than every frame.
    /// </summary>
    private bool sleeping;
    /// <summary>
    /// Keeps the smoke detach and destruction sequence from running again on later frames.
    /// </summary>
    private bool shouldDie;
    /// <summary>
    /// Taken from the first renderer's material and used by BlinkUpdate as the value it alternates
    /// with and finally restores.
    /// </summary>
    private float originalLight;
    private BoxCollider myCollider;
    /// <summary>
    /// Current roam destination; Start sets it to the car's own position, so the distance is 0 on
    /// the first roaming frame and a target is sampled at once.
    /// </summary>
    private Vector3 finalPosition;

    private int gridUpdateFrame;

    /// <summary>
    /// Holds at most the last three positions, so GetVelocity averages over two frame steps.
    /// </summary>
    List<Vector3> posHistory = new List<Vector3>();
    Vector3 lastForward = Vector3.zero;

    public int minTime = 1;
    public int maxTime = 5;

    private bool runUpdate = true;

    void Awake()
    {
        // Must run first so myTransform is set before Start and Update read it.
        BaseAwake();
        nmAgent = GetComponent<NavMeshAgent>();
        myRigidbody = GetComponent<Rigidbody>();
        // The true argument includes inactive children.
        myCachedRenderers = myGraphicsParent.GetComponentsInChildren<MeshRenderer>(true);
        // This keyword is set on the shared material of the first renderer, so it reaches every
        // renderer using that material.
        myCachedRenderers[0].sharedMaterial.EnableKeyword("SHADOWRT_ON");

        for (int i = 0; i < myCachedRenderers.Length; i++)
        {
            // Reading material gives each renderer its own material instance; _Lerp starts at 1
            // and ColorizeCoroutine later lowers it to 0.
            myCachedRenderers[i].material.SetFloat("_Lerp", 1f);
        }

        originalLight = myCachedRenderers[0].material.GetFloat("_LightAtten");
        // These transforms must be found here, because Update and UpdateWheels use them every
        // frame.
        SwitchGraphicsTransforms(myGraphicsParent.transform);
        myCollider = GetComponent<BoxCollider>();
        nmAgentOrigSpeed = nmAgent.speed;
    }

    private void SwitchGraphicsTransforms(Transform graphicsParent)
    {
        myLeanPivot = graphicsParent.FindChild("Pivot");
        wheelFLPivot = graphicsParent.FindChild("WheelFLPivot");
        wheelFRPivot = graphicsParent.FindChild("WheelFRPivot");
        wheelsRear = graphicsParent.FindChild("WheelsRear");

        // UpdateWheels tests only wheelsRear for null before using these front wheel transforms.
        wheelFL = wheelFLPivot.FindChild("WheelFL");
        wheelFR = wheelFRPivot.FindChild("WheelFR");


    }

    // Use this for initialization
    void Start()
    {
        finalPosition = myTransform.position;
        StartParticles();

        audioSource = GetComponent<AudioSource>();
        // Clip and volume come from the same sound entry, looked up twice.
        audioSource.clip = Singleton<MusicManager>.Instance.GetSound(MusicManager.SoundType.CivilRoamingEngine).audioClip;
        audioSource.volume = Singleton<MusicManager>.Instance.GetSound(MusicManager.SoundType.CivilRoamingEngine).volume;
        audioSource.loop = true;
        audioSource.Play();
    }

    // Update is called once per frame
    void Update()
    {
        BaseUpdate();

        // Muting follows the pause flag every frame, even before the game has started.
        audioSource.mute = GameStateManager.gamePaused;

        if (GameStateManager.gamePaused || !GameStateManager.gameStarted)
        {
            if (!sleeping)
            {
                sleeping = true;
                nmAgent.Stop();
            }
            return;
        }
        else if (sleeping)
        {
            sleeping = false;
            nmAgent.Resume();
        }

        if (runUpdate)
        {
            // Once within 2 units of the target, a new target is sampled. The random point lies
            // within 60 units of the world origin, not of the car, and is snapped to area mask 1
            // of the nav mesh; a point that does not snap is drawn again the next frame.
            Vector3 diff = finalPosition - myTransform.position;
            if (diff.magnitude < 2f)
            {
                Vector3 pos =  UnityEngine.Random.insideUnitSphere * 60f;
                NavMeshHit hit;
                if (NavMesh.SamplePosition(pos, out hit, 60f, 1))
                {
                    finalPosition = hit.position;
                    nmAgent.SetDestination(finalPosition);
                }
            }

            // Refreshes the grid only on every third roaming frame. Resetting the counter to 0
            // keeps it small; frames 1 and 2 skip and frame 3 updates. No grid update happens once
            // the car has derailed.
            if (++gridUpdateFrame % 3 == 0) {
                gridUpdateFrame = 0;
                BaseUpdateGrid();
            }
        }
        else if (!myRigidbody.isKinematic) {
            if (derailTimer < 1.5f)
            {
                derailTimer += Time.deltaTime;
            }
            else
            {
                derailTimer += Time.deltaTime;
                // After the first 1.5 s the car dies as soon as it nearly stops or at the latest
                // after 3 s. For example, if it settles at 2.1 s it dies then, and if it is still
                // sliding it dies at 3 s.
                if (myRigidbody.velocity.magnitude < .05f || derailTimer > 3f)
                {
                    if (!shouldDie)
                    {
                        smokeParticles.enableEmission = false;
                        // Detached so the smoke survives the car's destruction half a second later
                        // and fades out over its own 2 seconds.
                        smokeParticles.transform.parent = null;
                        Destroy(smokeParticles.gameObject, 2f);
                        
                        shouldDie = true;
                        scaler.Scale(myTransform.localScale, Vector3.zero, false);
                        Destroy(gameObject, .5f);
                    }
                }
            }
        }

        // Projects the previous frame's forward 10 units ahead into local space; the sign of its x
        // tells on which side of the current heading it lay.
        Vector3 relativeDirection = transform.InverseTransformPoint(transform.position + lastForward * 10f);
        // Angle turned since last frame times speed times deltaTime, signed by that side and
        // clamped. For example, 10 degrees at speed 6 and deltaTime 0.02 gives 1.2 degrees, well
        // inside the default limit of 5. GetVelocity here still sees the history from before this
        // frame's Add.
        angularSpeed = Mathf.Clamp(Vector3.Angle(myTransform.forward, lastForward) * -1 * Mathf.Sign(relativeDirection.x) * GetVelocity().magnitude * Time.deltaTime, -maxLeanAngle, maxLeanAngle);
        myLeanPivot.localRotation = Quaternion.Euler(0f, 0f, angularSpeed);

        posHistory.Add(myTransform.position);

        if (posHistory.Count > 3)
        {
            posHistory.RemoveAt(0);
        }

        this.lastForward = myTransform.forward;
        UpdateWheels();
    }

    private void UpdateWheels()
    {

        // Without rear wheels the car skips all wheel spin and steering.
        if (wheelsRear == null)
        {

            return;
        }

        // Speed times Rad2Deg is applied per frame with no deltaTime, so 2 units per second spins
        // the wheels about 114.6 degrees each frame.
        float rotSpeed = GetVelocity().magnitude * Mathf.Rad2Deg;
        wheelsRear.Rotate(rotSpeed, 0f, 0f, Space.Self);
        wheelFL.Rotate(rotSpeed, 0f, 0f);
        wheelFR.Rotate(rotSpeed, 0f, 0f);
        // Moves 20% of the way toward the lean angle each frame, so the steering trails the lean.
        currentAngularSpeed = Mathf.Lerp(currentAngularSpeed, angularSpeed, 0.2f);
        // Resetting to identity before rotating makes the steer angle absolute instead of adding
        // up over frames.
        wheelFLPivot.localRotation = Quaternion.identity;
        wheelFLPivot.Rotate(0f, currentAngularSpeed, 0f, Space.Self);
        wheelFRPivot.localRotation = Quaternion.identity;
        wheelFRPivot.Rotate(0f, currentAngularSpeed, 0f, Space.Self);
    }

    public Vector3 GetVelocity()
    {
        // This averages the moves between the up to three entries of posHistory, per second. It
        // returns the zero vector while the history holds fewer than two.
        Vector3 avgVelocity = Vector3.zero;

        if (posHistory.Count > 1)
        {
            for (int i = 1; i < posHistory.Count; i++)
            {
                avgVelocity += posHistory[i] - posHistory[i - 1];
            }

            // Divides the summed moves by the number of steps times the current frame's deltaTime.
            // With x positions 0, 0.1 and 0.3 and deltaTime 0.02, this gives 0.3 / 0.04 = 7.5
            // units per second.
            avgVelocity /= (posHistory.Count - 1) * Time.deltaTime;

        }

        return avgVelocity;

    }


    void CollisionWithPlayer()
    {
        // SetParticlesFriendly sets particlesFriendly, so this whole reaction happens only once
        // unless the flag is cleared again.
        if (!particlesFriendly)
        {
            SetParticlesFriendly();
            if (myObjectCollider != null) {
                myObjectCollider.tag = "ObjectCollider";
            }
            Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.Colorize, 0f, 0f);
			// Both coroutines run side by side: one fades _Lerp and the other flashes _LightAtten.
			StartCoroutine(ColorizeCoroutine());
            StartCoroutine(BlinkUpdate());
            particleBurst.Emit(1);
        }
    }

    IEnumerator ColorizeCoroutine()
    {
        float t = 0;

        while (true)
        {
            if (t >= 1f)
            {
                for (int i = 0; i < myCachedRenderers.Length; i++)
                {
                    myCachedRenderers[i].material.SetFloat("_Lerp", 0);
                }
                yield break;
            }
            else
            {

                for (int i = 0; i < myCachedRenderers.Length; i++)
                {
                    myCachedRenderers[i].material.SetFloat("_Lerp", 1f - t);
                }

            }
            // t rises three times as fast as real time, so _Lerp falls from 1 to 0 over about a
            // third of a second and is then set exactly to 0.
            t += Time.deltaTime * 3f;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    IEnumerator BlinkUpdate()
    {
        int count = 0;
        bool change = false;
        // After a 0.3 s delay, ten toggles 0.2 s apart alternate 0.8 and originalLight, starting
        // with 0.8. The loop lasts about 2 s and then restores originalLight.
        yield return new WaitForSeconds(.3f);
        while (count++ < 10)
        {
            for (int i = 0; i < myCachedRenderers.Length; i++)
            {
                myCachedRenderers[i].material.SetFloat("_LightAtten", change ? originalLight : .8f);
            }
            change = !change;
            yield return new WaitForSeconds(.2f);
        }

        for (int i = 0; i < myCachedRenderers.Length; i++)
        {
            myCachedRenderers[i].material.SetFloat("_LightAtten", originalLight);
        }
    }

    void OnCollisionEnter(Collision c)
    {
        if (c.collider.gameObject.CompareTag("Player") || c.collider.gameObject.CompareTag("Enemy") || c.collider.gameObject.CompareTag("Civil"))
        {

            // Leaves the roaming branch; Update then only runs the derail timer.
            runUpdate = false;
            // The agent is disabled so it no longer positions the car and the rigidbody's physics
            // takes over.
            nmAgent.enabled = false;
            myRigidbody.constraints = RigidbodyConstraints.None;
            StopParticles();
            smokeParticles.enableEmission = true;
            // Turning off kinematic both lets the force below act and opens the derail branch in
            // Update.
            myRigidbody.isKinematic = false;

            // Pushes with 250 along the reversed normal of the first contact at its point. Later
            // tagged collisions push again, and derailTimer is not reset.
            myRigidbody.AddForceAtPosition(-c.contacts[0].normal * 250f, c.contacts[0].point);
        }
    }


}
