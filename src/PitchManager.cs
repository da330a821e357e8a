/*
 * Declares a component whose Start and Update hooks do nothing yet.
 */
using UnityEngine;
using static Assets.Code.Script.Bean.PowerUp;

public class PitchManager : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
