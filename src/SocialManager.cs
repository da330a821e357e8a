using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Keeps the user signed in to the social service, signs them in to the game's server and keeps
/// their best score there.
/// </summary>
public class SocialManager : MonoBehaviour
{
    [HideInInspector]
    public string userPictureURL;
    [HideInInspector]
    public Texture userPicture;

    private static SocialManager instance;
    public static SocialManager Instance { get { return instance; } }

    void Awake()
    {
        // The first instance stays; later ones don't replace it.
        if (Instance != null)
        {
            return;
        }
        instance = this;
    }

    /// <summary>
    /// The graph result isn't read. Sign-in uses the current access token, so the user must already
    /// be logged in.
    /// </summary>
    public void SetParameters(IGraphResult result)
    {
        // No push endpoint exists, so the arn is empty.
        ServerCommunicator.Instance.Auth(AccessToken.CurrentAccessToken.TokenString, string.Empty);
    }

    public void SetUserPicture(Texture texture)
    {
        // The texture is kept so a home built later can take it; a home already open shows it now.
        userPicture = texture;

        if (UIHomeManager.Instance != null)
        {
            UIHomeManager.Instance.picture.texture = texture;
        }
    }

    public void SaveScore(int score)
    {
        var data = new Dictionary<string, string>();
        data["score"] = score.ToString();
        // The score goes as a string field of a POST to the user's scores.
        FB.API("/me/scores", HttpMethod.POST, SaveScoreCallback, data);
    }

    void SaveScoreCallback(IGraphResult result)
    {
        if (result.Error != null)
        {
            FBUtil.LogError(result.Error);
            return;
        }
        FBUtil.Log("Score saved");
    }

    public void LoadFriendsScores()
    {
        FB.API("/app/scores?fields=score,user", HttpMethod.GET, FriendsScoresCallback);
    }

    // The user's and friends' scores as a ranking, best first.
    void FriendsScoresCallback(IGraphResult result)
    {
        // On an error the ranking screen gets nothing.
        if (result.Error != null)
        {
            FBUtil.LogError(result.Error);
            return;
        }

        Ranking ranking = new Ranking();
        // A friends' ranking has no period.
        ranking.time = string.Empty;
        ranking.players = new List<Player>();

        // Each entry holds a user with a name, and a score. Convert.ToInt32 accepts whatever
        // numeric type the parser gave for the score.
        foreach (IDictionary<string, object> entry in (IEnumerable<object>)result.ResultDictionary["data"])
        {
            var user = (IDictionary<string, object>)entry["user"];
            Player player = new Player();
            player.name = (string)user["name"];
            player.score = new Score();
            player.score.rankingScore = Convert.ToInt32(entry["score"]);
            ranking.players.Add(player);
        }

        // Players are sorted highest score first; ties may come in any order.
        ranking.players.Sort((a, b) => b.score.rankingScore.CompareTo(a.score.rankingScore));
        UIRanking.Instance.SetRanking(ranking);
    }
}
