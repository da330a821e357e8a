/*
 * Plays the attached audio at start, then loads scene 1 asynchronously after wait seconds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class RenrovikIntro : MonoBehaviour {

    public float wait = 3;

	// Use this for initialization
	void Start () {
        GetComponent<AudioSource>().Play();
        Invoke("LoadStart", wait);
    }
	
    public void LoadStart()
    {
        SceneManager.LoadSceneAsync(1);
    }
}
