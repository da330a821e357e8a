using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
    /// <summary>
    /// Keeps the lines that start with the 21-character prefix "Pontos do arremesso: " and drops
    /// that prefix, so "Pontos do arremesso: +4" yields "+4".
    /// </summary>
    static string[] Shots(string output) =>
        output.Split('\n').Where(l => l.StartsWith("Pontos do arremesso: ")).Select(l => l.Substring(21)).ToArray();

    /// <summary>
    /// Runs a drag, waits 0.4 s, then reads the power of the last ball marked thrown in the active
    /// list. If no ball has been thrown by then, Last throws.
    /// </summary>
    static Vector3 Throw(Launch game, string drag)
    {
        game.Do(drag, "wait 0.4");
        return BallPolling.Instance.activeBallsList.Last(ball => ball.thrown).pitchInfo.Power;
    }

    [Fact]
    public void ScoreGrowsWithTheStreakUpToTheCapAndDoublesTheSixthBall()
    {
        using var game = Launch.Offline().Match();
        // With the cap at 2, the base score of 4 becomes 8 once the streak doubles it, and the
        // sixth ball doubles again to 16.
        GameManagerScript.Instance.maxScoreMultiplier = 2;
        var shots = Enumerable.Range(0, 6).Select(i => Shots(game.Do(Launch.Good, "wait 1.8", "screen")).Last()).ToArray();
        Assert.Equal(new[] { "+4", "+4", "+8", "+8", "+8", "+16" }, shots);
        Assert.Equal("2", UIManager.Instance.multiplierText.text);
    }

    [Fact]
    public void AMissResetsTheStreakARimTouchScoresWithoutTheSwishAndTheCentreScoresMore()
    {
        using var game = Launch.Offline().Match();
        // This drag ends 20 px further than Good. It must print the HitRede sound and score +2
        // rather than the +4 of a Good shot.
        string output = game.Do("drag 500 200 500 520 0.3", "wait 1.8", "screen");
        Assert.Contains("[sound] HitRede", output);
        Assert.Equal("+2", Shots(output).Last());
        game.Do(Launch.Good, "wait 0.6", Launch.Good, "wait 1.8");
        Assert.Equal("2", UIManager.Instance.multiplierText.text);
        // The Weak drag is shorter and must not print "Acerto 1", so the streak multiplier falls
        // back to 1.
        Assert.DoesNotContain("Acerto 1", game.Do(Launch.Weak, "wait 1.8", "screen"));
        Assert.Equal("1", UIManager.Instance.multiplierText.text);
        // After two RightArrow presses, the same Good drag must score +6 instead of +4.
        game.Do("key RightArrow", "key RightArrow", "wait 0.1");
        Assert.Equal("+6", Shots(game.Do(Launch.Good, "wait 1.8", "screen")).Last());
    }

    [Fact]
    public void TheThrowSnapsToThePerfectOrNearPowerWithinItsBandsThenCapsIt()
    {
        using var game = Launch.Offline().Match();
        var shoot = Launch.Get<ShootParableBehaviour>();
        ShootPosition position = shoot.shootPositions[0];
        // With wind.test set, LoadWind takes the wind at windToTestPosition instead of drawing
        // one, so the expected values below come from a known wind.
        position.wind.test = true;
        position.wind.windToTestPosition = 4;
        shoot.LoadWind();
        Wind wind = shoot.wind;
        // Expected Y of a throw that does not snap, used by the third drag below.
        float raw = 3.4f * 1.05f * 25 / position.friction;

        // A nearly straight drag snaps exactly to the wind's perfect X and Y.
        Assert.Equal(new Vector3(wind.perfectX, wind.perfectY, wind.zValue), Throw(game, "drag 500 200 502 510 0.3"));
        // A drag a little further off lands in the near band, so each axis is the perfect value
        // times its ShootDiff factor.
        Assert.Equal(new Vector3(wind.perfectX * wind.xShootDiff, wind.perfectY * wind.yShootDiff, wind.zValue), Throw(game, "drag 500 200 520 480 0.3"));
        // Too far sideways but short of the wind's perfect X: X as dragged.
        Assert.Equal(new Vector3(0.6f * 25 / 2 / position.friction, raw, wind.zValue), Throw(game, "drag 500 200 560 540 0.3"));

        position.wind.windToTestPosition = 2;
        shoot.LoadWind();
        // Compared to 3 decimal places, since the unsnapped X is computed from floats. A 60 px
        // drag to the left gives a negative X.
        Assert.Equal(-0.3f * 25 / 2 / position.friction, Throw(game, "drag 500 200 440 500 0.3").x, 3);
        shoot.maxY = 5;
        shoot.maxZ = 3;
        // With maxY 5 and maxZ 3 the Y and Z are capped, and blockX forces X to the wind's perfect
        // X whatever the drag.
        position.blockX = true;
        Assert.Equal(new Vector3(shoot.wind.perfectX, 5, 3), Throw(game, "drag 500 200 440 500 0.3"));
    }

    [Fact]
    public void TheWindIsDrawnFromItsChancesShownAndItsTutorialComesOnce()
    {
        using var game = Launch.Offline().Match();
        var shoot = Launch.Get<ShootParableBehaviour>();
        ShootWind wind = shoot.shootPositions[0].wind;
        // Raising minValue to 200 on entries 0 and 2 keeps the draw off them, so only entry 1,
        // spanning 0 to 100, can be drawn, giving winds[1] or winds[3].
        wind.windChances[0].minValue = 200;
        wind.windChances[2].minValue = 200;
        wind.windChances[1] = new WindChance { minValue = 0, maxValue = 100 };
        shoot.LoadWind();
        Assert.Contains(shoot.wind, new[] { wind.winds[1], wind.winds[3] });
        wind.windChances[1].minValue = 200;
        shoot.LoadWind();
        Assert.Contains(shoot.wind, new[] { wind.winds[0], wind.winds[4] });
        // The screen must show the wind value and an arrow whose direction follows the drawn
        // wind's left flag.
        Assert.Contains("Vento: 4\nSeta do vento: " + (shoot.wind.left ? "<<<" : ">>>"), game.Screen());
        // The wind tutorial has been marked as shown and one of its two panels is active.
        Assert.Equal(1, PlayerPrefs.GetInt("tutorialWind"));
        Assert.True(GameManagerScript.Instance.tutorialLeft.activeSelf || GameManagerScript.Instance.tutorialRight.activeSelf);
        wind.windChances[2] = new WindChance { minValue = 0, maxValue = 100 };
        shoot.LoadWind();
        Assert.Same(wind.winds[2], shoot.wind);
    }

    [Fact]
    public void InventoryWrapsAroundTicksTheEquippedItemAndRefusesTheUnowned()
    {
        using var game = Launch.Online();
        // Stepping back from the first scenario wraps around to Quadra. Pressing SetScenario there
        // must not equip it, and its use button is shown off.
        string screen = game.Do("InventoryManager.LoadPreviousScenario", "InventoryManager.SetScenario", "screen");
        Assert.Contains("Titulo: Quadra", screen);
        Assert.Contains("[Usar cenario] (off)", screen);
        Assert.DoesNotContain("Equipado", screen);
        screen = game.Do("InventoryManager.LoadPreviousScenario", "screen");
        // Stepping back once more reaches Praia, the equipped one, marked with a tick. Its id 38
        // is the one stored under "scenario".
        Assert.Contains("Titulo: Praia\nDescricao: Praia!\nEquipado: ✓\n[Vestir]\n[Usar bola]\n[Usar cenario]\n", screen);
        Assert.Equal(38, PlayerPrefs.GetInt("scenario"));
        Assert.Equal(ScenarioType.PRAIA, Launch.Get<InventoryManager>().currentScenario.type);
    }

    [Fact]
    public void SetPlayerRefusesIdZeroOnlineAndAnotherPlayerWipesTheSettings()
    {
        using var game = new Launch();
        game.Do("wait 3.1");
        var empty = new Inventary { items = new System.Collections.Generic.List<Item>() };
        // A player with the default id 0 is refused, so PlayerManager keeps no player.
        PlayerManager.Instance.SetPlayer(new Player { inventary = empty, score = new Score() });
        Assert.Null(Launch.Player);
        PlayerPrefs.SetInt("pID", 5);
        PlayerPrefs.SetInt("ball", 36);
        // A stored pID of 5 differs from the incoming id 6, so the stored settings such as "ball"
        // are removed, pID becomes 6 and the Home scene loads.
        PlayerManager.Instance.SetPlayer(new Player { id = 6, name = "Zé", inventary = empty, score = new Score() });
        Assert.False(PlayerPrefs.HasKey("ball"));
        Assert.Equal(6, PlayerPrefs.GetInt("pID"));
        Assert.Contains("[scene] Home", game.Do("wait 0.1"));
    }

    [Fact]
    public void BoughtAdRemovalDisablesItsEntry()
    {
        using var game = Launch.Online();
        // Owning one item of type 8 is what CheckBoughtAds reads as ads bought, which turns off
        // the buy button of the ad-removal entry in store tab 2.
        Launch.Player.inventary.items.Find(item => item.typeID == 8).quantity = 1;
        PlayerManager.Instance.CheckBoughtAds();
        Assert.True(PlayerManager.Instance.boughtAds);
        string screen = game.Do("StoreManager.LoadStoreItems 2", "wait 0.1", "screen");
        Assert.Contains("Nome: 100 moedas\nMoedas: 100 moedas!\nImagem: picture item41\n[Comprar]\nPreco: R$4.99\n", screen);
        Assert.Contains("Nome: Remover anúncios\nImagem: picture item43\n[Comprar] (off)\nPreco: R$9.99\n", screen);
    }

    [Fact]
    public void AnEmptyTokenOrAnOldVersionShowsItsPopup()
    {
        // An empty Facebook token fails the login, so the popup appears and the login button stays
        // on screen.
        using (var game = Launch.Online(""))
        {
            string screen = game.Screen();
            Assert.Contains("Mensagem: Não foi possível entrar", screen);
            Assert.Contains("[Entrar com Facebook]", screen);
        }
        // A minimum version above the game's own shows the update popup and sets no player. It is
        // reset in finally because GameServer is static and shared by later tests.
        GameServer.minimumVersion = new Version(2, 0);
        try
        {
            using var game = Launch.Online();
            Assert.Contains("Mensagem: Atualize o jogo", game.Screen());
            Assert.Null(Launch.Player);
        }
        finally
        {
            GameServer.minimumVersion = new Version(1, 0);
        }
    }

    [Fact]
    public void TooFewCoinsTurnOffThePowerUpsAndTheServerRefusesTheRest()
    {
        using var game = Launch.Online();
        game.Do("StoreManager.LoadStoreItems 1", "wait 0.1");
        Launch.All<PowerUPsUI>().First(entry => entry.name.text == "Bola Azul").BuyItem();
        game.Do("wait 0.3", "tap Comprar oferta", "wait 0.3");
        // Buying Bola Azul through the offer leaves 150 coins. Each flag below is whether that
        // entry's buy button is still enabled at 150 coins.
        Assert.Equal(150, Launch.Player.coins);
        Assert.Equal(new[] { true, true, true, false, true, false, false, false },
            Launch.All<PowerUPsUI>().Select(entry => entry.buyBtn.interactable));

        game.Do("StoreManager.LoadStoreItems 1", "wait 0.1");
        PowerUPsUI court = Launch.All<PowerUPsUI>().First(entry => entry.name.text == "Quadra");
        Assert.True(court.buyBtn.interactable);
        // The Quadra button stays enabled, but the server refuses the purchase, and coins and item
        // 40's quantity stay as they were.
        court.BuyItem();
        Assert.Contains("{\"id\":1,\"value\":0,\"message\":\"not enough coins\"}\nBUY", game.Do("wait 0.3"));
        Assert.Equal(150, Launch.Player.coins);
        Assert.Equal(0, Launch.Player.inventary.items.Find(item => item.id == 40).quantity);
    }

    [Fact]
    public void APaidPurchaseIsValidatedByTheServerWhichAnswersUnpaid()
    {
        using var game = Launch.Online();
        game.Do("StoreManager.LoadStoreItems 2", "wait 0.1");
        // The next store purchase pays with this token. The server still answers "unpaid", so no
        // PLAYER_INFO request follows and coins stay at 1000.
        UnityPurchasing.PayNextPurchase("purchase-token");
        string output = game.Do("CoinsUI.BuyItem", "wait 0.2");
        Assert.Contains("{\"id\":1,\"value\":0,\"message\":\"unpaid\"}\nBUY", output);
        Assert.DoesNotContain("PLAYER_INFO", output);
        Assert.Equal(1000, Launch.Player.coins);
    }

    [Fact]
    public void GameOverCountsUpFlagsOnlyANewBestAndAddsTheVideoCoins()
    {
        string token = Guid.NewGuid().ToString("N");
        // Both launches use the same token and so the same player. The first match has one Good
        // shot and then waits 36 s for game over.
        using (var game = Launch.Online(token).Match())
        {
            game.Do(Launch.Good, "wait 36");
            // Whatever vcInfo holds is added as coins by PlayCoin, shown with a group separator as
            // 1,234.
            Launch.Player.vcInfo = 1234;
            string screen = game.Do("GameOverCanvasManager.PlayCoin", "wait 2", "screen");
            Assert.Contains("Pontos: 4\nTempo: 0\nTotal: 4\nAcertos: 1\nMoedas: 1,234\nNovo recorde: NOVO RECORDE!", screen);
        }
        using (var game = Launch.Online(token).Match())
        {
            // The second match scores nothing, so the total stays at the first match's 4 and no
            // new record is flagged.
            string screen = game.Do("wait 36", "screen");
            Assert.Contains("Pontos: 0\nTempo: 0\nTotal: 4\nAcertos: 0\nMoedas: 0\n", screen);
            Assert.DoesNotContain("NOVO RECORDE", screen);
        }
    }

    [Fact]
    public void StoreTabsClearTheirBadgesAndTheHomeBadgeGoesWithTheLast()
    {
        using var game = Launch.Online();
        // Opening tabs 0 and 1 clears their badges, but the home store badge stays while tab 2 is
        // unseen.
        string screen = game.Do("StoreManager.LoadStoreItems 0", "StoreManager.LoadStoreItems 1", "wait 0.1", "screen");
        Assert.Contains("Novo HOME_NEW_LOJA: NOVO", screen);
        Assert.DoesNotContain("LOJA_POWERUP", screen);
        Assert.DoesNotContain("LOJA_ITEM", screen);
        screen = game.Do("StoreManager.LoadStoreItems 2", "wait 0.1", "screen");
        Assert.DoesNotContain("Novo ", screen);
        game.Do("StoreManager.LoadStoreItems 0", "wait 0.1", "PowerUPsUI.BuyItem", "wait 0.3");
        Assert.DoesNotContain("Novo ", game.Screen());
        Assert.Contains("Novo ", game.Do("UIHomeManager.SetParameters true", "screen"));
    }

    [Fact]
    public void APressWithoutADragDoesNotThrowAndTheSameDragThrowsTheSameAnywhere()
    {
        using var game = Launch.Offline().Match();
        game.Do("drag 500 200 500 200 0.3", "wait 0.4");
        Assert.Equal(1, GameManagerScript.Instance.ballsThrown);
        // Drags with the same vector but different start points must give the same power.
        Assert.Equal(Throw(game, "drag 300 100 300 300 0.3"), Throw(game, "drag 700 400 700 600 0.3"));
    }

    [Fact]
    public void StopTimeLastsItsSetting()
    {
        using var game = Launch.Offline().Match();
        // With a 2 s stop, the timer holds at 1.9 s and has dropped by exactly one at 2.1 s.
        Launch.Get<PowerUpManager>().SecondsToStopTimerFor = 2;
        game.Do("PowerUpManager.UsePowerUp 4");
        int stopped = GameManagerScript.Instance.matchTimer;
        game.Do("wait 1.9");
        Assert.Equal(stopped, GameManagerScript.Instance.matchTimer);
        game.Do("wait 0.2");
        Assert.Equal(stopped - 1, GameManagerScript.Instance.matchTimer);
    }

    /// <summary>
    /// Turns "d:h:m:s" into seconds, e.g. "1:02:03:04" gives ((1·24+2)·60+3)·60+4 = 93784. Any
    /// other number of fields throws or misreads.
    /// </summary>
    static int Seconds(string countdown)
    {
        int[] part = countdown.Split(':').Select(int.Parse).ToArray();
        return ((part[0] * 24 + part[1]) * 60 + part[2]) * 60 + part[3];
    }

    [Fact]
    public void PrizeCountdownKeepsTimeOnSlowFrames()
    {
        using var game = Launch.Online();
        float frame = EngineLoop.frameTime;
        try
        {
            game.Do("wait 1.1");
            string before = Launch.Get<PrizeManager>().prizeTimeHome.text;
            // Frames of 0.3 s stand for a slow device. Over 30 s the countdown must still fall by
            // 29 or 30 s, the range allowing for where the second boundary falls.
            EngineLoop.frameTime = 0.3f;
            game.Do("wait 30");
            Assert.InRange(Seconds(before) - Seconds(Launch.Get<PrizeManager>().prizeTimeHome.text), 29, 30);
        }
        finally
        {
            EngineLoop.frameTime = frame;
        }
    }

    [Fact]
    public void ReloadedPrizesAndOffersDoNotStack()
    {
        using var game = Launch.Online();
        // Loading twice must replace the entries, not add to them, so there are still four prize
        // entries and two offer entries.
        game.Do("PrizeManager.LoadPrizes", "wait 0.1", "PrizeManager.LoadPrizes", "wait 0.1");
        Assert.Equal(4, Launch.All<PrizeUI>().Length);
        game.Do("OfferUI.LoadOfferItems", "wait 0.3", "OfferUI.LoadOfferItems", "wait 1.1");
        Assert.Equal(2, Launch.All<OfferItem>().Length);
        Assert.DoesNotContain("[error]", game.Do("wait 1"));
        Assert.Equal(new[] { "3", "3", "1" }, Launch.All<OfferItem>().Select(item => item.quantity.text));
    }

    [Fact]
    public void TopScoresWidenByThirtyAPlaceAfterTheFirst()
    {
        // Adds a Facebook friend with id 8 and score 1234, who then heads the Facebook ranking.
        using var game = Launch.Online(null, null, "--fb-friend", "8:Caio:1234");
        game.Do("UIRanking.LoadFacebookRanking", "wait 0.6");
        UIRankingPlayer top = Launch.Get<UIRanking>().firstToThirdPosition[0];
        Assert.Equal("1,234", top.score.text);
        // The first place's score field is expected to be 215 wide.
        Assert.Equal(215, top.score.rectTransform.sizeDelta.x);
    }
}
