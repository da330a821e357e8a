/*
 * Shows one offer entry: the Resources texture at item.image and the item's quantity as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class OfferItem : MonoBehaviour {

	public RawImage texture;
	public Text quantity;

	public void SetParameters(Item item) {
		texture.texture = Resources.Load(item.image) as Texture2D;

		quantity.text = item.quantity.ToString();
	}
}
