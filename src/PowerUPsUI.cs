/*
 * Fills a store entry from an Item and the player's inventory: the owned count for power-ups, a
 * price or free label, and a buy button. The button is enabled by affordability or, for one-time
 * types, by the item not being owned yet. BuyItem sends the purchase to the game server with the
 * player's id and token. BuyStoreItem goes through the external store with an 8-second loader
 * timeout. Both rely on SetParams having set currentItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUPsUI : MonoBehaviour {

	public Text name;
	public Text coinsQuantity;
	public Text value;
	public Text description;
	public RawImage image;

	private Item currentItem;
	
	public GameObject bought;
	public Button buyBtn;

	public void SetParams(Item item) {

		Item itemBought = null;

		currentItem = item;

		// Takes the first inventory entry with the same id; itemBought stays null when the player
		// has none.
		foreach(Item it in PlayerManager.Instance.player.inventary.items) {
			if(it.id == item.id) {
				itemBought = it;
				break;
			}
		}

		name.text = item.name;

		// Power-ups show the owned count, singular for exactly one.
		if(item.typeID == ItemType.POWERUP.GetHashCode()) {
			if(itemBought != null && itemBought.quantity > 1) {
				coinsQuantity.text = "você tem: "+itemBought.quantity +" restantes";
			}
			else if(itemBought != null && itemBought.quantity == 1) {
				coinsQuantity.text = "você tem: "+itemBought.quantity +" restante";
			}
			else {
				coinsQuantity.text = "você não possui esse item :(";
			}
		}
		else {
			if(coinsQuantity != null) {
				coinsQuantity.text = string.Empty;
			}
		}

		// Ad-type items are priced in money with the R$ prefix, and every other type shows value
		// cast to int as a score; a value of exactly 0 then replaces either with the free label.
		if(item.typeID != ItemType.ADS.GetHashCode()) {
			value.text = StringUtil.ConvertToScore((int)item.value);
		}
		else {
			value.text = "R$"+StringUtil.ConvertToMoney(item.value);
		}

		if(item.value == 0) {
			value.text = "GRÁTIS";
		}

		description.text = item.description;

		// Types below BALL depend only on affordability; others are one-time and locked once owned.
		if(item.typeID < ItemType.BALL.GetHashCode()) {
			buyBtn.interactable = (int)item.value <= PlayerManager.Instance.player.coins;
		}
		else {
			CheckItem();
		}

		if(item.image == null) {
			return;
		}

		image.texture = Resources.Load(item.image) as Texture2D;
	}

	private void CheckItem() {
		// If the item is missing from the inventory, the loop ends without touching the button or
		// the bought marker, so both keep their earlier state.
		foreach(Item it in PlayerManager.Instance.player.inventary.items) {
			if(it.id == currentItem.id) {
				buyBtn.interactable = it.quantity == 0;

				if(bought != null) {
					bought.SetActive(it.quantity > 0);
				}
				return;
			}
		}
	}

	public void BuyItem() {
		SoundManager.Instance.PlaySoundFromSourceByName("BtnComprar", SoundType.BUTTONS, false);
		SoundManager.Instance.PlaySoundFromSourceByName("BtnComprar2", SoundType.BUTTONS, false);
		TipManager.Instance.ShowLoader();
		UIHomeManager.Instance.fromHome = true;
		ServerCommunicator.Instance.BuyItem(currentItem.id , PlayerManager.Instance.player.id , PlayerManager.Instance.player.fbAccessToken);
	}

	public void BuyStoreItem() {
		TipManager.Instance.ShowLoader(true);
		
		print(currentItem.storeID);
		
		StoreManager.Instance.externalStore.BuyItem(currentItem.storeID);
	}

	public void SelectSound() {
		SoundManager.Instance.PlaySoundFromSourceByName("BtnSelect", SoundType.BUTTONS, false);
	}
}
