/*
 * Holds the current Player, the equipped shirt and ball materials and the ad state behind a static
 * instance. SetPlayer accepts a player, resets PlayerPrefs when the player id changes, checks for
 * a purchased ad item and loads the Home scene. LoadNewPlayer builds a local player with a
 * starting inventory.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class PlayerManager : MonoBehaviour {

    public Player player;

    [HideInInspector]
    public bool alreadyLoaded;
    [HideInInspector]
    public bool alreadyPlayed;
    [HideInInspector]
    public bool realPlaying;

    [HideInInspector]
    private static PlayerManager instance;

    public Material shirtMaterial;
    public Material ballMaterial;

    public GoogleMobileAds.Api.InterstitialAd currentInterstitial;
    public GoogleMobileAds.Api.BannerView currentBannerView;
    /// <summary>
    /// CheckBoughtAds sets this when an ad item with quantity above 0 is owned; nothing here clears
    /// it.
    /// </summary>
    [HideInInspector]
    public bool boughtAds;
    public static PlayerManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {

        // A second instance returns without replacing the registered one.
        if (Instance != null)
        {
            return;
        }
        instance = this;
    }

    // Check if load is for real player (sequence after server instructions about user offline as states)
    public void SetPlayer(Player player)
    {
        // A player with id 0 is accepted only while the communicator is offline; otherwise the
        // call does nothing, not even loading Home.
        if(player.id != 0 || ServerCommunicator.Instance.offline)
        {
            this.player = player;
            // GetInt yields 0 for a missing key, so a first run with a nonzero id also wipes.
            // Example: a saved pID of 7 and a new id of 9 clear all saved selections, and then 9
            // is stored.
            if (player.id != PlayerPrefs.GetInt("pID"))
            {
                PlayerPrefs.DeleteAll();
            }
            // Written after DeleteAll so the new id survives the wipe.
            PlayerPrefs.SetInt("pID", player.id);
            CheckBoughtAds();
            // Runs last, once the player and its ad state are in place.
            LoadHome();
        }
    }

    // Load Home scene
    public void LoadHome()
    {
        SceneManager.LoadSceneAsync("Home");
    }

    public void CheckBoughtAds()
    {
        // Stops at the first ad-type item with quantity above 0.
        foreach (Item item in player.inventary.items)
        {
            if (item.typeID == ItemType.ADS.GetHashCode() && item.quantity > 0)
            {
                boughtAds = true;
                return;
            }
            
        }
    }

    /// <summary>
    /// Builds a player in memory with six power-ups of quantity 5 and one each of ball 35, shirt 37
    /// and scenario 38. It stores the player as current and returns it. Those cosmetic ids need
    /// matching entries in InventoryManager's lists for their materials to show.
    /// </summary>
    public Player LoadNewPlayer()
    {
        Player player = new Player();
        player.name = "Leozinho";
        player.energyCount = 5;
        player.energyDelayTime = 6000000;
        player.energyTime = 6000000;
        Inventary inventary = new Inventary();
        List<Item> items = new List<Item>();
        Item item = new Item();
        item.id = 1;
        item.name = "Cesta Maior";
        item.value = 0;
        item.typeID = ItemType.POWERUP.GetHashCode();
        item.title = item.name;
        item.description = "Dificuldades em fazer pontos? Não se preocupe, esse item aumenta a cesta junto com suas chances!";
        item.quantity = 5;
        items.Add(item);
        item = new Item();
        item.id = 2;
        item.name = "Multiplicador x2";
        item.value = 0;
        item.typeID = ItemType.POWERUP.GetHashCode();
        item.title = item.name;
        item.description = "Deseja ganhar mais pontos toda vez que acertar a cesta? Utilize o multiplicador de pontos!";
        item.quantity = 5;
        items.Add(item);
        item = new Item();
        item.id = 3;
        item.name = "Barra de Força";
        item.value = 0;
        item.typeID = ItemType.POWERUP.GetHashCode();
        item.title = item.name;
        item.description = "Com esse item você melhora consideravelmente a precisão do seu arremosso!";
        item.quantity = 5;
        items.Add(item);
        item = new Item();
        item.id = 4;
        item.name = "Segunda Chance";
        item.value = 0;
        item.typeID = ItemType.POWERUP.GetHashCode();
        item.title = item.name;
        item.description = "Errar um erremesso não é problema. Utilize a segunda chance e não perca uma bola sequer!";
        item.quantity = 5;
        items.Add(item);
        item = new Item();
        item.id = 5;
        item.name = "Congelar Tempo";
        item.value = 0;
        item.typeID = ItemType.POWERUP.GetHashCode();
        item.title = item.name;
        item.description = "Gostaria de ter mais tempo para fazer cestas com calma? Congele o tempo com esse power-up!";
        item.quantity = 5;
        items.Add(item);
        item = new Item();
        item.id = 6;
        item.name = "Bola Perfeita";
        item.value = 0;
        item.typeID = ItemType.POWERUP.GetHashCode();
        item.title = item.name;
        item.description = "Conhece o termo \"Chuá\"? Com a bola perfeita você nunca vai errar uma cesta!";
        item.quantity = 5;
        items.Add(item);

        item = new Item();
        item.id = 35;
        item.name = "Bola Padrão";
        item.value = 0;
        item.typeID = ItemType.BALL.GetHashCode();
        item.title = item.name;
        item.description = "Bola de basquete padrão na cor laranja!";
        item.quantity = 1;
        items.Add(item);

        item = new Item();
        item.id = 37;
        item.name = "Camisa Basquete Oficial";
        item.value = 0;
        item.typeID = ItemType.SHIRT.GetHashCode();
        item.title = item.name;
        item.description = "Camisa Padrão";
        item.quantity = 1;
        items.Add(item);

        item = new Item();
        item.id = 38;
        item.name = "Praia";
        item.value = 0;
        item.typeID = ItemType.SCENARIO.GetHashCode();
        item.title = item.name;
        item.description = "Aproveite o sol enquanto joga basquete!";
        item.quantity = 1;
        items.Add(item);

        inventary.items = items;
        player.inventary = inventary;

        Score score = new Score();
        score.dailyScore = 0;
        score.day = "--";
        score.position = 999;
        score.rankingScore = 0;
        score.score = 0;
        score.timeConverter = 1;
        score.converter = 100;
        player.score = score;

        // Assigned directly, which skips SetPlayer's PlayerPrefs reset and scene load.
        this.player = player;
        return player;
    }
}
