/*
 * Pulses a power-up aura every frame. actualTime climbs from 0 to 1 at speed per second, then
 * wraps to 0. Meanwhile the XY scale shrinks from maxScale to minScale, Z grows from minYScale to
 * maxYScale, and alpha rises.
 */
using UnityEngine;

public class PowerUpAura : MonoBehaviour
{
	private Transform myTransform;

	public MeshRenderer renderer;

	public float minScale = 2f;

	public float maxScale = 3.55f;

	public float minYScale = 5f;

	public float maxYScale = 15f;

	public float speed = 1f;

	public float maxAlpha = 0.6f;

	public float minAlpha;

	private bool direction;

	private float actualTime;

	private void Start()
	{
		this.myTransform = transform;
	}

	private void Update()
	{
		if (!this.direction)
		{
			this.actualTime += Time.deltaTime * this.speed;
			if (this.actualTime >= 1f)
			{
				this.actualTime = 0f;
			}
		}
		else
		{
			this.actualTime -= Time.deltaTime * this.speed;
			if (this.actualTime <= 0f)
			{
				this.actualTime = 0f;
				this.direction = !this.direction;
			}
		}
		// Halfway through with the defaults, xy = 2.775, z = 10 and alpha = 0.3 when minAlpha is
		// 0.
		float xy = Mathf.Lerp(this.minScale, this.maxScale, 1f - this.actualTime);
		float z = Mathf.Lerp(this.minYScale, this.maxYScale, this.actualTime);
		// Writing to sharedMaterial changes the alpha for every renderer that uses that material.
		Color color = this.renderer.sharedMaterial.color;
		color.a = Mathf.Lerp(this.minAlpha, this.maxAlpha, this.actualTime);
		this.renderer.sharedMaterial.color = color;
		this.myTransform.localScale = new Vector3(xy, xy, z);
	}
}
