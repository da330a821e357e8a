/*
 * Turns the object about its vertical axis as the mouse or touch drags sideways, clamped to
 * limiteAngle either side of its Awake yaw, and eases it back toward its starting rotation after
 * release. Update splits press, hold and release. While the button is held, MoveObject rotates at
 * speed once the horizontal drag since the last frame exceeds minDistanceInput. Enable and Disable
 * gate that holding branch.
 */
using UnityEngine;

public class MovimentForClick : MonoBehaviour {

    private Vector2 startInput, currentInput;
    public float limiteAngle;
    public float speed;
    public float returnSpeed;
    public float minDistanceInput;
    public float delayTimeToReturn;
    private float distanceMoviment;
    private float maxAngle;
    private float minAngle;
    private Quaternion defaultAngle;
    private bool able, on;

	// Use this for initialization
	void Awake () {
        on = true;
        defaultAngle = transform.rotation;
        // Limits are fixed from the Awake rotation; near 0 or 360 they fall outside eulerAngles'
        // 0-360 range, so the yaw is compared by its shortest turn from each limit.
        maxAngle = transform.eulerAngles.y + limiteAngle;
        minAngle = transform.eulerAngles.y - limiteAngle;
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
                startInput = Input.mousePosition;
                // A new press cancels every pending return, so the object stays where the last
                // drag left it.
                CancelInvoke("ReturnToStartPosition");
                Input.multiTouchEnabled = false;
        }
        else if(Input.GetMouseButton(0) && on)
        {
            currentInput = Input.mousePosition;
            CalculateDistanceValue();

            if(distanceMoviment > minDistanceInput)
            {
                able = true;
                MoveObject();
            }
        }
        else
        {
            able = false;
            // This runs on every frame with no button held, so each frame schedules another
            // delayed single Slerp step; those repeated steps make the return gradual.
            Invoke("ReturnToStartPosition", delayTimeToReturn);
        }
        if(Input.GetMouseButtonUp(0))
        {
            Input.multiTouchEnabled = true;
        }
	}

    void ReturnToStartPosition()
    {
        distanceMoviment = 0;
        transform.rotation = Quaternion.Slerp(transform.rotation, defaultAngle, returnSpeed * Time.deltaTime);
    }

    void CalculateDistanceValue()
    {
        // Zeroing both y values leaves only the horizontal drag in the distance.
        currentInput.y = startInput.y = 0;
        distanceMoviment = Vector2.Distance(startInput, currentInput);
    }

    void MoveObject()
    {
        // Dragging right turns toward negative yaw, dragging left toward positive.
        if (startInput.x < currentInput.x)
        {
            transform.Rotate(new Vector3(0, -speed * Time.deltaTime, 0));

            if(Mathf.DeltaAngle(minAngle, transform.eulerAngles.y) < 0)
            {
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, minAngle, transform.eulerAngles.z);
            }
        }
        else
        {
            transform.Rotate(new Vector3(0, speed * Time.deltaTime, 0));
            if (Mathf.DeltaAngle(maxAngle, transform.eulerAngles.y) > 0)
            {
                transform.eulerAngles = new Vector3(transform.eulerAngles.x, maxAngle, transform.eulerAngles.z);
            }
        }
        // Resetting the start point makes each frame measure only the drag made since the last
        // rotation.
        startInput = currentInput;
    }

    public void Enable()
    {
        on = true;
    }
    
    public void Disable()
    {
        on = false;
    }
}
