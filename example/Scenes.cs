// The scenes, built in code as the engine would load them: the objects, the inspector fields that
// the scripts read, tags, animator triggers with the states they lead to, and button wiring.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class Scenes
{
    /// <summary>
    /// Scene names by build index, in the same order as Build's switch, so 0 is Intro and 2 is the
    /// match. Program hands this array to the engine loop and loads index 0 first.
    /// </summary>
    public static readonly string[] names = { "Intro", "Start", "Game", "Home" };
    /// <summary>
    /// Program's --server replaces this value before any scene is built, and derives the picture
    /// base URL from it at that point. Managers copies the value into the communicator once, so
    /// later changes don't reach a communicator that already exists.
    /// </summary>
    public static string serverURL = "http://127.0.0.1:5000/sport-basketball/";

    /// <summary>
    /// This is the engine loop's scene builder, as Program wires it. An index outside 0 to 3 builds
    /// nothing.
    /// </summary>
    public static void Build(int index)
    {
        switch (index)
        {
            case 0: Intro(); break;
            case 1: Start(); break;
            case 2: Match(); break;
            case 3: Home(); break;
        }
    }

    /// <summary>
    /// Parenting keeps the object's local position, rotation and scale (worldPositionStays is
    /// false), so a localPosition set afterwards is relative to the parent. An object made inactive
    /// stops Program's screen listing from descending into it, so it and all its children stay off
    /// the listing.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.SetActive(active);
        return g;
    }

    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    /// <summary>
    /// The text defaults to empty, and the screen listing prints only labels that have text. A bare
    /// label therefore shows nothing until a script fills it.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "", bool active = true)
    {
        var label = Add<Text>(name, parent, active);
        label.text = text;
        return label;
    }

    /// <summary>
    /// Buttons are always created active. Each call becomes a listener in the order given, and
    /// passing none leaves the button without one.
    /// </summary>
    static Button Btn(string name, GameObject parent, params UnityAction[] calls)
    {
        var button = Add<Button>(name, parent);
        foreach (UnityAction call in calls) button.onClick.AddListener(call);
        return button;
    }

    // A private field that the inspector shows.
    static void Serialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Each name gets one child AudioSource, in argument order, so a list index picks a sound by
    /// its position in this call.
    /// </summary>
    static List<AudioSource> Sources(GameObject parent, params string[] sounds) =>
        sounds.Select(sound => Add<AudioSource>(sound, parent)).ToList();

    /// <summary>
    /// The intro is a single object holding its audio source and the script that plays it.
    /// </summary>
    static void Intro()
    {
        GameObject intro = Obj("Vinheta");
        intro.AddComponent<AudioSource>();
        intro.AddComponent<RenrovikIntro>();
    }

    /// <summary>
    /// This field is set only by Managers. Start binds its login button to this instance, so
    /// Managers must run first, and later builds of Start reuse the instance from the first run.
    /// </summary>
    static FBLogin facebook;

    /// <summary>
    /// The check on ServerCommunicator.Instance decides whether the persistent managers get built.
    /// When it is already set, the managers from an earlier build carry on.
    /// </summary>
    static void Start()
    {
        if (ServerCommunicator.Instance == null) Managers();
        GameObject login = Obj("Login");
        login.AddComponent<UIStartManager>().fbBtn = Btn("Entrar com Facebook", login, facebook.LoginFB);
    }

    // Kept across scenes: the login goes on into the home, for its logout and login from the map.
    static void Managers()
    {
        GameObject managers = Obj("Managers");
        // DontDestroyOnLoad on this root carries its whole subtree across scene loads, including
        // the tips, popups and sound sources.
        Object.DontDestroyOnLoad(managers);
        facebook = managers.AddComponent<FBLogin>();
        var server = managers.AddComponent<ServerCommunicator>();
        server.baseURL = serverURL;
        managers.AddComponent<PlayerManager>();
        managers.AddComponent<SocialManager>();

        var tips = managers.AddComponent<TipManager>();
        tips.tipObj = Obj("Dica", managers);
        // Only the first tip starts visible. The second is built hidden.
        tips.tips = new List<GameObject>
        {
            Label("Dica 1", tips.tipObj, "Arraste para cima para arremessar").gameObject,
            Label("Dica 2", tips.tipObj, "Acertos seguidos multiplicam os pontos", false).gameObject,
        };
        tips.loader = Label("Carregando", managers, "Carregando...", false).gameObject;

        GameObject connection = Obj("Popup conexao", managers, false);
        Label("Mensagem", connection, "Sem conexão com a internet");
        // Each popup button hides its popup first, then calls the server. In the popup list the
        // connection popup comes first, then the login and version popups.
        Btn("Tentar de novo", connection, () => connection.SetActive(false), server.Restart);
        Btn("Jogar offline", connection, () => connection.SetActive(false), server.SetOffline);
        managers.AddComponent<PopupManager>().popups = new List<GameObject>
        {
            connection, Popup(managers, "Popup login", "Não foi possível entrar"), Popup(managers, "Popup versao", "Atualize o jogo"),
        };

        // The order of names sets each sound's index in its list: 'BG OutGame' is music 0,
        // 'Acertou1' is effect 0 and 'BtnSelect' is button 0.
        var sounds = managers.AddComponent<SoundManager>();
        sounds.music = Sources(managers, "BG OutGame", "BG InGame");
        sounds.effects = Sources(managers, "Acertou1", "Acertou2", "1", "PwSegundaChance", "PwX2Sair", "Fogo", "PwBolaPerfeita",
            "ApitoFinal", "ApitoIntervalo", "ApitoInicial", "HitTabela", "HitGrade", "HitRede", "HitChua", "Score", "ScoreCurto",
            "Shoot", "PwCongelar", "PwCestaMaior", "PwX2Entrar");
        sounds.buttons = Sources(managers, "BtnSelect", "BtnOk", "BtnComprar", "BtnComprar2");
    }

    /// <summary>
    /// The popup starts hidden, and its OK button hides it again.
    /// </summary>
    static GameObject Popup(GameObject parent, string name, string message)
    {
        GameObject popup = Obj(name, parent, false);
        Label("Mensagem", popup, message);
        Btn("OK", popup, () => popup.SetActive(false));
        return popup;
    }

    /// <summary>
    /// The home scene reads ServerCommunicator.Instance at build time, so the Start scene's
    /// managers must already exist. The privacy and rules buttons stay bound to that instance.
    /// </summary>
    static void Home()
    {
        // Templates that the lists copy their entries from, off screen.
        GameObject models = Obj("Modelos", null, false);
        GameObject home = Obj("Home");
        ServerCommunicator server = ServerCommunicator.Instance;

        var ui = home.AddComponent<UIHomeManager>();
        ui.playerName = Label("Nome", home);
        ui.coins = Label("Moedas", home);
        ui.rankingPosition = Label("Posicao", home);
        ui.rankingScore = Label("Pontos", home);
        ui.picture = Add<RawImage>("Foto", home);
        Btn("Jogar", home, ui.Play);
        Btn("Privacidade", home, server.OpenPrivacy);
        Btn("Regulamento", home, server.OpenRules);

        var tags = Add<TagNewManager>("Novidades", home);
        // Each value of TagsNewType gets one hidden NOVO badge, tagged with its own value.
        tags.allTags = Enum.GetValues<TagsNewType>().Select(type =>
        {
            var badge = Label("Novo " + type, tags.gameObject, "NOVO", false).gameObject.AddComponent<TagNew>();
            badge.tagType = type;
            return badge;
        }).ToList();

        var prizes = Add<PrizeManager>("Premios", home);
        prizes.prizeHolder = Obj("Lista", prizes.gameObject);
        // Exactly three prize rows are built, and they live under prizeHolder.
        prizes.prizesUIs = Enumerable.Range(1, 3).Select(i =>
        {
            var row = Add<PrizeUI>("Premio " + i, prizes.prizeHolder);
            row.name = Label("Nome", row.gameObject);
            row.description = Label("Descricao", row.gameObject);
            row.positionText = Label("Colocacao", row.gameObject);
            return row;
        }).ToList();
        prizes.prizeImage = Add<RawImage>("Imagem", prizes.gameObject);
        prizes.prizeTime = Label("Periodo", prizes.gameObject);
        prizes.prizeTimeHome = Label("Tempo para o premio", home);

        var historic = Add<HistoricManager>("Historico", home);
        historic.totalScore = Label("Total", historic.gameObject);
        historic.interval = Label("Intervalo", historic.gameObject);
        historic.historicHolder = Obj("Dias", historic.gameObject);
        historic.historicItemPrefab = Add<HistoricItemUI>("Dia", models);
        historic.historicItemPrefab.day = Label("Data", historic.historicItemPrefab.gameObject);
        historic.historicItemPrefab.score = Label("Pontos", historic.historicItemPrefab.gameObject);

        var ranking = Add<UIRanking>("Ranking", home);
        ranking.rankingTime = Label("Periodo", ranking.gameObject);
        ranking.rankingInfo = Label("Info", ranking.gameObject);
        // The rows named 1º to 3º are the podium and are marked firstToThird. The template row and
        // the player's own row are not marked.
        ranking.firstToThirdPosition = Enumerable.Range(1, 3).Select(i => RankingRow(i + "º", ranking.gameObject, true)).ToList();
        ranking.rankingHolder = Obj("Demais", ranking.gameObject);
        ranking.rankingPlayerPrefab = RankingRow("Linha", models, false);
        ranking.playerScore = RankingRow("Eu", ranking.gameObject, false);
        // The Anterior button passes false and the Atual button passes true.
        ranking.previous = Btn("Anterior", ranking.gameObject, () => ranking.LoadRanking(false));
        ranking.next = Btn("Atual", ranking.gameObject, () => ranking.LoadRanking(true));
        Btn("Amigos", ranking.gameObject, ranking.LoadFacebookRanking);
        // The default texture has a name, so the screen listing shows it as 'picture sem foto'.
        ranking.defaultTexture = new Texture2D { name = "sem foto" };
        ranking.defaultName = "---";
        ranking.defaultScore = "0";

        var offer = Add<OfferUI>("Oferta", home);
        offer.offerTime = Label("Tempo", offer.gameObject);
        offer.offerDescription = Label("Descricao", offer.gameObject);
        offer.offerDiscount = Label("Desconto", offer.gameObject);
        offer.offerOldPrice = Label("De", offer.gameObject);
        offer.offerCurrentPrice = Label("Por", offer.gameObject);
        offer.offerItemHolder = Obj("Itens", offer.gameObject);
        offer.offerItemPrefab = Add<OfferItem>("Item", models);
        offer.offerItemPrefab.texture = offer.offerItemPrefab.gameObject.AddComponent<RawImage>();
        offer.offerItemPrefab.quantity = Label("Quantidade", offer.offerItemPrefab.gameObject);
        // The lambda reads the player's id at tap time, not at build time, so it uses whichever
        // player PlayerManager holds then. The server is the one captured when the scene was
        // built.
        offer.offerBtn = Btn("Comprar oferta", offer.gameObject, () => server.BuyOffer(PlayerManager.Instance.player.id));
        offer.offerBtnHider = Label("Moedas insuficientes", offer.gameObject, "Moedas insuficientes", false).gameObject;

        var store = Add<StoreManager>("Loja", home);
        store.itemsHolder = Obj("Itens", store.gameObject);
        // Each tab passes one of ItemUI's constants to the same loader.
        Btn("Aba power-ups", store.gameObject, () => store.LoadStoreItems(ItemUI.POWER_UPS));
        Btn("Aba itens", store.gameObject, () => store.LoadStoreItems(ItemUI.ITEMS));
        Btn("Aba moedas", store.gameObject, () => store.LoadStoreItems(ItemUI.COINS));
        var entry = Add<PowerUPsUI>("Produto", models);
        entry.name = Label("Nome", entry.gameObject);
        entry.coinsQuantity = Label("Quantidade", entry.gameObject);
        entry.value = Label("Preco", entry.gameObject);
        entry.description = Label("Descricao", entry.gameObject);
        entry.image = Add<RawImage>("Imagem", entry.gameObject);
        entry.bought = Label("Comprado", entry.gameObject, "COMPRADO", false).gameObject;
        entry.buyBtn = Btn("Comprar", entry.gameObject, entry.BuyItem);
        store.powerUPsPrefab = entry;
        var pack = Add<CoinsUI>("Pacote", models);
        pack.name = Label("Nome", pack.gameObject);
        pack.coinsQuantity = Label("Moedas", pack.gameObject);
        pack.image = Add<RawImage>("Imagem", pack.gameObject);
        // The price label sits inside the buy button, so it shows and hides with the button.
        pack.value = Label("Preco", Btn("Comprar", pack.gameObject, pack.BuyItem).gameObject);
        store.coinsPrefab = pack;

        GameObject mascot = Obj("Mascote", home);
        var animator = mascot.AddComponent<Animator>();
        // The mascot starts idle. For i from 0 to 2, the trigger Mascote i leads to Danca i, and
        // each dance exits back to Idle-Padrao. The trigger names are paramName followed by 0 to
        // 2.
        animator.state = "Idle-Padrao";
        for (int i = 0; i < 3; i++)
        {
            animator.triggers["Mascote" + i] = "Danca" + i;
            animator.exits["Danca" + i] = (2f, "Idle-Padrao");
        }
        mascot.AddComponent<MascotAnimManager>().paramName = "Mascote";

        GameObject camera = Obj("Camera", home);
        camera.AddComponent<Camera>();
        var tilt = camera.AddComponent<AccelerometerMoveCam>();
        GameObject body = Obj("Jogador", camera);
        // The body is a child of the camera, so it moves with it. The scenery is a separate child
        // of home.
        tilt.player = body.transform;
        tilt.others = Obj("Cenario", home).transform;
        tilt.sensitive = 0.1f;
        // 60f is boxed as a float, so the private field must be a float for SetValue to take it.
        // The name must match a private instance field declared on AccelerometerMoveCam itself,
        // since GetField with these flags skips base-class private fields.
        Serialized(tilt, "speed", 60f);

        var inventory = Add<InventoryManager>("Inventario", home);
        GameObject shelf = inventory.gameObject;
        // Each category has two looks, keyed by id. Each material carries only a name, which is
        // what the screen listing prints for renderers.
        inventory.shirts = new List<ItemMaterial> { Look(37, "camisa oficial"), Look(39, "camisa azul") };
        inventory.balls = new List<ItemMaterial> { Look(35, "bola laranja"), Look(36, "bola azul") };
        inventory.scenarios = new List<ItemMaterial> { Look(38, "praia"), Look(40, "quadra") };
        inventory.gameScenarios = new List<Scenario> { new Scenario { type = ScenarioType.PRAIA }, new Scenario { type = ScenarioType.QUADRA } };
        inventory.playerRenderer = Add<SkinnedMeshRenderer>("Corpo", body);
        inventory.playerRenderer.sharedMaterials = new[] { new Material { name = "pele" }, null };
        // These are the renderers that show the equipped items: the mascot's shirt and ball, and
        // the scenery floor. The shelf's own preview renderers follow.
        inventory.shirtsRenderers = new List<Renderer> { Add<Renderer>("Camisa do mascote", mascot) };
        inventory.ballsRenderers = new List<Renderer> { Add<Renderer>("Bola do mascote", mascot) };
        inventory.scenariosRenderers = new List<Renderer> { Add<Renderer>("Chao", tilt.others.gameObject) };
        inventory.inventoryShirt = Add<Renderer>("Camisa", shelf);
        inventory.inventoryBall = Add<Renderer>("Bola", shelf);
        inventory.inventoryScenario = Add<Renderer>("Cenario", shelf);
        inventory.itemTitle = Label("Titulo", shelf);
        inventory.itemDescription = Label("Descricao", shelf);
        inventory.tick = Label("Equipado", shelf, "✓", false).gameObject;
        inventory.shirtBtn = Btn("Vestir", shelf, inventory.SetShirt);
        inventory.ballBtn = Btn("Usar bola", shelf, inventory.SetBall);
        inventory.scenarioBtn = Btn("Usar cenario", shelf, inventory.SetScenario);
        // The shirt buttons are kept in variables for the flip below. The ball and scenario
        // buttons aren't needed again.
        Button previous = Btn("Camisa anterior", shelf, inventory.LoadPreviousShirt);
        Button next = Btn("Proxima camisa", shelf, inventory.LoadNextShirt);
        Btn("Bola anterior", shelf, inventory.LoadPreviousBall);
        Btn("Proxima bola", shelf, inventory.LoadNextBall);
        Btn("Cenario anterior", shelf, inventory.LoadPreviousScenario);
        Btn("Proximo cenario", shelf, inventory.LoadNextScenario);

        // Dragging the shelf turns it, and a long drag flips to the next or previous shirt.
        var turn = Add<MovimentForClick>("Vitrine", shelf);
        turn.limiteAngle = 30;
        turn.speed = 90;
        turn.returnSpeed = 5;
        turn.minDistanceInput = 5;
        turn.delayTimeToReturn = 1;
        // The turn reacts to drags from 5 and the flip from 100, so a short drag only turns the
        // shelf, up to 30°. The flip's private left and right buttons are the two shirt buttons
        // kept above.
        var flip = turn.gameObject.AddComponent<ButtonForClick>();
        flip.minDistanceInput = 100;
        Serialized(flip, "leftButton", previous);
        Serialized(flip, "rightButton", next);
    }

    /// <summary>
    /// An item look: the catalog id and a material that has only a name.
    /// </summary>
    static ItemMaterial Look(int id, string material) => new ItemMaterial { id = id, material = new Material { name = material } };

    /// <summary>
    /// One builder serves the three podium rows, the template under models and the player's own
    /// row. Only the podium rows pass true.
    /// </summary>
    static UIRankingPlayer RankingRow(string name, GameObject parent, bool firstToThird)
    {
        var row = Add<UIRankingPlayer>(name, parent);
        row.name = Label("Nome", row.gameObject);
        row.score = Label("Pontos", row.gameObject);
        row.position = Label("Posicao", row.gameObject);
        row.profilePicture = Add<RawImage>("Foto", row.gameObject);
        row.firstToThird = firstToThird;
        return row;
    }
}
