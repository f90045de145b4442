/*
 * Moves a traffic car along a waypoint graph, curving between waypoints and driving the lean,
 * wheels and paint particles of the SimpleCar base class. SetStartWaypoint must run first: it
 * places the car, starts the engine sound and seeds nextWaypoint. Update then advances posDelta
 * each frame along the curve from prevWaypoint to nextWaypoint. Hitting a Player, Enemy or Civil
 * object ends path following and hands the car to physics; once it settles, it shrinks and is
 * destroyed. RemoveCar parks the car in the route controller's limbo, and ResetWaypointData clears
 * its route state for reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaypointCarFollow : SimpleCar
{
  /// <summary>
  /// Update moves the car only while this is set. SetStartWaypoint puts the car on nextWaypoint, so
  /// the arrival check can promote that waypoint to this field.
  /// </summary>
  private Waypoint prevWaypoint;
  /// <summary>
  /// Cleared by a crash or RemoveCar; Update then skips path following and handles only the
  /// post-crash physics.
  /// </summary>
  private bool runUpdate = true;
  private Waypoint nextWaypoint;
  public float actualCarSpeed;
  public float slowCarSpeed = 1.0f;
  public ScaleObject scaler;
  public ParticleSystem particleBurst;
  public ParticleSystem smokeParticles;
  [HideInInspector]
  public RouteController routeController;
  [HideInInspector]
  public int trafficID;
  /// <summary>
  /// Holds the last three frame positions, which GetVelocity uses.
  /// </summary>
  private List<Vector3> posHistory = new List<Vector3>();
  private Vector3 lastForward = Vector3.zero;
  /// <summary>
  /// Curve parameter from prevWaypoint toward nextWaypoint; it is reset to 0 on each arrival.
  /// </summary>
  private float posDelta;
  /// <summary>
  /// Branch index returned by GetNextWaypoint, used to pick the matching handle on prevWaypoint for
  /// the curve.
  /// </summary>
  private int newWPIndex;
  private Rigidbody myRigidbody;
  /// <summary>
  /// Seconds since the crash, counted up to 1.5 before the car may be removed.
  /// </summary>
  private float derailTimer;
  private float angularSpeed;
  private float currentAngularSpeed;
  /// <summary>
  /// Holds up to four of the most recently reached waypoints and is passed to GetNextWaypoint.
  /// </summary>
  private List<Waypoint> lastWaypointsList;
  private AudioSource audioSource;
  private BoxCollider trigger;
  private bool shouldDie;
  private float originalLight;
  private BoxCollider myCollider;
  private bool isNeutral;
  private int gridUpdateFrame;
  public bool IsNeutral
  {
    get { return isNeutral; }
    set { isNeutral = value; }
  }

  void Awake ()
  {
    BaseAwake();
    myRigidbody = GetComponent<Rigidbody>();
    lastWaypointsList = new List<Waypoint>();
    myCachedRenderers = myGraphicsParent.GetComponentsInChildren<MeshRenderer>(true);
    // The keyword is enabled on the shared material before the loop below accesses .material. The
    // per-renderer instances Unity creates from it therefore carry the keyword too.
    myCachedRenderers[0].sharedMaterial.EnableKeyword("SHADOWRT_ON");
    for (int i = 0; i < myCachedRenderers.Length; ++i)
    {
      // _Lerp starts at 1, the value DecolorizeCoroutine ends on and ColorizeCoroutine starts
      // from.
      myCachedRenderers[i].material.SetFloat("_Lerp", 1f);
    }
    // Kept so that BlinkUpdate can restore the light attenuation afterwards.
    originalLight = myCachedRenderers[0].material.GetFloat("_LightAtten");
    SwitchGraphicsTransforms(myGraphicsParent.transform);
    trigger = GetComponentInChildren<BoxCollider>();
    float changeFactor = Singleton<AchievementsPreferences>.Instance.GetAchievementValue(AchievementType.cisternColliderUpgrade);
    // Grows the trigger box by the achievement factor on each axis; for example, a factor of 0.5
    // turns size 2 into 3.
    trigger.size = trigger.size + trigger.size * changeFactor;
    myCollider = GetComponent<BoxCollider>();
  }

  /// <summary>
  /// Binds the base class's lean and wheel transforms to children found by name under the graphics
  /// parent.
  /// </summary>
  private void SwitchGraphicsTransforms (Transform graphicsParent)
  {
    myLeanPivot = graphicsParent.FindChild("Pivot");
    wheelFLPivot = graphicsParent.FindChild("WheelFLPivot");
    wheelFRPivot = graphicsParent.FindChild("WheelFRPivot");
    wheelsRear = graphicsParent.FindChild("WheelsRear");
    wheelFL = wheelFLPivot.FindChild("WheelFL");
    wheelFR = wheelFRPivot.FindChild("WheelFR");
  }

  public void SetStartWaypoint (Waypoint waypoint)
  {
    nextWaypoint = waypoint;
    Vector3 pos = nextWaypoint.GetPosition();
    pos.y = 0;
    myTransform.position = pos;

    // Faces the car toward the start waypoint's next waypoint, passing no history and keeping the
    // car level.
    Vector3 lookPos = nextWaypoint.GetNextWaypoint(out newWPIndex, null).GetPosition();
    myTransform.LookAt(new Vector3(lookPos.x, myTransform.position.y, lookPos.z));

    StartParticles();

    // The engine loop is set up here, and Update reads audioSource, so this method must run before
    // the first Update.
    audioSource = GetComponent<AudioSource>();
    audioSource.clip = Singleton<MusicManager>.Instance.GetSound(MusicManager.SoundType.CivilTrashEngine).audioClip;
    audioSource.volume = Singleton<MusicManager>.Instance.GetSound(MusicManager.SoundType.CivilTrashEngine).volume;
    audioSource.loop = true;
    audioSource.Play();
    posDelta = 0f;
  }

  private void Update ()
  {
    BaseUpdate();
    // Mute is refreshed before the pause check so that the engine goes silent while the game is
    // paused.
    audioSource.mute = GameStateManager.gamePaused;
    if (GameStateManager.gamePaused || !GameStateManager.gameStarted)
    {
      return;
    }
    if (runUpdate)
    {
      if (nextWaypoint != null)
      {
        Vector3 nextTarget = nextWaypoint.GetPosition();
        Vector3 toNextTarget = nextTarget - myTransform.position;
        Vector3 nextTargetLook = Vector3.zero;
        if (nextWaypoint.nextWaypoints != null && nextWaypoint.nextWaypoints.Count > 0)
        {
          nextTargetLook = nextWaypoint.nextWaypoints[0].GetPosition() - nextTarget;
        }
        // The car slows toward slowCarSpeed when both the remaining distance and the following leg
        // are under 2 units, as with tightly spaced waypoints. Otherwise it eases toward carSpeed,
        // closing about 5×deltaTime of the gap each frame.
        if (nextTargetLook != Vector3.zero && toNextTarget.magnitude < 2f && nextTargetLook.magnitude < 2f)
        {
          actualCarSpeed = Mathf.Lerp(actualCarSpeed, slowCarSpeed, Time.deltaTime * 5f);
        }
        else
        {
          actualCarSpeed = Mathf.Lerp(actualCarSpeed, carSpeed, Time.deltaTime * 5f);
        }
        Vector3 desiredForward = Vector3.zero;
        if (prevWaypoint != null)
        {
          // Position comes from the curve between prevWaypoint and nextTarget through the chosen
          // branch handle, which also yields desiredForward.
          myTransform.position = prevWaypoint.GetNextPosition(posDelta, prevWaypoint.handles[newWPIndex].position, nextTarget, out desiredForward);
          float dist = 0f;
          Vector3 d;
          // Approximates the curve length with 10 straight segments at parameter steps of 0.1, so
          // the car covers actualCarSpeed world units per second. For example, a 5-unit curve at
          // speed 2 advances posDelta by 0.4 per second.
          Vector3 previousPos = prevWaypoint.GetNextPosition(0, prevWaypoint.handles[newWPIndex].position, nextTarget, out d);
          for (int j = 1; j <= 10; ++j)
          {
            Vector3 nextPos = prevWaypoint.GetNextPosition(0.1f * j, prevWaypoint.handles[newWPIndex].position, nextTarget, out d);
            dist += Vector3.Distance(previousPos, nextPos);
            previousPos = nextPos;
          }
          posDelta += (Time.deltaTime / dist) * actualCarSpeed;
        }
        // Turns only part of the way toward desiredForward each frame by blending from the old
        // rotation, and uses the car's own height so it stays level.
        Quaternion lookRot = myTransform.rotation;
        myTransform.LookAt(new Vector3(myTransform.position.x + desiredForward.x * 0.1f, myTransform.position.y, myTransform.position.z + desiredForward.z * 0.1f));
        Quaternion newlookRot = myTransform.rotation;
        myTransform.rotation = Quaternion.Lerp(lookRot, newlookRot, Time.deltaTime * 5f);
        Vector3 posDifference = myTransform.position - nextWaypoint.GetPosition();
        // Within 0.3 units counts as arrival: the car records the waypoint and picks a successor.
        // With no successor, the car is removed and the route controller is asked for new traffic.
        if (posDifference.magnitude < 0.3f)
        {
          posDelta = 0f;
          AddLastWaypoint(nextWaypoint);
          Waypoint newNextWaypoint = nextWaypoint.GetNextWaypoint(out newWPIndex, lastWaypointsList);
          if (newNextWaypoint != null)
          {
            prevWaypoint = nextWaypoint;
            nextWaypoint = newNextWaypoint;
          }
          else
          {
            RemoveCar();
            routeController.PoolNewTraffic(false);
          }
        }
      }
      else
      {
        RemoveCar();
      }
      // The paint grid updates every third frame while the brush particles emit. The counter
      // resets only then, so it keeps counting while emission is off.
      if (++gridUpdateFrame % 3 == 0)
      {
        if (brushParticles.emission.enabled)
        {
          gridUpdateFrame = 0;
          BaseUpdateGrid();
        }
      }
      Vector3 relativePos = myTransform.InverseTransformPoint(myTransform.position + lastForward * 10f);

      // The lean is the angle between this frame's and last frame's forward, signed by the side
      // the old forward falls on and scaled by speed and deltaTime. For example, a 10° turn at 5
      // units/s with deltaTime 0.02 gives 1° before clamping.
      angularSpeed = Vector3.Angle(myTransform.forward, lastForward) * -1f * Mathf.Sign(relativePos.x) * GetVelocity().magnitude * Time.deltaTime;
      angularSpeed = Mathf.Clamp(angularSpeed, -maxLeanAngle, maxLeanAngle);
      myLeanPivot.localRotation = Quaternion.Euler(0f, 0f, angularSpeed);

      posHistory.Add(myTransform.position);
      if (posHistory.Count > 3)
      {
        posHistory.RemoveAt(0);
      }
      lastForward = myTransform.forward;
      UpdateWheels();      
    }
    else if (!myRigidbody.isKinematic)
    {
      // After a crash, the car waits 1.5 seconds and then for its speed to fall under 0.05. It
      // then detaches its smoke to die out within 2 seconds, shrinks, and is destroyed after 0.5
      // seconds; shouldDie stops this from repeating.
      if (derailTimer < 1.5f)
      {
        derailTimer = derailTimer + Time.deltaTime;
      }
      else if (myRigidbody.velocity.magnitude < 0.05f && !shouldDie)
      {
        smokeParticles.enableEmission = false;
        smokeParticles.transform.parent = null;
        Destroy(smokeParticles.gameObject, 2f);
        shouldDie = true;
        scaler.Scale(myTransform.localScale, Vector3.zero, true);
        Destroy(gameObject, 0.5f);
      }
    }
  }

  private void UpdateWheels ()
  {
    if (wheelsRear == null)
    {
      return;
    }
    // Each frame the wheels spin by actualCarSpeed taken as radians and converted to degrees; a
    // speed of 1 turns them about 57°.
    float forwardRot = actualCarSpeed * Mathf.Rad2Deg;
    wheelsRear.Rotate(forwardRot, 0f, 0f, Space.Self);
    wheelFL.Rotate(forwardRot, 0f, 0f);
    wheelFR.Rotate(forwardRot, 0f, 0f);

    // Steering follows the lean value, smoothed by 20% per frame. Each pivot is reset to identity
    // first, so the rotation does not accumulate.
    currentAngularSpeed = Mathf.Lerp(currentAngularSpeed, angularSpeed, 0.2f);
    wheelFLPivot.localRotation = Quaternion.identity;
    wheelFLPivot.Rotate(0f, currentAngularSpeed, 0f, Space.Self);
    wheelFRPivot.localRotation = Quaternion.identity;
    wheelFRPivot.Rotate(0f, currentAngularSpeed, 0f, Space.Self);

  }

  /// <summary>
  /// Keeps at most four waypoints, dropping the oldest.
  /// </summary>
  private void AddLastWaypoint (Waypoint waypoint)
  {
    lastWaypointsList.Add(waypoint);
    if (lastWaypointsList.Count > 4)
    {
      lastWaypointsList.RemoveAt(0);
    }
  }

  /// <summary>
  /// Averages the per-frame displacement over the history and divides by the current deltaTime. For
  /// example, three positions 0.1 apart with deltaTime 0.02 give 0.2/(2×0.02) = 5 units/s. With
  /// fewer than two samples it returns zero.
  /// </summary>
  public Vector3 GetVelocity ()
  {
    Vector3 avgVelocity = Vector3.zero;
    if (posHistory.Count > 1)
    {
      for (int i = 1; i < posHistory.Count; ++i)
      {
        avgVelocity += posHistory[i] - posHistory[i - 1];
      }
      avgVelocity /= (posHistory.Count - 1) * Time.deltaTime;
    }
    return avgVelocity;
  }

  public void StopUpdate ()
  {
    runUpdate = false;
  }

  public void StartUpdate ()
  {
    runUpdate = true;
  }

  public override void RemoveCar ()
  {
    base.RemoveCar();
    routeController.PushToTrafficLimbo(this);
    // After this the car stays idle until StartUpdate is called.
    StopUpdate();
  }

  /// <summary>
  /// Switches the car to the friendly side only if it isn't already: particles, sound, a fade of
  /// _Lerp to 0, a blink and a burst.
  /// </summary>
  private void CollisionWithPlayer ()
  {
    if (!particlesFriendly)
    {
      brushParticles.enableEmission = true;
      SetParticlesFriendly();
      Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.CivilColorize, 0f, 0f);
      StartCoroutine(ColorizeCoroutine());
      StartCoroutine(BlinkUpdate());
      particleBurst.Emit(1);
    }
  }

  /// <summary>
  /// The reverse of CollisionWithPlayer, running only while the car is friendly; it fades _Lerp
  /// back to 1.
  /// </summary>
  private void CollisionWithEnemy ()
  {
    if (particlesFriendly)
    {
      brushParticles.enableEmission = true;
      SetParticlesEnemy();
      Singleton<MusicManager>.Instance.PlayOneShotSound(MusicManager.SoundType.CivilColorize, 0f, 0f);
      StartCoroutine(DecolorizeCoroutine());
      StartCoroutine(BlinkUpdate());
      particleBurst.Emit(1);
    }
  }

  /// <summary>
  /// Fades _Lerp from 1 to 0 in about a third of a second, since t grows by 3 per second. It then
  /// sets exactly 0 so the fade ends cleanly.
  /// </summary>
  private IEnumerator ColorizeCoroutine ()
  {
    float t = 0f;
    while (true)
    {
      if (t >= 1f)
      {
        for (int i = 0; i < myCachedRenderers.Length; ++i)
        {
          myCachedRenderers[i].material.SetFloat("_Lerp", 0f);
        }
        break;
      }
      for (int i = 0; i < myCachedRenderers.Length; ++i)
      {
        myCachedRenderers[i].material.SetFloat("_Lerp", 1f - t);
      }
      t += Time.deltaTime * 3f;
      yield return new WaitForSeconds(Time.deltaTime);
    }
  }

  private IEnumerator DecolorizeCoroutine ()
  {
    float t = 0f;
    while (true)
    {
      if (t >= 1f)
      {
        for (int i = 0; i < myCachedRenderers.Length; ++i)
        {
          myCachedRenderers[i].material.SetFloat("_Lerp", 1f);
        }
        break;
      }
      for (int i = 0; i < myCachedRenderers.Length; ++i)
      {
        myCachedRenderers[i].material.SetFloat("_Lerp", t);
      }
      t += Time.deltaTime * 3f;
      yield return new WaitForSeconds(Time.deltaTime);
    }
  }

  /// <summary>
  /// After 0.3 seconds, toggles _LightAtten ten times at 0.2-second steps, alternating between 0.8
  /// and the original, then restores the original.
  /// </summary>
  private IEnumerator BlinkUpdate ()
  {
    int count = 0;
    bool change = false;
    yield return new WaitForSeconds(0.3f);
    while (count++ < 10)
    {
      for (int i = 0; i < myCachedRenderers.Length; ++i)
      {
        myCachedRenderers[i].material.SetFloat("_LightAtten", change ? originalLight : 0.8f);
      }
      change = !change;
      yield return new WaitForSeconds(0.2f);
    }
    for (int i = 0; i < myCachedRenderers.Length; ++i)
    {
      myCachedRenderers[i].material.SetFloat("_LightAtten", originalLight);
    }
  }

  private void OnCollisionEnter (Collision c)
  {
    // Hitting any of these tags ends path following and hands the car to physics, pushing it with
    // force 250 against the first contact normal. The non-kinematic branch of Update then handles
    // its removal.
    if (c.collider.gameObject.CompareTag("Player")
      || c.collider.gameObject.CompareTag("Enemy")
      || c.collider.gameObject.CompareTag("Civil")
      )
    {
      runUpdate = false;
      StopParticles();
      smokeParticles.enableEmission = true;
      myRigidbody.isKinematic = false;
      myRigidbody.AddForceAtPosition(-c.contacts[0].normal * 250f, c.contacts[0].point);
    }
  }

  /// <summary>
  /// Clears route state so that a pooled car can take a new SetStartWaypoint; it does not restart
  /// updates.
  /// </summary>
  public void ResetWaypointData ()
  {
    lastWaypointsList.Clear();
    prevWaypoint = null;
    nextWaypoint = null;
    posDelta = 0f;
  }

  public void SetNeutral ()
  {
    isNeutral = true;
    brushParticles.enableEmission = false;
  }


}
