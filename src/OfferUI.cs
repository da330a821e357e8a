/*
 * Rebuilds the offer panel from the player's storeOffer. LoadOfferItems clears the previous
 * entries and fills the texts and buy-button state. LoadItems then adds one OfferItem every 0.5 s
 * until all the offer's items are shown. currentItems keeps the spawned objects so that the next
 * load or HideItems can reach them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class OfferUI : MonoBehaviour {

	public OfferItem offerItemPrefab;
	public GameObject offerItemHolder;

	public Text offerTime;
	public Text offerDescription;
	public Text offerDiscount;
	public Text offerOldPrice;
	public Text offerCurrentPrice;

	private Offer offer;

	private int currentQuantity;

	private List<GameObject> currentItems;

	public Button offerBtn;

	public GameObject offerBtnHider;

	void Start() {
		currentItems = new  List<GameObject>();
	}

	public void LoadOfferItems() {
		// Ends a chain of items still appearing, so the new one starts alone.
		CancelInvoke("LoadItems");
		foreach(GameObject go in currentItems) {
			Destroy(go);
		}
		currentItems.Clear();

		offer = PlayerManager.Instance.player.storeOffer;

		offerDescription.text = offer.description;
		offerDiscount.text = offer.discount.ToString() + "%";
		offerOldPrice.text = offer.totalPrice.ToString();
		offerCurrentPrice.text = offer.discountPrice.ToString();

		currentQuantity = 0;

		// The button is enabled and the hider shown on opposite sides of discountPrice, so the two
		// never agree; equal coins count as affordable.
		offerBtn.interactable = (PlayerManager.Instance.player.coins >= offer.discountPrice);

		offerBtnHider.SetActive((PlayerManager.Instance.player.coins < offer.discountPrice));

		Invoke("LoadItems" , 0.5f);
	}

	private void LoadItems() {
		// currentQuantity is the 1-based count of spawned items; with 3 items the calls spawn
		// indices 0, 1 and 2, and only the first two schedule another call.
		currentQuantity++;
		OfferItem offerItem = Instantiate(offerItemPrefab,Vector3.zero,Quaternion.identity);
		offerItem.SetParameters(offer.items[currentQuantity - 1]);
		offerItem.transform.SetParent(offerItemHolder.transform);
		offerItem.transform.localPosition = Vector3.zero;
		offerItem.transform.localScale = Vector3.one;
		currentItems.Add(offerItem.gameObject);

		if(currentQuantity < offer.items.Count) {
			Invoke("LoadItems" , 0.5f);
		}
	}

	public void HideItems() {
		foreach(GameObject go in currentItems) {
			go.SetActive(false);
		}
	}
}
