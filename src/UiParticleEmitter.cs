/*
 * Spawns a set number of UI particles at from's position, one at a time, each with a random delay
 * and a random z rotation, and parents them under this object. Each frame it eases every visible
 * particle toward to's position. A particle within destroyOnDistance of the target has its Image
 * disabled rather than destroyed, and the arrival sounds and callbacks fire. Once all particles
 * are spawned and none is still visible, Reset destroys them and onFinished runs. Nothing happens
 * until Activate; Init creates the lists on first activation.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiParticleEmitter : MonoBehaviour
{
	public delegate void OnFinished();

	public delegate void OnFirstParticleDisabled();

	public delegate void OnParticleDisabled();

	public Transform particlePrefab;

	public Transform from;

	public Transform to;

	public int amount;

	public float speed;

	public float randomDelayFrom;

	public float randomDelayTo;

	public float randomRotationFrom;

	/// <summary>
	/// A world-space distance, compared with Transform positions; arriving particles are hidden
	/// here and destroyed only by Reset.
	/// </summary>
	public float destroyOnDistance = 5f;

	public float randomRotationTo = 359f;

	public float scale = 1f;

	public bool scaleForScreenSize = true;

	public MusicManager.SoundType playSoundOnParticleCreated = MusicManager.SoundType.None;

	public MusicManager.SoundType playSoundOnParticleDisabled = MusicManager.SoundType.None;

	public OnFirstParticleDisabled onFirstParticleDisabled;

	public OnParticleDisabled onParticleDisabled;

	public OnFinished onFinished;

	private Transform mTransform;

	private bool activated;

	/// <summary>
	/// Particles spawned in the current run, counted against amount.
	/// </summary>
	private int spriteGenerated;

	private List<Transform> particles;

	private List<Image> images;

	/// <summary>
	/// Countdown to the next spawn; starts at 0, so the first particle appears on the first active
	/// frame.
	/// </summary>
	private float actualDelay;

	private void Init()
	{
		// A null mTransform marks first use, so the lists are created once.
		if (mTransform == null)
		{
			mTransform = transform;
			particles = new List<Transform>();
			images = new List<Image>();
			Reset();
		}
	}

	[ContextMenu("Activate")]
	public void Activate()
	{
		Init();
		activated = true;
	}

	[ContextMenu("Reset")]
	public void Reset()
	{
		// The null checks matter because Unity also calls Reset in the editor when the component
		// is added or reset, before Init has made the lists.
		activated = false;
		spriteGenerated = 0;
		if (particles != null)
		{
			for (int i = 0; i < particles.Count; i++)
			{
				Object.Destroy(particles[i].gameObject);
			}
			particles.Clear();
		}
		if (images != null)
		{
			images.Clear();
		}
	}

	private void Update()
	{
		if (!activated)
		{
			return;
		}
		if (spriteGenerated < amount)
		{
			// At most one particle spawns per frame.
			if (actualDelay <= 0f)
			{
				spriteGenerated++;
				actualDelay = Random.Range(randomDelayFrom, randomDelayTo);
				particles.Add(Object.Instantiate(particlePrefab, from.position, Quaternion.Euler(0f, 0f, Random.Range(randomRotationFrom, randomRotationTo))) as Transform);
				// Scales against a 642-pixel reference height: at Screen.height 1284 and scale 1,
				// the prefab scale doubles. This runs before SetParent, which keeps world scale;
				// the other branch scales the local value after parenting.
				if (scaleForScreenSize)
				{
					particles[particles.Count - 1].localScale = new Vector2(Screen.height / 642f * particles[particles.Count - 1].localScale.x * scale, Screen.height / 642f * particles[particles.Count - 1].localScale.y * scale);
				}
				particles[particles.Count - 1].SetParent(mTransform);
				if (!scaleForScreenSize)
				{
					particles[particles.Count - 1].localScale = new Vector2(particles[particles.Count - 1].localScale.x * scale, particles[particles.Count - 1].localScale.y * scale);
				}
				// images must stay index-aligned with particles, because Update reads images[i]
				// for particles[i].
				images.Add(particles[particles.Count - 1].GetComponent<Image>());
				if (playSoundOnParticleCreated != MusicManager.SoundType.None)
				{
					Singleton<MusicManager>.Instance.PlayOneShotSound(playSoundOnParticleCreated, 0f, 0f);
				}
			}
			else
			{
				actualDelay -= Time.deltaTime;
			}
		}
		bool anyMoving = false;
		for (int i = 0; i < particles.Count; i++)
		{
			if (!images[i].enabled)
			{
				continue;
			}
			anyMoving = true;
			// Lerp moves a fixed fraction of the remaining gap each frame. With speed 5 at 60 fps
			// that is about 8%, so particles slow near the target and only destroyOnDistance ends
			// the trip.
			particles[i].position = Vector2.Lerp(particles[i].position, to.position, Time.deltaTime * speed);
			if (Vector2.Distance(particles[i].position, to.position) < destroyOnDistance)
			{
				images[i].enabled = false;
				if (playSoundOnParticleDisabled != MusicManager.SoundType.None)
				{
					Singleton<MusicManager>.Instance.PlayOneShotSound(playSoundOnParticleDisabled, 0f, 0f);
				}
				// Index 0 is the first particle spawned, not necessarily the first to arrive.
				if (i == 0 && onFirstParticleDisabled != null)
				{
					onFirstParticleDisabled();
				}
				if (onParticleDisabled != null)
				{
					onParticleDisabled();
				}
			}
		}
		// anyMoving is also false between spawns, so the spawn count must be complete too. With
		// amount 0 this finishes on the first active frame.
		if (!anyMoving && spriteGenerated >= amount)
		{
			// Reset clears activated, so the emitter stays idle until Activate is called again.
			Reset();
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}
