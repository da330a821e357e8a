/*
 * Animates the end-of-game summary. ShowFinalScore activates the panel and starts five staggered
 * counters for score, time, total score, matches and coins. Each counter sets its text to zero,
 * waits a delay, then runs its Update method, which adds a fixed share of the target and
 * reschedules itself every 1/timeAnim seconds until it reaches the target. When the total score
 * finishes, it is compared with the ranking score read in Awake; if it is higher, it is saved and
 * the new-top flag is shown. PlayCoin raises the coin target and restarts the coin counter from
 * its current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverCanvasManager : MonoBehaviour
{

    public Text FinalScoreTxt;
    public Text FinalTimeTxt;
    public Text TotalScoreTxt;
    public Text matches;
    public Text coins;

    private int totalMatches;
    private int currentMatches;

    private float currentTime;
    private float time;

    private float currentCoins;
    private float totalCoins;

    private float score;
    private float currentScore;

    private float totalScore;
    private float currentTotalScore;

    /// <summary>
    /// Ranking score read once in Awake; a finished total score above it triggers the save and the
    /// flag.
    /// </summary>
    private int lastRank;
    private int currentRank;

    public GameObject FlagToNewTopDayScore;

    //controla a velocidade do rank
    private float timeAnim = 30;

    private static GameOverCanvasManager instance = null;
    #region PUBLIC METHODS

    public static GameOverCanvasManager Instance
    {
        get { return instance; }
       
    }

    void Awake()
    {
        instance = this;
        // PlayerManager and its player must already exist when this Awake runs.
        lastRank = PlayerManager.Instance.player.score.rankingScore;
    }

    // SCORE
    public void ShowScore(float newScore)
    {
        score = newScore;
        currentScore = 0;
        FinalScoreTxt.text = "0";
        // Methods are scheduled by name, so renaming UpdateScore or PlaySoundScoreChange means
        // updating these strings too.
        Invoke("UpdateScore",0.6f);
        Invoke("PlaySoundScoreChange", 0.6f);
    }

    void UpdateScore()
    {
        // With a target of zero or less, the first call goes straight to the else branch and shows
        // the exact value.
        if (currentScore < score)
        {
            currentScore += score/timeAnim;
            FinalScoreTxt.text = ((int)currentScore).ToString();
            Invoke("UpdateScore", 1 / timeAnim);
        }
        else
        {
            // Clamps the overshoot from the last step back to the exact target.
            currentScore = score;
            FinalScoreTxt.text = ((int)currentScore).ToString();
        }
    }

    void PlaySoundScoreChange()
    {
        SoundManager.Instance.PlaySoundFromSourceByName("Score", SoundType.EFFECTS, false);
    }

    //TIME
    public void ShowFinalTime(float newTime)
    {
        time = newTime;
        currentTime = 0;
        FinalTimeTxt.text = "0";
        Invoke("UpdateTime", 1f);
    }

    void UpdateTime()
    {
        if (currentTime < time)
        {
            currentTime += time/timeAnim;
            // The n0 format rounds to a whole number and uses the current culture's group
            // separators.
            FinalTimeTxt.text = currentTime.ToString("n0");
            Invoke("UpdateTime", 1 / timeAnim);
        }
        else
        {
            currentTime = time;
            FinalTimeTxt.text = currentTime.ToString("n0");
        }
    }

    // TOTAL SCORE
    public void ShowTotalScore(float newTotalScore)
    {

        totalScore = newTotalScore;
        currentTotalScore = 0;
        TotalScoreTxt.text = "0";

        // Caso estejamos offline, show OFFLINE imediatamente.
        if ( newTotalScore == -1 )
        {
            TotalScoreTxt.text = "OFFLINE";
            return;
        }

        {
            // Only a real total schedules the counter, so in the offline case the rank check and
            // save below never run.
            Invoke("UpdateTotalScore", 1.5f);

        }


    }

    void UpdateTotalScore()
    {
        if (currentTotalScore < totalScore)
        {
            currentTotalScore += totalScore/timeAnim;
            TotalScoreTxt.text = ((int)currentTotalScore).ToString();
            Invoke("UpdateTotalScore", 1 / timeAnim);
        }
        else
        {
            currentTotalScore = totalScore;
            TotalScoreTxt.text = ((int)currentTotalScore).ToString();

            // This check runs once per count, when the counter reaches its target.
            if (lastRank < totalScore)
            {
                 SocialManager.Instance.SaveScore((int)totalScore);
                FlagToNewTopDayScore.SetActive(true);
            }
        }
       
    }

    public void ShowTotalMatches(int newTotalMatches)
    {
        totalMatches = newTotalMatches;
        currentMatches = 0;
        matches.text = currentMatches.ToString();
        Invoke("UpdateTotalMatches", 2f);
    }

    void UpdateTotalMatches()
    {
        if (currentMatches < totalMatches)
        {
            // Matches step in whole numbers of at least 1. With 10 matches, 10/30 truncates to 0,
            // so the step is 1 and the count takes ten ticks; with 90 matches the step is 3.
            currentMatches += (int)(totalMatches / timeAnim) <1? 1:(int)(totalMatches / timeAnim);
            matches.text = currentMatches.ToString();
            Invoke("UpdateTotalMatches", 1 / timeAnim);
        }
        else
        {
            currentMatches = totalMatches;
            matches.text = currentMatches.ToString();
        }
    }

    public void ShowTotalCoins(int newTotalCoins)
    {
        totalCoins = newTotalCoins;
        currentCoins = 0;
        coins.text = currentCoins.ToString("n0");
        Invoke("UpdateTotalCoin", 2f);
    }

    void UpdateTotalCoin()
    {
        print("UpdateTotalCoin");
        if (currentCoins < totalCoins)
        {
            currentCoins += totalCoins / timeAnim;
            coins.text = currentCoins.ToString("n0");
            Invoke("UpdateTotalCoin", 1 / timeAnim);
        }
        else
        {
            currentCoins = totalCoins;
            coins.text = currentCoins.ToString("n0");
        }

    }


    #endregion

    #region PRIVATE METHODS

    public void ShowFinalScore(Game game)
    {
        gameObject.SetActive(true);

        ShowScore(game.score);
        ShowFinalTime(game.gameTime);
        // A convertedScore of -1 makes the total show OFFLINE instead of counting.
        ShowTotalScore(game.convertedScore);
        ShowTotalMatches(game.correctThrowsCount);
        ShowTotalCoins(game.coinsWon);

        print(lastRank + "/" + totalScore);       

    }

    public void PlayCoin()
    {
        // currentCoins keeps its value, so the rescheduled UpdateTotalCoin counts up from the
        // shown amount to the raised target instead of starting from zero.
        totalCoins += PlayerManager.Instance.player.vcInfo;
        SFXManager.Instance.ShowParticle(15, 3, true);
        SoundManager.Instance.PlaySoundFromSourceByName("BtnComprar2", SoundType.BUTTONS, false);
        Invoke( "UpdateTotalCoin" , 0.5f );
        Invoke( "PlaySoundScoreCurtoChange" , 0.5f );
    }

    void PlaySoundScoreCurtoChange()
    {
        print("SomScoreCurto");
        SoundManager.Instance.PlaySoundFromSourceByName("ScoreCurto", SoundType.EFFECTS, false);
    }
    #endregion
}
