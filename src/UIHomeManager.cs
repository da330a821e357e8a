using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The home screen: the player's name, coins, ranking and picture.
/// </summary>
public class UIHomeManager : MonoBehaviour
{
    public Text playerName, coins, rankingPosition, rankingScore;
    public RawImage picture;

    // Set when a purchase is made from the home's store.
    [HideInInspector]
    public bool fromHome;

    private static UIHomeManager instance;
    public static UIHomeManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SoundManager.Instance.PlaySoundFromSourceByName("BG OutGame", SoundType.MUSIC, true);
        SetParameters(!ServerCommunicator.Instance.offline);
    }

    public void SetParameters(bool online)
    {
        // Offline with no player yet, the home shows the offline profile.
        if (!online && PlayerManager.Instance.player == null)
        {
            PlayerManager.Instance.LoadNewPlayer();
        }

        Player player = PlayerManager.Instance.player;
        playerName.text = player.name;
        coins.text = StringUtil.ConvertToScore(player.coins);
        rankingPosition.text = player.score.position + "º";
        rankingScore.text = StringUtil.ConvertToScore(player.score.rankingScore);
        picture.texture = SocialManager.Instance.userPicture;

        PrizeManager.Instance.SetTime();

        // After a purchase from the home, the badges already seen stay hidden.
        if (!fromHome)
        {
            TagNewManager.Instance.LoadTagsInfo();
        }
        fromHome = false;

        InventoryManager.Instance.LoadCurrentInventory();
        TipManager.Instance.HideTips();
    }

    public void Play()
    {
        SceneManager.LoadSceneAsync(2);
    }
}
