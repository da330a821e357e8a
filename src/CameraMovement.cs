using UnityEngine;

/// <summary>
/// Follows the thrown ball halfway for a while, then comes back; shakes on a hit with fire.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    public float followTime = 1.5f;
    public float speed = 3f;
    public float shakeTime = 0.3f;
    public float shakeAmount = 0.1f;

    private Vector3 homePosition;
    private Transform target;
    private float following;
    private float shaking;

    void Start()
    {
        // Home is wherever the camera stands when Start runs.
        homePosition = transform.position;
    }

    public void Follow()
    {
        // A current ball must exist at the call.
        target = GameManagerScript.Instance.player.currentBall.transform;
        following = followTime;
    }

    public void Shake()
    {
        shaking = shakeTime;
    }

    void LateUpdate()
    {
        // Both timers keep counting down below zero; only their sign is read.
        following -= Time.deltaTime;
        shaking -= Time.deltaTime;

        // The goal is the midpoint between home and ball, so the camera goes halfway. Once
        // following runs out, or the ball is gone, the goal is home.
        Vector3 goal = following > 0 && target != null ? Vector3.Lerp(homePosition, target.position, 0.5f) : homePosition;
        // The camera moves at most speed units a second, 3 by default.
        transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);

        if (shaking > 0)
        {
            // The offset is added after the move, and the next frame's move pulls back from it.
            transform.position += new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
        }
    }
}
