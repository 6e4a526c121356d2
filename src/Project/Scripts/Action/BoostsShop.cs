/*
 * Shop entry for a one-time boost. On wake it reads whether the boost is owned and fills the
 * title, description and price from the game settings by id. While enabled it listens to the event
 * for its price currency and shows one of three states: owned, not enough money, or buy. Buy
 * rechecks ownership, a positive price and funds. It then marks the boost owned, takes the money,
 * saves and raises the currency event, which refreshes this entry and any other listeners.
 */
using UnityEngine;

public class BoostsShop : MonoBehaviour
{
	[Header ("Boosts Shop Setting")]
	public int boostsId;
	public MoneyTypes boostsPriceType;
	public int boostsPrice;
	/// <summary>
	/// Cached ownership flag, read once on wake and set on purchase. SetShop reads only this cache,
	/// not Data.
	/// </summary>
	bool boostsBuy;

	[Header ("Text")]
	public tk2dTextMesh titleText;
	public tk2dTextMesh descText;
	public tk2dTextMesh priceText;

	[Header ("Button")]
	public GameObject boostsButton;
	public GameObject alreadyButton;
	public GameObject disableButton;

	void Awake ()
	{
		InitShop ();
	}

	void InitShop ()
	{
		boostsBuy = Data.PlayerBoosts [boostsId];

		titleText.text = GameSettings.Boosts [boostsId].name;
		descText.text = GameSettings.Boosts [boostsId].description;
		priceText.text = Data.ConvertNumber (boostsPrice, true);
	}

	void OnEnable ()
	{
		if (boostsPriceType == MoneyTypes.Coin) {
			Scene.StartListening ("UpdateCoin", SetShop);
		} else if (boostsPriceType == MoneyTypes.Diamond) {
			Scene.StartListening ("UpdateDiamond", SetShop);
		}

		SetShop ();
	}

	void OnDisable ()
	{
		if (boostsPriceType == MoneyTypes.Coin) {
			Scene.StopListening ("UpdateCoin", SetShop);
		} else if (boostsPriceType == MoneyTypes.Diamond) {
			Scene.StopListening ("UpdateDiamond", SetShop);
		}
	}

	void SetShop ()
	{
		if (boostsBuy) {
			// We dont need to see the number anymore
			priceText.gameObject.SetActive (false);
			boostsButton.SetActive (false);
			disableButton.SetActive (false);
			alreadyButton.SetActive (true);
		} else {
			// We dont have enough money to buy
			if (Data.GetMoney (boostsPriceType) < boostsPrice) {
				priceText.gameObject.SetActive (true);
				boostsButton.SetActive (false);
				disableButton.SetActive (true);
				alreadyButton.SetActive (false);
			} else {
				priceText.gameObject.SetActive (true);
				boostsButton.SetActive (true);
				disableButton.SetActive (false);
				alreadyButton.SetActive (false);
			}
		}
	}

	public void Buy ()
	{
		if (boostsBuy) {
			return;
		}

		// A price of zero or less makes the entry unbuyable rather than free.
		if (boostsPrice <= 0) {
			return;
		}

		if (Data.GetMoney (boostsPriceType) < boostsPrice) {
			return;
		}

		BuyComplete ();
	}

	void BuyComplete ()
	{
		boostsBuy = true;
		Data.PlayerBoosts [boostsId] = true;
		Data.DeleteMoney (boostsPriceType, boostsPrice);
		Data.SavePlayer ();

		// This event reruns SetShop through the listener added in OnEnable, so the entry switches
		// to its owned state.
		if (boostsPriceType == MoneyTypes.Coin) {
			Scene.TriggerEvent ("UpdateCoin");
		} else if (boostsPriceType == MoneyTypes.Diamond) {
			Scene.TriggerEvent ("UpdateDiamond");
		}
	}
}
