using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The match's HUD.
/// </summary>
public class UIManager : MonoBehaviour
{
    public Text pontuacaoText;
    public Text multiplierText;
    public Text timerText;
    public Text counterText;
    public Text windText;
    public GameObject endGameTxt;
    public GameObject vignetteAzul;
    public PerfectPowerVisualClueManager powerUpClue;

    // The marks of the hits in a row.
    public List<GameObject> sequences;
    // One arrow for each wind position.
    public List<GameObject> winds;

    private int counter;

    private static UIManager instance;
    public static UIManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    // 3, 2, 1, one a second, then hidden as the whistle blows.
    public void StartCounter()
    {
        counter = 3;
        Count();
    }

    void Count()
    {
        counterText.gameObject.SetActive(counter > 0);
        counterText.text = counter.ToString();

        if (counter > 0)
        {
            counter--;
            Invoke("Count", 1);
        }
    }

    public void ShowSequences(int pointsOnRow)
    {
        for (int i = 0; i < sequences.Count; i++)
        {
            sequences[i].SetActive(i < pointsOnRow);
        }
    }

    public void HideSequences()
    {
        ShowSequences(0);
    }

    public void ActivateWinds(int position, float strong)
    {
        for (int i = 0; i < winds.Count; i++)
        {
            winds[i].SetActive(i == position);
        }
        windText.text = strong.ToString();
    }
}
