/*
 * Sends the game's HTTP requests to one server and routes each JSON reply to the matching manager.
 * Each request method sets finalURL to baseURL plus an endpoint name, posts a WWWForm, and starts
 * WaitForRequest with a ServerResponse tag. That coroutine waits for the reply and picks a reader
 * by tag; on a transport error it shows the connection popup instead. Readers deserialize with
 * Newtonsoft.Json into the data classes declared after the component and pass the results to
 * managers. The login reply sets playerID, and the create-game reply sets currentToken, which
 * gates Shoot and EndGame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

using Newtonsoft.Json;

using UnityEngine.SceneManagement;

public class ServerCommunicator : MonoBehaviour {

    public string baseURL = "http://203.0.113.10/sport-basketball/";

    /// <summary>
    /// Each request method overwrites this and reads it at once when building its WWW, so no value
    /// is needed after that method returns.
    /// </summary>
    string finalURL = string.Empty;

    [HideInInspector]
    public bool offline;

    [HideInInspector]
	public string errorMessage = string.Empty;

    [HideInInspector]
    static ServerCommunicator instance;
    public static ServerCommunicator Instance { get { return instance; } }


    /// <summary>
    /// Null until the first create-game reply is read; while it is null, Shoot and EndGame return
    /// without sending anything.
    /// </summary>
    string currentToken;
    /// <summary>
    /// Taken from the id in the login reply.
    /// </summary>
    int playerID;
    
    void Awake()
    {
        if(Instance != null)
        {
            return;
        }

        instance = this;
    }
    void Start()
    {
    }

    /// <summary>
    /// Reloads the scene at build index 0.
    /// </summary>
    public void Restart()
    {
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Marks the session offline, shows the tip and loads the Home scene asynchronously; SetOnline
    /// clears the flag after an accepted login.
    /// </summary>
    public void SetOffline()
    {
        offline = true;
        TipManager.Instance.ShowTip();
        SceneManager.LoadSceneAsync("Home");
    }

    public void SetOnline()
    {
        offline = false;
    }

    /// <summary>
    /// Posts the login token and the arn value along with the client version; LoginDataReader reads
    /// the reply and may reject the login or the version.
    /// </summary>
    public void Auth(string token, string arn)
    {
        finalURL = baseURL + "appLogin?";

        WWWForm form = new WWWForm();
        form.AddField("token", token);
        form.AddField("version", "1.5.25");
        form.AddField("arn", arn);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.AUTH));
    }

    /// <summary>
    /// ReadCatchChest reads the reply, the same reader CatchChest uses.
    /// </summary>
    public void VideoWatched(int playerID)
    {
        finalURL = baseURL + "videoWatched?";

        WWWForm form = new WWWForm();
        form.AddField("p", playerID);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.VIDEO));
    }

    /// <summary>
    /// Each item adds another field named items, so the key repeats once per item: items with ids 5
    /// and 7 send items=5 and items=7. The reply's message becomes the game token.
    /// </summary>
    public void CreateGame(int uID, List<Item> items)
    {
        finalURL = baseURL + "createGame?";

        WWWForm form = new WWWForm();
        form.AddField("uid", uID);

        foreach (Item i in items)
        {
            form.AddField("items", i.id);
        }

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.CREATE_GAME));
    }

    /// <summary>
    /// The flag is sent as bool.ToString text, True or False.
    /// </summary>
    public void LoadRanking(int uID, bool current)
    {
        finalURL = baseURL + "loadRanking?";

        WWWForm form = new WWWForm();
        form.AddField("player", uID);
        form.AddField("current", current.ToString());

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.RANKING));
    }

    public void LoadPrizes()
    {
        finalURL = baseURL + "loadPrizes?";

        WWWForm form = new WWWForm();
        form.AddField("p", "prizes");

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.PRIZES));
    }

    public void LoadHistoric(int playerID)
    {
        finalURL = baseURL + "loadHistoric?";

        WWWForm form = new WWWForm();
        form.AddField("playerID", playerID);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.HISTORIC));
    }
    
    public void LoadPlayerInfo(int id = 0)
    {
        finalURL = baseURL + "loadPlayerInfo?";

        WWWForm form = new WWWForm();
        form.AddField("playerID", playerID);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.PLAYER_INFO));
    }
    
    /// <summary>
    /// Floats use the invariant culture so the decimal separator is always a dot: a power of 1.5 is
    /// sent as 1.5 even on a device whose locale writes 1,5. The time argument is sent under the
    /// axisX key.
    /// </summary>
    public void Shoot(int playerID, int position, float power, float horizontalDistance, int score, float time, 
        bool final, int wind, int itemID = 0)
    {
        if (currentToken == null)
        {
            return;
        }

        finalURL = baseURL + "shoot?";

        WWWForm form = new WWWForm();
        form.AddField("playerID", playerID.ToString());
        form.AddField("position", position.ToString());
        form.AddField("power", power.ToString(CultureInfo.InvariantCulture));
        form.AddField("horizontalDistance", horizontalDistance.ToString(CultureInfo.InvariantCulture));
        form.AddField("h", string.Empty);
        form.AddField("f", final.ToString());
        form.AddField("itemID", itemID.ToString());
        form.AddField("score", score.ToString());
        form.AddField("axisX", time.ToString(CultureInfo.InvariantCulture));
        form.AddField("wind", wind);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.SHOOT));
    }

    public void LogTest(int userID, string j)
    {
        finalURL = baseURL + "logTest?";

        WWWForm form = new WWWForm();
        form.AddField("p", userID.ToString());
        form.AddField("j", j);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.BUY));
    }

    public void ValidateAndroidPurchase(string purchaseToken, int playerID, string itemInfo, string transactionID)
    {
        finalURL = baseURL + "validateAndroidPurchase?";

        WWWForm form = new WWWForm();
        form.AddField("u", playerID.ToString());
        form.AddField("pToken", purchaseToken);
        form.AddField("item", itemInfo);
        form.AddField("tID", transactionID);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.BUY));


    }

    public void ValidateApplePurchase(string purchaseToken, int playerID)
    {
        finalURL = baseURL + "validateApplePurchase?";

        WWWForm form = new WWWForm();
        form.AddField("u", playerID.ToString());
        form.AddField("pToken", purchaseToken);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.SHOOT));


    }

    /// <summary>
    /// As with Shoot, nothing is sent until a create-game reply has set currentToken; the token
    /// goes in the t field.
    /// </summary>
    public void EndGame(int playerID, int time)
    {
        if (currentToken == null)
        {
            return;
        }

        finalURL = baseURL + "endTime?";

        WWWForm form = new WWWForm();
        form.AddField("playerID", playerID.ToString());
        form.AddField("time", time);
        form.AddField("t", currentToken);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.GAME_INFO));
    }
    
    public void LoadStoreItems()
    {
        finalURL = baseURL + "loadItems?";

        WWWForm form = new WWWForm();
        form.AddField("r", 0);

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.STORE_ITEMS));
    }

    /// <summary>
    /// The caller supplies the token; ReadBuyItem reads the reply and reloads the player when the
    /// returned id is 0.
    /// </summary>
    public void BuyItem(int itemID, int playerID, string token)
    {
        finalURL = baseURL + "buyItem?";

        WWWForm form = new WWWForm();
        form.AddField("t", token);
        form.AddField("i", itemID.ToString());
        form.AddField("u", playerID.ToString());

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.BUY));
    }

    public void BuyOffer(int playerID)
    {
        finalURL = baseURL + "buyOffer?";

        WWWForm form = new WWWForm();
        form.AddField("pID", playerID.ToString());

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.BUY));
    }

    public void LoadGame(int playerID)
    {
        finalURL = baseURL + "loadGame?";

        WWWForm form = new WWWForm();
        form.AddField("u", playerID.ToString());

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.GAME_INFO));
    }

    /// <summary>
    /// The v field carries the video flag as True or False text.
    /// </summary>
    public void CatchChest(int playerID, bool video)
    {
        finalURL = baseURL + "catchChest?";

        WWWForm form = new WWWForm();
        form.AddField("pID", playerID.ToString());
        form.AddField("v", video.ToString());

        WWW www = new WWW(finalURL, form);
        this.StartCoroutine(WaitForRequest(www, ServerResponse.CATCH_CHEST));
    }

    /// <summary>
    /// Yields until the request finishes, then logs a successful reply and passes its text to the
    /// reader chosen by tag. VIDEO and CATCH_CHEST share ReadCatchChest.
    /// </summary>
    IEnumerator WaitForRequest(WWW www, ServerResponse response)
    {
        yield return www;

        if (www.error == null)
        {
			print(www.text);
			print(response);
            switch (response)
            {
                case ServerResponse.AUTH:
                    LoginDataReader(www.text);
                    break;
                case ServerResponse.RANKING:
                    RankingDataReader(www.text);
                    break;
                case ServerResponse.PRIZES:
                    LoadPrizesDataReader(www.text);
                    break;
                case ServerResponse.HISTORIC:
                    LoadHistoricDataReader(www.text);
                    break;
                case ServerResponse.PLAYER_INFO:
                    LoadPlayerInfoDataReader(www.text);
                    break;
                case ServerResponse.SHOOT:
                    ReadShoot(www.text);
                    break;

                case ServerResponse.CREATE_GAME:
                    ReadCreateGame(www.text);
                    break;
                case ServerResponse.STORE_ITEMS:
                    ReadStoreItems(www.text);
                    break;
                case ServerResponse.BUY:
                    ReadBuyItem(www.text);
                    break;
                case ServerResponse.GAME_INFO:
                    ReadGame(www.text);
                    break;

                case ServerResponse.VIDEO:
                case ServerResponse.CATCH_CHEST:
                    ReadCatchChest(www.text);
                    break;
            }
        }
        else
        {
            // The error text stays in errorMessage for other code to read.
            errorMessage = www.error;

            // Any failed request, a timeout or another error, ends the loader and shows the popup.
            TipManager.Instance.HideTips();
            TipManager.Instance.HideLoader();
            PopupManager.Instance.ShowPopup(PopupManager.POPUP_CONNECTION);

            print("Error! - " + errorMessage + " | Response: " + response);
        }
    }

    /// <summary>
    /// playerID is stored before the error check. A login or version error value is passed straight
    /// to ShowPopup as the popup id; in that case the player is neither stored nor marked online.
    /// </summary>
    void LoginDataReader(string jsonCode)
    {
        Player p = JsonConvert.DeserializeObject<Player>(jsonCode);

        playerID = p.id;

        if(p.error.value == Constants.ERROR_VERSION || p.error.value == Constants.ERROR_LOGIN)
        {
            PopupManager.Instance.ShowPopup(p.error.value);
            return;
        }

        PlayerManager.Instance.SetPlayer(p);

        SetOnline();
    }

    /// <summary>
    /// Hands the ranking to the ranking screen, then hides the loader.
    /// </summary>
    void RankingDataReader(string jsonCode)
    {
        Ranking r = JsonConvert.DeserializeObject<Ranking>(jsonCode);

        UIRanking.Instance.SetRanking(r);
        TipManager.Instance.HideLoader();
    }

    void LoadPrizesDataReader(string jsonCode)
    {
        PrizeHolder p = JsonConvert.DeserializeObject<PrizeHolder>(jsonCode);

        PrizeManager.Instance.SetPrizes(p);
        TipManager.Instance.HideLoader();
    }

    void LoadHistoricDataReader(string jsonCode)
    {
        Historic h = JsonConvert.DeserializeObject<Historic>(jsonCode);
        HistoricManager.Instance.SetHistoric(h);

    }

    /// <summary>
    /// Replaces PlayerManager's player directly instead of going through SetPlayer, then rechecks
    /// bought ads. When the home screen exists, it refreshes that screen and loads the store's
    /// power-ups tab; otherwise it refreshes the power-up slots. Both branches hide the loader.
    /// </summary>
    void LoadPlayerInfoDataReader(string jsonCode)
    {
        Player p = JsonConvert.DeserializeObject<Player>(jsonCode);
        PlayerManager.Instance.player = p;
        PlayerManager.Instance.CheckBoughtAds();

        if (UIHomeManager.Instance != null)
        {
            TipManager.Instance.HideLoader();
            UIHomeManager.Instance.SetParameters(true);
            StoreManager.Instance.LoadStoreItems(ItemUI.POWER_UPS);
        }
        else
        {
            TipManager.Instance.HideLoader();
            PowerUpUIManager.Instance.UpdateSlotsAfterBuy();
        }

        return;
    }

    void ReadShoot(string jsonCode)
    {

    }

    void ReadGame(string jsonCode)
    {
        Game g = JsonConvert.DeserializeObject<Game>(jsonCode);
        GameManagerScript.Instance.ReadGame(g);
    }

    /// <summary>
    /// The reply's message is the game token; a non-empty string tells GameManagerScript the game
    /// started, an empty one that it did not.
    /// </summary>
    void ReadCreateGame(string jsonCode)
    {
        Error r = JsonConvert.DeserializeObject<Error>(jsonCode);
        print(r.message);

        currentToken = r.message;

        GameManagerScript.Instance.StartGame(currentToken.Length > 0);
    }

    /// <summary>
    /// A nonzero id ends here with no feedback; an id of 0 requests player info again, and
    /// LoadPlayerInfoDataReader then reloads the player.
    /// </summary>
    void ReadBuyItem(string jsonCode)
    {
        Error r = JsonConvert.DeserializeObject<Error>(jsonCode);

        if(r.id != 0)
        {
            return;
        }

		LoadPlayerInfo(0);
    }

    void ReadStoreItems(string jsonCode)
    {
        List<Item> items = JsonConvert.DeserializeObject<List<Item>>(jsonCode);

        StoreManager.Instance.ItemsLoaded(items);
    }

    void ReadBuyOffer(string jsonCode)
    {
        Error r = JsonConvert.DeserializeObject<Error>(jsonCode);

        if (r.id != 0)
        {
            return;
        }

        LoadPlayerInfo(0);
    }

    /// <summary>
    /// Same rule as ReadBuyItem: only an id of 0 reloads the player.
    /// </summary>
    void ReadCatchChest(string jsonCode)
    {
        Error r = JsonConvert.DeserializeObject<Error>(jsonCode);

        if (r.id != 0)
        {
            return;
        }

        LoadPlayerInfo(0);
    }

    public void OpenPrivacy()
    {
        Application.OpenURL("http://www.example-games.example/Termos-de-Uso-e-Política-de-Privacidade-Game-Basquete-Sport.pdf");
    }

    public void OpenRules()
    {
        Application.OpenURL("http://www.example-games.example/Regulamento-de-Premia%C3%A7%C3%A3o-do-Game-Basquete-Sport.pdf");
    }

}

[System.Serializable]
public class Inventary
{
    public List<Item> items;
}

public class Historic
{
    public int totalScore;
    public string interval;
    public List<Score> scores;
}

public class PrizeHolder
{
    public string time;
    public List<Prize> prizes;
    public string image;

}

public class StoreReturn
{
    public bool available;
}

public class ReceiptGoogle
{
    public string Payload;
    public string Store;
    public string TransactionID;
}


[System.Serializable]
public class PayloadGoogle
{
    public string json;
}

[System.Serializable]
public class JsonGoogle
{
    public int purchaseState;
    public string purchaseToken;
    public string orderId;
}


[System.Serializable]
public class Constants
{
    /// <summary>
    /// LoginDataReader compares these with Player.error.value and then uses the same value as the
    /// popup id.
    /// </summary>
    public static int ERROR_LOGIN = 1;
    public static int ERROR_VERSION = 2;
}

[System.Serializable]
public class Item
{
    public int id;
    public string name;
    public float value;
    public int typeID;
    public string title;
    public string description;
    public int quantity;
    public bool defaultItem;
    public string image;
    public string storeID;
}

/// <summary>
/// Values after POWERUP count up from 3, so BALL is 4, SHIRT 5 and SCENARIO 6; ADS is set to 8
/// explicitly.
/// </summary>
public enum ItemType
{
    POWERUP = 3,
    BALL,
    SHIRT,
    SCENARIO,
    ADS = 8
}

public class Player
{
    public int id;
    public string name;
    public Error error;
    public Inventary inventary;
    public Score score;
    public int coins;
    /// <summary>
    /// When the JSON has no tags field, the initializer leaves an empty list rather than null.
    /// </summary>
    public List<Tag> tags = new List<Tag>();
    public Offer storeOffer;
    public string pictureURL;
    public string fbAccessToken;
    public int vcInfo;
    public int energyCount;
    public int energyDelayTime;
    public int energyTime;
}

/// <summary>
/// Also serves as a generic reply: the purchase and chest readers check id, and the create-game
/// reader takes message as the token.
/// </summary>
public class Error
{
    public int id;
    public int value;
    public string message;
}

public class Score
{
    public int dailyScore;
    public string day;
    public int position;
    public int rankingScore;
    public int score;
    public int timeConverter;
    public int converter;
    public float rankingTime;
}

public class Game
{
    public int coinsWon;
    public int score;
    public bool finalScore;
    public int convertedScore;
    public int correctThrowsCount;
    public int gameTime;
    public int currentGameTime;
}

public class Ranking
{
    public string time;
    public List<Player> players;
}

public class Prize
{
    public string name;
    public string description;
    public string positionInfo;
}

public class Offer
{
    public string description;
    public int discount;
    public int totalPrice;
    public int discountPrice;
    public List<Item> items;
}

public class Tag
{
    public int id;
    public bool activated;
}

// The server's tag ids are these values.
public enum TagsNewType
{
    /// <summary>
    /// With no explicit values these run from 0 to 3: HOME_NEW_LOJA is 0 and LOJA_MOEDA_NEW_MOEDA
    /// is 3.
    /// </summary>
    HOME_NEW_LOJA,
    LOJA_POWERUP_NEW_POWER,
    LOJA_ITEM_NEW_ITEM,
    LOJA_MOEDA_NEW_MOEDA
}

[System.Serializable]
public class ItemMaterial
{
    public int id;
    public Material material;
}

[System.Serializable]
public class Scenario
{
    public ScenarioType type;
}

// The values are the scenario item ids.
public enum ScenarioType
{
    PRAIA = 38,
    QUADRA = 40
}

public enum ServerResponse
{
    /// <summary>
    /// Tags each request so WaitForRequest can pick a reader; several endpoints share BUY, SHOOT
    /// and GAME_INFO.
    /// </summary>
    AUTH,
    VIDEO,
    CREATE_GAME,
    RANKING,
    PRIZES,
    HISTORIC,
    PLAYER_INFO,
    SHOOT,
    BUY,
    STORE_ITEMS,
    GAME_INFO,
    CATCH_CHEST
}

public enum SoundType
{
    MUSIC,
    EFFECTS,
    BUTTONS
}

// The store's tabs.
public class ItemUI
{
    /// <summary>
    /// Passed to StoreManager.LoadStoreItems to choose a tab; POWER_UPS is the tab loaded after
    /// player info arrives on the home screen.
    /// </summary>
    public const int POWER_UPS = 0;
    public const int ITEMS = 1;
    public const int COINS = 2;
}
