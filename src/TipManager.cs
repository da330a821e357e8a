/*
 * Singleton holding the tip panel and the loading overlay; the first instance to awake keeps
 * Instance and later ones leave it unchanged. ShowTip hides every tip and then activates one at
 * random. ShowLoader(true) schedules HideLoader after 8 s, and an earlier HideLoader call cancels
 * that pending call.
 */
using UnityEngine;
using System.Collections.Generic;

public class TipManager : MonoBehaviour {

	public List<GameObject> tips;
	public GameObject tipObj;
	public GameObject loader;

	[HideInInspector]
	private static TipManager instance;
	public static TipManager Instance
	{
		get {
			return instance;
		}
	}
	
	void Awake () {
		if(Instance != null) {
			return;
		}
		instance = this;
	}

	public void ShowTip() {
		if(tips.Count == 0) {
			return;
		}

		HideTips();

		tips[Random.Range(0 , tips.Count)].gameObject.SetActive(true);
		tipObj.SetActive(true);
	}

	public void HideTips() {
		foreach(GameObject obj in tips) {
			obj.SetActive(false);
		}

		if(tipObj != null) {
			tipObj.SetActive(false);
		}
	}

	public void ShowLoader(bool coins = false) {
		loader.SetActive(true);
        if (coins)
        {
            Invoke("HideLoader", 8.0f);
        }
	}

	public void HideLoader() {
        CancelInvoke("HideLoader");		
        loader.SetActive(false);
	}
}
