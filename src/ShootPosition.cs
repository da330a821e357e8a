/*
 * Per-position throw tuning: perfectDiff and shootDiff are percent bands around the wind's perfect
 * Y, friction divides the gesture, and blockX forces perfect X.
 */
using UnityEngine;

public class ShootPosition : MonoBehaviour
{
    [HideInInspector]
    public ShootWind wind;
    [HideInInspector]
    public Wind currentWind;
    public float perfectDiff;
    public float shootDiff;
    public float friction;
    public float shootDiffMultiplier;
    public float shootDiffMultiplierX = 1.008f;
    public int score;
    public bool blockX;

    void Start()
    {
        wind = GetComponent<ShootWind>();
    }
}
