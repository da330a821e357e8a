/*
 * Shows the ranking board. LoadRanking shows the loader and asks the server for the current or the
 * other ranking. SetRanking, given a Ranking, resets the board and fills it after a delay. The
 * first three players go into the fixed firstToThirdPosition slots, and the rest into spawned rows
 * kept in spawnedPlayers so that Reset can destroy them. current, stored by LoadRanking, decides
 * which of next and previous is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SocialPlatforms;

public class UIRanking : MonoBehaviour {

	public List<UIRankingPlayer> firstToThirdPosition;
	public UIRankingPlayer rankingPlayerPrefab;
	public GameObject rankingHolder;
	public UIRankingPlayer playerScore;

	private List<UIRankingPlayer> spawnedPlayers;
	public Text rankingTime;
	public Text rankingInfo;

	public Button previous;
	public Button next;

	private bool current;

	public Texture defaultTexture;
	public string defaultName;
	public string defaultScore;

	private Ranking currentRanking;

	[HideInInspector]
	private static UIRanking instance;
	public static UIRanking Instance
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

	void Start () {
		spawnedPlayers = new List<UIRankingPlayer>();
	}

	public void LoadFacebookRanking() {
		SocialManager.Instance.LoadFriendsScores();

	}

	public void LoadRanking(bool current) {
		rankingTime.text = string.Empty;
		rankingInfo.text = string.Empty;

		TipManager.Instance.ShowLoader();
		this.current = current;
		ServerCommunicator.Instance.LoadRanking(PlayerManager.Instance.player.id , current);
	}

	/// <summary>
	/// Clears the previous board right away, then fills it 0.5 s later; a second call within that
	/// delay replaces currentRanking and the pending fill, so only the latest one is drawn, once.
	/// </summary>
	public void SetRanking(Ranking ranking) {
		Reset();
		currentRanking = ranking;
		CancelInvoke("SetCurrentRanking");
		Invoke("SetCurrentRanking" , 0.5f);
	}

	private void SetCurrentRanking() {
        rankingTime.text = currentRanking.time;
		rankingInfo.text = currentRanking.time;

		List<Player> players = currentRanking.players;

		SetButtonsAndInfo();

		playerScore.UpdateRanking(PlayerManager.Instance.player.pictureURL , PlayerManager.Instance.player.score.position ,PlayerManager.Instance.player.score.rankingScore , PlayerManager.Instance.player.name);
		playerScore.profilePicture.texture = SocialManager.Instance.userPicture;

		// With no players, only the player's own row is updated, and the three top slots keep the
		// defaults written by Reset.
		if(players.Count == 0) {
			return;
		}

		for(int i=0;i<players.Count;i++) {
			Player player = players[i];

			// Places come from list order, not from the data: index i is shown as place i + 1, so
			// players must arrive sorted, and firstToThirdPosition needs at least three entries.
			if(i < 3) {
				firstToThirdPosition[i].UpdateRanking(player.pictureURL , i +1 , player.score.rankingScore , player.name);
			}
			else {

				UIRankingPlayer rankPlayer = Instantiate(rankingPlayerPrefab,Vector3.zero,Quaternion.identity);
				rankPlayer.gameObject.SetActive(true);
				rankPlayer.transform.SetParent(rankingHolder.transform);
				rankPlayer.transform.localScale = Vector3.one;
				rankPlayer.transform.localPosition = Vector3.zero;
				rankPlayer.UpdateRanking(player.pictureURL , i +1 , player.score.rankingScore , player.name);
				spawnedPlayers.Add(rankPlayer);

			}

		}
	}

	public void Reset() {
		foreach(UIRankingPlayer rankPlayer in spawnedPlayers) {
			Destroy(rankPlayer.gameObject);
		}
		spawnedPlayers.Clear();

		foreach(UIRankingPlayer rankPlayer in firstToThirdPosition) {
			rankPlayer.UpdateRankingToDefault(defaultTexture, defaultName, defaultScore);
		}

		// 999 reaches UIRankingPlayer's threshold, so the player's own row shows 999+ until real
		// data arrives; the name is cut at its first space.
		playerScore.UpdateRanking(PlayerManager.Instance.player.pictureURL , 999 , 0 , PlayerManager.Instance.player.name.Split(' ')[0]);
	}

	private void SetButtonsAndInfo() {
		// While the current ranking is shown only previous is enabled, and while the other one is
		// shown only next is enabled.
		next.interactable = !current;
		previous.interactable = current;
	}
}
