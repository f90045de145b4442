using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One power-up of the lobby shop (or of the enemy team's list): icon, price, buy button.
/// </summary>
public class LobbyPuListItem : MonoBehaviour
{
	public Button BuyButton;
	public Animator animator;
	public Image icon;
	public Text priceText;
	public GameObject boughtObject;
	/// <summary>
	/// One sprite per PowerUpType, in the enum's order.
	/// </summary>
	public Sprite[] icons;

	private PowerUpType puType;

	public int Price
	{
		set { priceText.text = value.ToString(); }
	}

	public PowerUpType PuType
	{
		get { return puType; }
		set
		{
			puType = value;
			icon.sprite = icons[(int)value];
		}
	}

	public void DisableBuyButton()
	{
		BuyButton.interactable = false;
		priceText.gameObject.SetActive(false);
	}

	public void SetVisualBought()
	{
		boughtObject.SetActive(true);
		priceText.gameObject.SetActive(false);
	}

	public void SetVisualNotBought()
	{
		boughtObject.SetActive(false);
		priceText.gameObject.SetActive(true);
	}
}
