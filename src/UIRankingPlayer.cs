/*
 * Draws one ranking row: score, first name, a position label, and a profile picture fetched by a
 * coroutine and applied only when the download reports no error.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UIRankingPlayer : MonoBehaviour {

	public Text name;
	public Text score;
	public Text position;
	public RawImage profilePicture;

	private delegate void LoadPictureCallback(Texture texture);

	public bool firstToThird;

	public void UpdateRanking(string imageURL , int position , int score , string name) {
		this.score.text = StringUtil.ConvertToScore(score);
		this.name.text = name.Split(' ')[0];

		// Positions of 999 or more get a plus sign and the rest an ordinal mark; 0 and -1 then
		// replace either with a dash.
		if(position >= 999) {
			this.position.text = position.ToString()+"+";
		}
		else {
			this.position.text = position.ToString()+"º";
		}

		if(position == 0 || position == -1) {
			this.position.text = "-";
		}

		// Every position up to 3, including 0 and -1, resizes the score box to fit its text.
		if(position <= 3) {
			SetScore();
		}
		StartCoroutine(LoadPictureEnumerator(imageURL));
	}
	
	public void UpdateRankingToDefault(Texture texture , string name , string score) {
		this.score.text = "0";
		this.name.text = name.Split(' ')[0];
		this.profilePicture.texture = texture;
		gameObject.SetActive(true);
	}

	private void SetScore() {
		if(score.text.Length == 1) {
			score.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,105);
		}
		else {
			// Each character past the first adds 30; for "1,234" (5 chars) the width is 215.
			score.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,95 + 30 * (score.text.Length - 1));
		}

		if(firstToThird) {
			// Top-three rows shift the score left by its text length plus 25, for example -30 for
			// a 5-character score.
			this.score.rectTransform.anchoredPosition = new Vector2(- (this.score.text.Length + 25) ,  0);
		}
	}

	private IEnumerator LoadPictureEnumerator(string url) {
		WWW www = new WWW(url);
		yield return www;
		
		if (www.error == null)
			MyPictureCallback(www.texture);
	}
	
	private void MyPictureCallback(Texture texture) {
		profilePicture.texture = texture;
	}
}
