/*
 * Shop entry for one equipment piece, or, when unequip is set, for empty slot id 0 of a chosen
 * equipment type. It shows whether the piece is equipped, owned, affordable or not. Before
 * purchase it listens to the event for its price currency. Once owned, it listens to "Update" plus
 * its equipment type instead, so equipping any piece of that type refreshes every owned entry of
 * the type. Buying marks the piece in the inventory, pays, swaps listeners and equips it at once.
 * View only sets the preview and asks for it to be shown.
 */
using UnityEngine;

public class EquipmentShop : MonoBehaviour
{
	[Header ("Equipment Shop Setting")]
	public int equipmentId;
	public MoneyTypes equipmentPriceType;
	public int equipmentPrice;
	public bool unequip;
	public EquipmentTypes unequipType;
	bool equipmentBuy;
	EquipmentTypes equipmentType;

	[Header ("Text")]
	public tk2dTextMesh titleText;
	public tk2dTextMesh descText;
	public tk2dTextMesh priceText;

	[Header ("Button")]
	public GameObject buyButton;
	public GameObject disableButton;
	public GameObject equipButton;
	public GameObject unequipButton;
	public GameObject viewButton;

	void Awake ()
	{
		InitShop ();
	}

	void InitShop ()
	{
		// Unequip entries always use id 0 and take their type from unequipType rather than from
		// the settings table.
		equipmentId = unequip ? 0 : equipmentId;
		equipmentType = unequip ? unequipType : GameSettings.Equipments [equipmentId].type;
		equipmentBuy = Data.InventoryEquipments [equipmentId];

		// Only aura entries get a view button.
		viewButton.SetActive (equipmentType == EquipmentTypes.Aura ? true : false);
		titleText.text = GameSettings.Equipments [equipmentId].name;
		descText.text = GameSettings.Equipments [equipmentId].description;
		priceText.text = Data.ConvertNumber (equipmentPrice, true);
	}

	void OnEnable ()
	{
		// The listener chosen here depends on equipmentBuy at enable time, and OnDisable makes the
		// same choice so it removes the same listener.
		if (!equipmentBuy) {
			if (equipmentPriceType == MoneyTypes.Coin) {
				Scene.StartListening ("UpdateCoin", SetShop);
			} else if (equipmentPriceType == MoneyTypes.Diamond) {
				Scene.StartListening ("UpdateDiamond", SetShop);
			}
		} else {
			// The event name is built from the enum name; for example, Aura gives "UpdateAura",
			// the same name Equip raises.
			Scene.StartListening ("Update" + equipmentType, SetShop);
		}

		SetShop ();
	}

	void OnDisable ()
	{
		if (!equipmentBuy) {
			if (equipmentPriceType == MoneyTypes.Coin) {
				Scene.StopListening ("UpdateCoin", SetShop);
			} else if (equipmentPriceType == MoneyTypes.Diamond) {
				Scene.StopListening ("UpdateDiamond", SetShop);
			}
		} else {
			Scene.StopListening ("Update" + equipmentType, SetShop);
		}
	}

	void SetShop ()
	{
		// Player equipped this equipment
		if (Data.PlayerEquipped [Data.GetEquippedId (equipmentType)] == equipmentId) {
			// We dont need to see the number anymore
			priceText.gameObject.SetActive (false);
			buyButton.SetActive (false);
			disableButton.SetActive (false);
			equipButton.SetActive (true);
			unequipButton.SetActive (false);
		} else {
			// Player already own this equipment
			if (equipmentBuy) {
				priceText.gameObject.SetActive (false);
				buyButton.SetActive (false);
				disableButton.SetActive (false);
				equipButton.SetActive (false);
				unequipButton.SetActive (true);
			} else {
				// We dont have enough money to buy
				if (Data.GetMoney (equipmentPriceType) < equipmentPrice) {
					priceText.gameObject.SetActive (true);
					buyButton.SetActive (false);
					disableButton.SetActive (true);
					equipButton.SetActive (false);
					unequipButton.SetActive (false);
				} else {
					priceText.gameObject.SetActive (true);
					buyButton.SetActive (true);
					disableButton.SetActive (false);
					equipButton.SetActive (false);
					unequipButton.SetActive (false);
				}
			}
		}
	}

	public void Buy ()
	{
		if (equipmentBuy) {
			return;
		}

		if (equipmentPrice <= 0) {
			return;
		}

		if (Data.GetMoney (equipmentPriceType) < equipmentPrice) {
			return;
		}

		BuyComplete ();
	}

	void BuyComplete ()
	{		
		// Player already buy this equipment
		equipmentBuy = true;
		Data.InventoryEquipments [equipmentId] = true;
		Data.SaveInventory ();

		// Pay the cost
		Data.DeleteMoney (equipmentPriceType, equipmentPrice);
		Data.SavePlayer ();

		// Update Shop
		Scene.StartListening ("Update" + equipmentType, SetShop); // Add
		if (equipmentPriceType == MoneyTypes.Coin) {
			Scene.StopListening ("UpdateCoin", SetShop); // Remove
			// This entry has already stopped listening to the currency event, so raising it
			// refreshes other listeners only. This entry is refreshed by the type event that Equip
			// raises.
			Scene.TriggerEvent ("UpdateCoin");
		} else if (equipmentPriceType == MoneyTypes.Diamond) {
			Scene.StopListening ("UpdateDiamond", SetShop); // Remove
			Scene.TriggerEvent ("UpdateDiamond");
		}

		// Equip this item immediately
		Equip ();
	}

	public void Equip ()
	{
		// Player still not own this equipment
		if (!equipmentBuy) {
			return;
		}

		// Equip this equipment
		Data.PlayerEquipped [Data.GetEquippedId (equipmentType)] = equipmentId;
		Data.SavePlayer ();

		// Set Preview And Update Button
		PreviewDialog.SetPreview (equipmentId);
		// Reruns SetShop on every enabled, owned entry of this type, so only the newly equipped
		// one shows as equipped.
		Scene.TriggerEvent ("Update" + equipmentType);
	}

	public void View ()
	{
		// Shows the preview without buying or equipping anything.
		PreviewDialog.SetPreview (equipmentId);
		Scene.TriggerEvent ("ShowPreview");
	}
}
