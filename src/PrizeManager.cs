using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Singleton that fills the prize list and counts down the ranking time shown on the home screen.
/// </summary>
public class PrizeManager : MonoBehaviour
{
    public List<PrizeUI> prizesUIs;
    public RawImage prizeImage;
    public Text prizeTime, prizeTimeHome;
    public GameObject prizeHolder;

    private float currentPrizeTime;
    private float timeToAdd = 0;

    private delegate void LoadPictureCallback(Texture texture);

    private bool updateTime;

    [HideInInspector]
    private static PrizeManager instance;
    public static PrizeManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (Instance != null)
        {
            return;
        }
        instance = this;
    }

    void Update()
    {
        // Until SetTime is called, the home countdown label is kept empty every frame.
        if (!updateTime)
        {
            prizeTimeHome.text = string.Empty;
            return;
        }

        // Adds up frame time and ticks once a second; the time past the second is carried over.
        timeToAdd += Time.deltaTime;

        if(timeToAdd < 1)
        {
            return;
        }
        timeToAdd -= 1;

        currentPrizeTime -= 1;
        prizeTimeHome.text = StringUtil.ConvertToTimeRemovingDHMS((currentPrizeTime));

    }

    public void SetTime()
    {
        // Starts counting from the player's ranking time. It is reduced by 1 per tick and has no
        // lower bound, so it can go below zero.
        currentPrizeTime = PlayerManager.Instance.player.score.rankingTime;
        updateTime = true;
    }

    public void LoadPrizes()
    {
        SoundManager.Instance.PlaySoundFromSourceByName("BtnOk", SoundType.BUTTONS, false);
        TipManager.Instance.ShowLoader(false);
        ServerCommunicator.Instance.LoadPrizes();
    }

    // Set prizes from LoadPrize response
    public void SetPrizes(PrizeHolder holder)
    {
        List<Prize> prizes = holder.prizes;
        // Entries with no position info are skipped, but their index is still used up, so the UI
        // slot with that index keeps its old content.
        for (int i = 0; i < prizes.Count; i++)
        {
            // Check if prize is valid
            if(prizes[i].positionInfo == null)
            {
                continue;
            }

            // Check if size of response prizes is more than local prizes
            if (i >= prizesUIs.Count)
            {
                // Extra prizes clone the last UI entry and keep the clone in prizesUIs, so a later
                // call reuses it. Needs at least one prefab in the list.
                PrizeUI newPrize = Instantiate(prizesUIs[prizesUIs.Count - 1], Vector3.zero, Quaternion.identity);
                newPrize.transform.SetParent(prizeHolder.transform);
                newPrize.transform.localPosition = Vector3.zero;
                newPrize.transform.localScale = Vector3.one;
                newPrize.SetPrize(prizes[i].name, prizes[i].description, prizes[i].positionInfo);
                prizesUIs.Add(newPrize);
            }
            else
            {
                prizesUIs[i].SetPrize(prizes[i].name, prizes[i].description, prizes[i].positionInfo);
            }

        }

        prizeTime.text = holder.time;
        StartCoroutine(LoadPictureEnumerator(holder.image));

    }

    private IEnumerator LoadPictureEnumerator(string url)
    {
        // Waits for the download, then applies its texture if it succeeded.
        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
            MyPictureCallback(www.texture);
    }

    void MyPictureCallback(Texture texture)
    {
        prizeImage.texture = texture;
        // Sets the tint to white so the picture shows in its own colors.
        prizeImage.color = Color.white;
    }

}
