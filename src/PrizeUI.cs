/*
 * Fills one prize row, upper-casing the position and joining the name and description.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrizeUI : MonoBehaviour {
    public Text name, description, positionText;

    public void SetPrize(string name, string description, string position)
    {
        positionText.text = position.ToUpper();
        this.name.text = name.ToUpper() + " "+description.ToUpper();
    }

}
