/*
 * Fills one purchasable entry from an Item, greying out its button when it is the ad item and ads
 * were already bought. BuyItem shows the loader with an 8-second auto-hide and passes storeID to
 * the external store, so SetParams must run first to set currentItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsUI : MonoBehaviour {

	public Text name;
	public Text coinsQuantity;
	public Text value;
	public RawImage image;

	private int id;

	private Item currentItem;

	public void SetParams(Item item , bool ads = false) {
		
		currentItem = item;

		name.text = item.name;

		if(!ads) {
			coinsQuantity.text = item.description;
		}
		else {
			coinsQuantity.text = string.Empty;
		}

		value.text = "R$"+StringUtil.ConvertToMoney(item.value);

		if(ads && PlayerManager.Instance.boughtAds) {
			value.GetComponentInParent<Button>().interactable = false;
		}

		if(item.image == null) {
			return;
		}
		
		image.texture = Resources.Load(item.image) as Texture2D;
	}

	public void BuyItem() {
		TipManager.Instance.ShowLoader(true);

		print(currentItem.storeID);

		StoreManager.Instance.externalStore.BuyItem(currentItem.storeID);
	}
}
