/*
 * Shows a player's score history. LoadHistoric asks ServerCommunicator for the current player's
 * history; SetHistoric takes a Historic, removes the previous rows, fills the total and interval
 * texts and creates one row per score under the holder. currentHistoricUI tracks the created rows
 * so the next SetHistoric can destroy them.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HistoricManager : MonoBehaviour
{

    public Text totalScore;
    public Text interval;

    private List<HistoricItemUI> currentHistoricUI;
    public HistoricItemUI historicItemPrefab;
    public GameObject historicHolder;

    [HideInInspector]
    private static HistoricManager instance;

    #region PUBLIC METHODS

    public static HistoricManager Instance
    {
        get { return instance; }        
    }

    void Awake()
    {
        // Only the first instance registers; any later one keeps running but is not reachable
        // through Instance.
        if (Instance != null)
        {
            return;
        }

        instance = this;
    }

    void Start()
    {
        // SetHistoric depends on this list, so it must not be called before Start.
        currentHistoricUI = new List<HistoricItemUI>();
     }

     public void LoadHistoric()
     {
        ServerCommunicator.Instance.LoadHistoric(PlayerManager.Instance.player.id);
    }

    public void SetHistoric(Historic historic)
    {
        // Clearing first keeps rows from piling up across repeated loads.
        ClearList();

        totalScore.text = StringUtil.ConvertToScore(historic.totalScore);
        interval.text = historic.interval;

        foreach (Score scoreItem in historic.scores)
        {
            var currentHistoric = Instantiate(historicItemPrefab, Vector3.zero, Quaternion.identity);
            currentHistoric.SetHistoric(scoreItem.rankingScore, scoreItem.day);
            // SetParent keeps the world position by default, so the local position and scale are
            // reset afterwards to place the row under the holder's layout.
            currentHistoric.gameObject.transform.SetParent(historicHolder.transform);
            currentHistoric.transform.localPosition = Vector3.zero;
            currentHistoric.transform.localScale = Vector3.one;
            currentHistoricUI.Add(currentHistoric);
        }
    }

    #endregion

    #region PRIVATE METHODS

    private void ClearList()
    {
        for (int i = 0; i < currentHistoricUI.Count; i++)
        {
            Destroy (currentHistoricUI [i].gameObject);
        }
        currentHistoricUI.Clear();

        totalScore.text = "Carregando...";
        interval.text = "Carregando...";
    }

    #endregion

}
