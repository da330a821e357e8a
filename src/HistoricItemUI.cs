/*
 * Fills one history row with the given day text and the score formatted by StringUtil.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoricItemUI : MonoBehaviour
{

    public Text day;
    public Text score;

    public void SetHistoric(int score, string day)
    {
        this.day.text = day;
        this.score.text = StringUtil.ConvertToScore(score);
    }
}
