/*
 * A collectable power-up whose type picks its sprite and aura material. Init registers it with
 * PowerUpManager, and it then counts down a lifetime, shown by a timer shader, while the game runs
 * unpaused. On expiry it unregisters and destroys itself; when collected, it unregisters.
 */
using UnityEngine;

public class PowerUp : Collectable
{
	[System.Serializable]
	public struct PowerUpData
	{
		public Sprite powerUpSprite;

		public Material powerUpAuraMaterial;
	}

	public PowerUpType powerUpType;

	/// <summary>
	/// Indexed by the PowerUpType's integer value, so the entries must follow the enum's order.
	/// </summary>
	public PowerUp.PowerUpData[] powerUpData;

	public SpriteRenderer spriteRenderer;

	public MeshRenderer timerRenderer;

	public PowerUpAura powerUpAura;

	public float timeToLive = 10f;

	public Material desaturatedSpriteMaterial;

	public Material desaturatedAuraMaterial;

	/// <summary>
	/// Seconds left, starting at timeToLive.
	/// </summary>
	private float actualTTL;

	private bool isFrozen;

	private void Start()
	{
		this.type = Collectables.powerUp;
		this.actualTTL = this.timeToLive;
	}

	private void OnDestroy()
	{
		// PowerUpAura animates the shared aura material's alpha, so the alpha is set back to 1 for
		// other users of that material.
		if (this.powerUpAura != null && this.powerUpAura.renderer != null && this.powerUpAura.renderer.sharedMaterial != null)
		{
			Color color = this.powerUpAura.renderer.sharedMaterial.color;
			color.a = 1f;
			this.powerUpAura.renderer.sharedMaterial.color = color;
		}
		// The timer's own material copy goes with it.
		if (this.timerRenderer != null)
		{
			UnityEngine.Object.Destroy(this.timerRenderer.material);
		}
	}

	private void Update()
	{
		if (GameStateManager.gameStarted && !this.isFrozen && !GameStateManager.gamePaused)
		{
			this.actualTTL -= Time.deltaTime;
			// The cutout rises from 0 to 1 as time runs out: with timeToLive 10 and 6 seconds
			// left, it is 1 - 0.6 = 0.4.
			this.timerRenderer.material.SetFloat("_AlphaCutout", 1f - this.actualTTL / this.timeToLive);
			if (this.actualTTL <= 0f)
			{
				// Expiry passes false to UnregisterPowerUp, while collection passes true.
				PowerUpManager.Instance.UnregisterPowerUp(false, this);
				Destroy(gameObject);
			}
		}
	}

	private void SetupPowerUpVisuals(bool friendly = true)
	{
		int index = (int)this.powerUpType;
		this.spriteRenderer.sprite = this.powerUpData[index].powerUpSprite;
		this.powerUpAura.renderer.sharedMaterial = this.powerUpData[index].powerUpAuraMaterial;
		if (!friendly)
		{
			// Non-friendly power-ups get per-renderer desaturated materials in place of the shared
			// ones.
			this.spriteRenderer.material = this.desaturatedSpriteMaterial;
			this.powerUpAura.renderer.material = this.desaturatedAuraMaterial;
		}
	}

	public void Init(PowerUpType puType, bool friendly = true, bool timed = true)
	{
		this.powerUpType = puType;
		this.value = (int)this.powerUpType;
		this.SetupPowerUpVisuals(friendly);
		if (!timed)
		{
			// Untimed power-ups never count down and hide their timer.
			this.isFrozen = true;
			this.timerRenderer.enabled = false;
		}
		PowerUpManager.Instance.RegisterPowerUp(this);
	}

	protected override void CustomOperationsBeforeDestroy()
	{
		base.CustomOperationsBeforeDestroy();
		PowerUpManager.Instance.UnregisterPowerUp(true, this);
	}
}
