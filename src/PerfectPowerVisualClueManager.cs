using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The force bar: while shown, the drag's power against the perfect power of the position.
/// </summary>
public class PerfectPowerVisualClueManager : MonoBehaviour
{
    public ShootParableBehaviour shoot;
    public Text powerText;

    private float powerLimit;

    public void setPowerLimit(float limit)
    {
        powerLimit = limit;
    }

    void Update()
    {
        // The throw divides the drag's power by the position's friction before it compares it.
        float power = shoot.GetTempPower().y / shoot.shootPositions[GameManagerScript.Instance.currentPos].friction;
        powerText.text = Mathf.RoundToInt(100 * power / powerLimit) + "%";
    }
}
