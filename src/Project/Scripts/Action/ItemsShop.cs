/*
 * Shop entry for a stackable consumable. On wake it caches the owned count and the cap from
 * settings. While enabled it shows the count as "owned/max" plus one of three states (maxed, not
 * enough money, or buy), refreshed by the event for its price currency. Buying adds one to both
 * the cached count and the inventory, saves, pays and raises the currency event, which reruns
 * SetShop to update the count text.
 */
using UnityEngine;

public class ItemsShop : MonoBehaviour
{
	[Header ("Items Shop Setting")]
	public int itemsId;
	public MoneyTypes itemsPriceType;
	public int itemsPrice;
	/// <summary>
	/// Cached copy of the inventory count, kept in step with Data.InventoryItems only by this
	/// entry's own purchases.
	/// </summary>
	int itemsAmount;
	int itemsMaxAmount;

	[Header ("Text")]
	public tk2dTextMesh titleText;
	public tk2dTextMesh descText;
	public tk2dTextMesh priceText;
	public tk2dTextMesh amountText;

	[Header ("Button")]
	public GameObject buyButton;
	public GameObject maxButton;
	public GameObject disableButton;

	void Awake ()
	{
		InitShop ();
	}

	void InitShop ()
	{
		itemsAmount = Data.InventoryItems [itemsId];
		itemsMaxAmount = GameSettings.Items [itemsId].maxAmount;

		titleText.text = GameSettings.Items [itemsId].name;
		descText.text = GameSettings.Items [itemsId].description;
		priceText.text = Data.ConvertNumber (itemsPrice, true);
		amountText.text = itemsAmount + "/" + itemsMaxAmount;
	}

	void OnEnable ()
	{
		if (itemsPriceType == MoneyTypes.Coin) {
			Scene.StartListening ("UpdateCoin", SetShop);
		} else if (itemsPriceType == MoneyTypes.Diamond) {
			Scene.StartListening ("UpdateDiamond", SetShop);
		}

		SetShop ();
	}

	void OnDisable ()
	{
		if (itemsPriceType == MoneyTypes.Coin) {
			Scene.StopListening ("UpdateCoin", SetShop);
		} else if (itemsPriceType == MoneyTypes.Diamond) {
			Scene.StopListening ("UpdateDiamond", SetShop);
		}
	}

	void SetShop ()
	{
		amountText.text = itemsAmount + "/" + itemsMaxAmount;

		// Uses >=, so a count above the cap, such as 5/3, still shows as maxed.
		if (itemsAmount >= itemsMaxAmount) {
			// We dont need to see the number anymore
			priceText.gameObject.SetActive (false);
			buyButton.SetActive (false);
			disableButton.SetActive (false);
			maxButton.SetActive (true);
		} else {
			// We dont have enough money to buy
			if (Data.GetMoney (itemsPriceType) < itemsPrice) {
				priceText.gameObject.SetActive (true);
				buyButton.SetActive (false);
				disableButton.SetActive (true);
				maxButton.SetActive (false);
			} else {
				priceText.gameObject.SetActive (true);
				buyButton.SetActive (true);
				disableButton.SetActive (false);
				maxButton.SetActive (false);
			}
		}
	}

	public void Buy ()
	{
		// Buy stops at the cap, then requires a positive price and enough money.
		if (itemsAmount == itemsMaxAmount) {
			return;
		}

		if (itemsPrice <= 0) {
			return;
		}

		if (Data.GetMoney (itemsPriceType) < itemsPrice) {
			return;
		}

		BuyComplete ();
	}

	void BuyComplete ()
	{
		// For example, with 2 of max 3, one purchase makes 3/3, and the refresh that follows shows
		// the max button.
		itemsAmount++;
		Data.InventoryItems [itemsId]++;
		Data.SaveInventory ();
		Data.DeleteMoney (itemsPriceType, itemsPrice);
		Data.SavePlayer ();

		if (itemsPriceType == MoneyTypes.Coin) {
			Scene.TriggerEvent ("UpdateCoin");
		} else if (itemsPriceType == MoneyTypes.Diamond) {
			Scene.TriggerEvent ("UpdateDiamond");
		}
	}
}
