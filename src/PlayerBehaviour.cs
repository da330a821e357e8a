/*
 * Drives the thrower: each frame Update waits for the PegarBola animation state to summon a ball
 * into the hand, and enables power-ups only while a ball is held. StartShooting triggers the throw
 * animation, Update counts time spent in the Lance state, and FixedUpdate releases the ball
 * through ShootParableBehaviour once that time passes playerDelayShootTime. SetThrowingPosition
 * places and turns the player, while Run and StartRunning move the animated model in LateUpdate.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class PlayerBehaviour : MonoBehaviour
{
    public Transform targetTransform;

    [System.NonSerialized]
    public Transform transform;

    [HideInInspector]
    public float initialRotation;

    public Animator animator;
    public Animator animatorCar;

    public float playerDelayShootTime;

    private bool shooting;
    private float currentTime;

    /*Running */
    private bool running;
    private Vector3 runningPosition;
    private Vector3 defaultLocalPosition;

    [HideInInspector]
    public BallBehaviour currentBall;

    private bool hasBall;
    public Transform handPosition;

    public Renderer shirt;
    public List<Renderer> balls;

    void Awake ()
	{
        transform = GetComponent<Transform>();
    }

	void Start ()
	{
        defaultLocalPosition = animator.transform.localPosition;
        SetItems();
    }

	void Update ()
	{
        if (!hasBall)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("PegarBola") && !GameManagerScript.Instance.EmTransicaoDePosicao)

            {
                // Summoning waits while a position change is pending; a null ball leaves hasBall
                // false, so the next frame retries.
                currentBall = GetComponent<ShootParableBehaviour>().ballPool.SummonBall(handPosition.position, transform.rotation);

                if (currentBall == null)
                    return;

                // With gravity and the collider off and the ball parented to the hand, it follows
                // the animation until thrown.
                currentBall.rigidbody.useGravity = false;
                currentBall.sphereCollider.enabled = false;
                currentBall.transform.SetParent(handPosition);
                currentBall.transform.localPosition = Vector3.zero;
                hasBall = true;
            }
        }

        if (hasBall)
        {
            PowerUpUIManager.Instance.EnablePowerups();
        }
        else
        {
            PowerUpUIManager.Instance.DisablePowerUps();
        }

        if (currentBall != null && shooting)
        {
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Lance"))
            {
                currentTime += Time.deltaTime;
            }
        }
    }

    void FixedUpdate () {
        // currentTime grows only while shooting in Lance, and is reset after release so the next
        // shot times from zero.
        if (hasBall && currentTime > playerDelayShootTime)
        {
            shooting = false;
            currentTime = 0;
            GetComponent<ShootParableBehaviour>().throwBall(currentBall);
            currentBall = null;
            hasBall = false;
        }
	}

    void LateUpdate()
    {
        if (running)
        {
            animator.transform.position = Vector3.MoveTowards(animator.transform.position, runningPosition, 2f * Time.deltaTime);
        }
    }

    public void StartShooting (Vector3 throwingVelocity)
	{
        // Refusing a call while already shooting keeps one ball from firing the shoot trigger
        // twice.
        if (shooting || EventSystem.current.IsPointerOverGameObject() || throwingVelocity.z <= 0 || currentBall == null)
            return;

        shooting = true;
        animator.SetTrigger("shoot");
        Invoke("ShootSound", 0.2f);
    }

    public void SetThrowingPosition(Vector3 newPos) {
        running = false;
        animator.transform.localPosition = defaultLocalPosition;
        transform.position = newPos;
        // Using the player's own height keeps the turn around the vertical axis; initialRotation
        // stores that yaw.
        transform.LookAt(new Vector3(targetTransform.position.x, transform.position.y, targetTransform.position.z));
        initialRotation = transform.rotation.eulerAngles.y;

        // Only positions other than 0 show the car and start the take-ball animation here.
        if (GameManagerScript.Instance.currentPos != 0)
        {
            animatorCar.SetTrigger("showCar");
            animator.SetTrigger("takeBall");
        }

    }

    void ShootSound()
    {
        SoundManager.Instance.PlaySoundFromSourceByName("Shoot", SoundType.EFFECTS);
    }

    public void TakeBall()
    {
        animator.SetTrigger("takeBall");
    }

    public void Run(Vector3 pos)
    {
        animatorCar.SetTrigger("hideCar");
        animator.SetTrigger("run");
        this.runningPosition = pos;
        // LateUpdate starts moving the model only after this 0.2 s delay, at 2 units per second.
        Invoke("StartRunning", 0.2f);
    }

    public void StartRunning()
    {
        running = true;
    }

    void SetItems()
    {
        foreach (var ball in balls)
        {
            ball.material = PlayerManager.Instance.ballMaterial;
        }

        Material[] mats = shirt.materials;
        // The material array is read, changed in slot 1 and assigned back as a whole to apply the
        // shirt material.
        mats[1] = PlayerManager.Instance.shirtMaterial;
        shirt.materials = mats;
    }
}
