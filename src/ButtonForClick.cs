/*
 * Turns a horizontal swipe into a button click. While the component is enabled, once the
 * horizontal drag since the press exceeds minDistanceInput, one click fires per press, and
 * multitouch stays off until release.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonForClick : MonoBehaviour {

	Vector2 startInput;
	Vector2 currentInput;

	float distanceMoviment;
	
	bool able;
	bool on;

	public float minDistanceInput;

	[SerializeField]
	Button leftButton;

	[SerializeField]
	Button rightButton;


	void Update() {
		if(Input.GetMouseButtonDown(0)) {
			startInput = Input.mousePosition;
			Input.multiTouchEnabled = false;
		}else if(Input.GetMouseButton(0) && on) {
			currentInput = Input.mousePosition;
			CalculateDistanceValue();

			if(distanceMoviment > minDistanceInput && !able) {
				ExecuteClickButton();
			}
		}else if(Input.GetMouseButtonUp(0)) {
			able = false;
		}

		if(Input.GetMouseButtonUp(0)) {
			Input.multiTouchEnabled = true;
		}

	}

	void CalculateDistanceValue() {
		// Zeroing y makes the distance purely horizontal: start x 100 and current x 180 give 80.
		currentInput.y = startInput.y = 0;
		distanceMoviment = Vector2.Distance(startInput, currentInput);
	}

	void ExecuteClickButton() {
		able = true;
		// A drag to the right invokes leftButton.
		if(startInput.x < currentInput.x && leftButton != null) {
			leftButton.onClick.Invoke();
		} else if (rightButton != null){
			rightButton.onClick.Invoke();
		}
	}

	public void Enable() { on = true; }
	public void Disable() { on = false;  }
}
