using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Trigger on the hoop that scores each ball passing through.
/// </summary>
public class AroBehaviour : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        print("ARO " + other.tag + " " + gameObject.name);
        // Let's not be too lenient, only the sphere that has the tag "Bola".
        //if any other object has a similar collider nothing will happen.
        if (other.CompareTag("Bola"))
        {
            BallBehaviour ballBehaviour = other.gameObject.GetComponent<BallBehaviour>();
            // Scored is set before IncreaseScore so the ball stops counting as a miss.
            ballBehaviour.pitchInfo.Scored = true;
            GameManagerScript.Instance.IncreaseScore(ballBehaviour);
        }
    }
}
