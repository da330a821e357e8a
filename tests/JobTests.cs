/*
 * Each test starts a game through Launch, drives it with text commands given to Do (waits, taps on
 * labelled buttons, drags, key presses, tilts and direct script calls) and checks the text that Do
 * returns or script fields read through Launch.Get and Launch.All. That text holds the printed log
 * lines and, after a "screen" command, the screen's text. Online and Offline give a started game
 * with or without the test server's player, and Match carries it on into a running match. A token
 * passed to Online stands for the same player across launches, and prefs hands a saved settings
 * file to the next launch. Two tests change static state (FB.graphError and the current culture)
 * and put it back in finally blocks.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using Xunit;

// One test a job of JOBS.md, through the start.
public class JobTests
{
    [Fact]
    public void IntroPlaysItsSoundThenOpensTheStart()
    {
        using var game = new Launch();
        // Equal checks the whole output: through 2.9 s the intro sound is the only line, so Start
        // must not load early; 0.2 s later, at 3.1 s, it must have loaded.
        Assert.Equal("[sound] Vinheta\n", game.Do("wait 2.9"));
        Assert.Contains("[scene] Start", game.Do("wait 0.2"));
    }

    [Fact]
    public void ConnectionCheckInitialisesFacebookOrShowsThePopupAfterThreeFailedPings()
    {
        using (var game = new Launch())
        {
            // With the default ping target the pings succeed, so by 3.5 s Facebook is set up and
            // reports no login, and the login button is on screen.
            Assert.Contains("Not logged in", game.Do("wait 3.5"));
            Assert.Contains("[Entrar com Facebook]", game.Screen());
        }
        // An unresolvable host makes each ping fail: at 10 s the popup must not be up yet, and 2.5
        // s later it must be, with neither the tip nor the login button showing.
        using (var game = new Launch(null, "--ping", "nohost.invalid"))
        {
            Assert.DoesNotContain("Sem conexão", game.Do("wait 10", "screen"));
            string screen = game.Do("wait 2.5", "screen");
            Assert.Contains("Sem conexão com a internet", screen);
            Assert.DoesNotContain("Dica", screen);
            Assert.DoesNotContain("[Entrar com Facebook]", screen);
        }
    }

    [Fact]
    public void FacebookLoginOpensHomeWithTheServersPlayerAndPicture()
    {
        using var game = Launch.Online();
        Assert.True(Launch.Player.id > 0);
        string screen = game.Screen();
        Assert.Contains("Nome: " + Launch.Player.name, screen);
        Assert.Contains("Foto: picture " + Launch.server + "picture/", screen);
    }

    [Fact]
    public void AFailingProfileOrPictureIsTriedAgainAFewTimesThenGivenUp()
    {
        using (var game = new Launch())
        {
            // Port 1 on the local host is used so that each picture download fails. Split on a
            // substring gives one piece more than there are matches, so Length - 1 counts the
            // error lines: four means one try plus three retries, and Home still opens.
            FB.pictureBase = "http://127.0.0.1:1/";
            string output = game.Do("wait 3.5", "tap Entrar com Facebook", "wait 1");
            Assert.Contains("[scene] Home", output);
            Assert.Equal(4, output.Split("Loading image error").Length - 1);
        }
        using (var game = new Launch())
        {
            // Each profile request fails with this text; four lines within 0.5 s are the tries,
            // after which no tip screen appears.
            FB.graphError = "network lost";
            try
            {
                string output = game.Do("wait 3.5", "tap Entrar com Facebook", "wait 0.5");
                Assert.Equal(4, output.Split("network lost").Length - 1);
                Assert.DoesNotContain("Dica", game.Screen());
            }
            finally
            {
                FB.graphError = null;
            }
        }
    }

    [Fact]
    public void ConnectionPopupPlaysOfflineOrRetries()
    {
        using (var game = new Launch(null, "--ping", "nohost.invalid"))
        {
            // At 12.5 s the popup is up, as in the test above; playing offline closes it and shows
            // the fixed offline player, Leozinho at position 999, with the out-of-game music
            // looping.
            string screen = game.Do("wait 12.5", "tap Jogar offline", "wait 0.1", "screen");
            Assert.Contains("[sound] BG OutGame (loop)", screen);
            Assert.Contains("Nome: Leozinho", screen);
            Assert.Contains("Posicao: 999º", screen);
            Assert.DoesNotContain("Sem conexão", screen);
        }
        using (var game = new Launch(null, "--ping", "nohost.invalid"))
        {
            // Retrying goes back to the Intro scene, so the check runs again from the start.
            Assert.Contains("[scene] Intro", game.Do("wait 12.5", "tap Tentar de novo", "wait 0.1"));
        }
    }

    [Fact]
    public void HomeShowsThePlayerTicksThePrizeAndMovesWithTiltAndDrags()
    {
        using var game = Launch.Online();
        string screen = game.Do("wait 1", "screen");
        // The player's 1000 coins are shown with a group separator, as 1,000.
        Assert.Contains("Moedas: 1,000", screen);
        Assert.Contains("Novo HOME_NEW_LOJA: NOVO", screen);
        Assert.Contains("Mascote: Danca", screen);
        // The whole countdown line is kept so that one second later a different line proves the
        // prize timer ticks.
        string countdown = screen.Split('\n').First(l => l.StartsWith("Tempo para o premio: "));
        Assert.DoesNotContain(countdown, game.Do("wait 1", "screen"));

        Transform camera = Launch.Get<AccelerometerMoveCam>().transform;
        // Half a second at tilt 0.5 turns the camera to 10 to 20 degrees. Three seconds the other
        // way leave it at 315, which is -45 given as an angle from 0 to 360, compared to two
        // decimal places.
        game.Do("tilt 0.5", "wait 0.5");
        Assert.InRange(camera.eulerAngles.y, 10, 20);
        game.Do("tilt -0.5", "wait 3", "tilt 0");
        Assert.Equal(315, camera.eulerAngles.y, 2);

        Transform shelf = Launch.Get<MovimentForClick>().transform;
        // Enable lets the shelf take drags. A 200-pixel drag right in 0.3 s turns it back past 0
        // into 300 to 359 and shows Camisa Azul; a 600-pixel drag over 1 s ends at 330, and a
        // 100-pixel drag left then turns it above 330.
        screen = game.Do("ButtonForClick.Enable", "drag 300 300 500 300 0.3", "screen");
        Assert.InRange(shelf.eulerAngles.y, 300, 359);
        Assert.Contains("Titulo: Camisa Azul", screen);
        game.Do("drag 300 300 900 300 1");
        Assert.Equal(330, shelf.eulerAngles.y, 2);
        game.Do("drag 500 300 400 300 0.2");
        Assert.InRange(shelf.eulerAngles.y, 331, 359);

        // The privacy button opens the terms page, seen as an [open] log line.
        Assert.Contains("[open] http://www.example-games.example/Termos", game.Do("tap Privacidade"));
    }

    [Fact]
    public void InventoryEquipsOwnedItemsOnlyAndTheNextLaunchAndTheMatchUseThem()
    {
        // A fresh token gives a new player who owns none of the balls yet; prefs receives the
        // settings file that the second launch reads back.
        string token = Guid.NewGuid().ToString("N"), prefs;
        using (var game = Launch.Online(token))
        {
            prefs = game.prefs;
            // Choosing Bola Azul while it is not owned keeps the use button off, and the saved
            // "ball" setting reads 35.
            string screen = game.Do("InventoryManager.LoadNextBall", "InventoryManager.SetBall", "screen");
            Assert.Contains("Titulo: Bola Azul", screen);
            Assert.Contains("[Usar bola] (off)", screen);
            Assert.Equal(35, PlayerPrefs.GetInt("ball"));

            game.Do("StoreManager.LoadStoreItems 1", "wait 0.1");
            // The entry is picked by its name text and bought through its script, since the page
            // holds several entries.
            Launch.All<PowerUPsUI>().First(entry => entry.name.text == "Bola Azul").BuyItem();
            // After the purchase, two more steps and SetBall equip an owned ball: the use button
            // is on, the item shows as equipped and the saved setting becomes 36.
            screen = game.Do("wait 0.2", "InventoryManager.LoadNextBall", "InventoryManager.LoadNextBall", "InventoryManager.SetBall", "screen");
            Assert.Contains("[Usar bola]\n", screen);
            Assert.Contains("Equipado: ✓", screen);
            Assert.Equal(36, PlayerPrefs.GetInt("ball"));

            // The player model moves under Cenario while the inventory is open and is back under
            // Camera 3.1 s after leaving it.
            Transform player = Launch.Get<AccelerometerMoveCam>().player;
            game.Do("AccelerometerMoveCam.Inventory");
            Assert.Equal("Cenario", player.parent.name);
            game.Do("AccelerometerMoveCam.LeaveInventory", "wait 3.1");
            Assert.Equal("Camera", player.parent.name);
        }
        // Same token and settings file: the chosen blue ball material is there at start and on the
        // match's first ball.
        using (var game = Launch.Online(token, prefs))
        {
            Assert.Equal("bola azul", PlayerManager.Instance.ballMaterial.name);
            game.Match();
            Assert.Equal("bola azul", Launch.Get<PlayerBehaviour>().balls[0].material.name);
        }
    }

    [Fact]
    public void StoreBuysWithCoinsAndTheAppStoreAnswersUnpaid()
    {
        using var game = Launch.Online();
        // Page 0 lists eight power-ups; buying one takes 100 of the 1000 coins, and the screen
        // then shows 4 left.
        game.Do("StoreManager.LoadStoreItems 0", "wait 0.1");
        Assert.Equal(8, Launch.All<PowerUPsUI>().Length);
        game.Do("PowerUPsUI.BuyItem", "wait 0.2");
        Assert.Equal(900, Launch.Player.coins);
        Assert.Contains("Quantidade: você tem: 4 restantes", game.Screen());

        // Paid items go to the app store stub, which declines unless a test pays, so coins stay at
        // 900. In the second message the two spaces hold an empty product id, and the loading text
        // must be gone after the failure.
        Assert.Contains("Purchase failed: coins_100 PaymentDeclined", game.Do("StoreManager.LoadStoreItems 2", "wait 0.1", "CoinsUI.BuyItem"));
        Assert.Contains("Purchase failed:  PaymentDeclined", game.Do("StoreManager.LoadStoreItems 0", "wait 0.1", "PowerUPsUI.BuyStoreItem"));
        Assert.DoesNotContain("Carregando", game.Screen());
        Assert.Equal(900, Launch.Player.coins);
    }

    [Fact]
    public void OfferShowsItsPricesAndItemsOneByOneAndBuyingRefreshesThePlayer()
    {
        using var game = Launch.Online();
        // The prices show at once, but the items arrive one by one: one after 0.6 s, all three a
        // second later.
        string screen = game.Do("OfferUI.LoadOfferItems", "wait 0.6", "screen");
        Assert.Contains("Descricao: Pacote inicial\nDesconto: 30%\nDe: 500\nPor: 350", screen);
        Assert.Single(Launch.All<OfferItem>());
        game.Do("wait 1");
        Assert.Equal(new[] { "3", "3", "1" }, Launch.All<OfferItem>().Select(item => item.quantity.text));
        Assert.True(Launch.Get<OfferUI>().offerBtn.interactable);
        // Buying the offer for 350 takes the 1000 coins to 650, read back from the server.
        game.Do("tap Comprar oferta", "wait 0.2");
        Assert.Equal(650, Launch.Player.coins);
    }

    [Fact]
    public void RankingShowsTheTopThreeTheOthersThePlayerAndFriends()
    {
        // Four extra players are made first so the ranking holds more rows than the top three.
        for (int i = 0; i < 4; i++) Launch.Online().Dispose();
        using var game = Launch.Online(null, null, "--fb-friend", "7:Bia:120");
        string screen = game.Do("UIRanking.LoadRanking true", "wait 0.6", "screen");
        var rows = Launch.All<UIRankingPlayer>();
        Assert.Equal(new[] { "1º", "2º", "3º" }, rows.Take(3).Select(row => row.position.text));
        // Indices 0 to 3 are skipped, so 4º must appear from the fifth row on; the player's own
        // row shows the server's position.
        Assert.Contains(rows.Skip(4), row => row.position.text == "4º");
        Assert.Equal(Launch.Player.score.position + "º", Launch.Get<UIRanking>().playerScore.position.text);
        Assert.Contains("[Anterior]\n[Atual] (off)", screen);

        // With a friend given as id 7, name Bia and score 120, the Facebook ranking puts Bia first
        // with 120.
        game.Do("UIRanking.LoadFacebookRanking", "wait 0.6");
        Assert.Equal("Bia", rows[0].name.text);
        Assert.Equal("120", rows[0].score.text);
    }

    [Fact]
    public void PrizesShowTheirRowsInUpperCaseThePeriodAndTheImage()
    {
        using var game = Launch.Online();
        string screen = game.Do("PrizeManager.LoadPrizes", "wait 0.1", "screen");
        // Prize names and placings are upper case, and a range of places reads 4º AO 10º.
        Assert.Contains("Nome: BOLA OFICIAL AUTOGRAFADA\nColocacao: 1º LUGAR", screen);
        Assert.Contains("Colocacao: 4º AO 10º LUGAR", screen);
        Assert.Contains("Periodo: termina ", screen);
        Assert.Contains("Imagem: picture " + Launch.server + "image/prize.png", screen);

        // Port 1 makes the next load fail: the loading text must go and the connection message
        // show.
        ServerCommunicator.Instance.baseURL = "http://127.0.0.1:1/sport-basketball/";
        screen = game.Do("PrizeManager.LoadPrizes", "wait 0.1", "screen");
        Assert.DoesNotContain("Carregando", screen);
        Assert.Contains("Sem conexão com a internet", screen);
    }

    [Fact]
    public void HistoryShowsTheTotalTheIntervalAndADayRow()
    {
        string token = Guid.NewGuid().ToString("N");
        using (var game = Launch.Online(token))
        {
            // One good shot scores 4, and 31 s let the match run out.
            game.Match().Do(Launch.Good, "wait 31");
        }
        using (var game = Launch.Online(token))
        {
            string screen = game.Do("HistoricManager.LoadHistoric", "wait 0.1", "screen");
            // The day is taken in UTC as dd/MM, so a one-day history shows the same date at both
            // ends of the interval.
            string today = DateTime.UtcNow.ToString("dd/MM");
            Assert.Contains("Total: 4\nIntervalo: " + today + " - " + today + "\n", screen);
            Assert.Contains("Data: " + today + "\nPontos: 4", screen);
        }
    }

    [Fact]
    public void MatchStartsWithAGameTokenCountdownWhistleBallMusicAndTutorial()
    {
        using var game = Launch.Online();
        // Play stops the Home music, and tapping Comecar sends CREATE_GAME and shows 3. It reads 2
        // at 1.5 s, and by 3.1 s the whistle, the match music, a ball and the first tutorial hint
        // are there.
        Assert.Contains("[sound] BG OutGame stops", game.Do("UIHomeManager.Play", "wait 0.5"));
        Assert.Contains("CREATE_GAME", game.Do("tap Comecar"));
        Assert.Contains("Contagem: 3", game.Screen());
        Assert.Contains("Contagem: 2", game.Do("wait 1.5", "screen"));
        string output = game.Do("wait 1.6");
        Assert.Contains("[sound] ApitoInicial", output);
        Assert.Contains("[sound] BG InGame (loop)", output);
        Assert.NotNull(Launch.Get<PlayerBehaviour>().currentBall);
        Assert.Contains("Tutorial: Arraste para cima", game.Screen());
    }

    [Fact]
    public void AGoodDragScoresAWeakOneMissesAndEachShotIsPosted()
    {
        using (var game = Launch.Offline().Match())
        {
            // Offline, a good drag scores 4 and a weak one adds nothing, so only one throw counts
            // as correct.
            Assert.Contains("[sound] HitChua", game.Do(Launch.Good, "wait 2"));
            Assert.Contains("Pontos: 4\n", game.Screen());
            string screen = game.Do(Launch.Weak, "wait 2", "screen");
            Assert.Contains("Pontos: 4\n", screen);
            Assert.DoesNotContain("Acerto 1", screen);
            Assert.Equal(1, GameManagerScript.Instance.correctThrowsCount);
        }
        using (var game = Launch.Online().Match())
        {
            Assert.Contains("SHOOT", game.Do(Launch.Good, "wait 2"));
            // Only forms sent from here on are captured, so Single expects just the second shot's.
            var forms = Launch.CaptureServerCalls();
            CultureInfo culture = CultureInfo.CurrentCulture;
            // pt-BR writes decimals with a comma; the posted power must still parse with the
            // invariant culture and equal the thrown ball's Power.y.
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                game.Do(Launch.Good, "wait 2");
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            float power = BallPolling.Instance.activeBallsList.Last(ball => ball.thrown).pitchInfo.Power.y;
            NameValueCollection shot = forms.Single();
            Assert.Equal(power, float.Parse(shot["power"], CultureInfo.InvariantCulture));
            Assert.InRange(float.Parse(shot["axisX"], CultureInfo.InvariantCulture), 7, 9);
        }
    }

    [Fact]
    public void EachPowerUpDoesItsEffectAndASecondOneIsRefused()
    {
        // Fires power-up index, then the drag or a zero wait, waits 2 s and returns the screen.
        string Use(Launch game, int index, string drag = null) =>
            game.Do("PowerUpManager.UsePowerUp " + index, drag ?? "wait 0", "wait 2", "screen");

        using (var game = Launch.Offline().Match())
        {
            Transform ring = Launch.Get<PowerUpManager>().AroTransform;
            Assert.Contains("Pontos: 4\n", Use(game, 0, Launch.Good));
            // Two seconds after power-up 0 the ring is back near scale 1; one second into a second
            // use it is 1.45 to 1.5.
            Assert.InRange(ring.localScale.x, 1, 1.1f);
            game.Do("PowerUpManager.UsePowerUp 0", "wait 1");
            Assert.InRange(ring.localScale.x, 1.45f, 1.5f);
            // A power-up asked for while one is running is refused with a wait alert.
            Assert.Contains("Alerta: Espere", game.Do("PowerUpManager.UsePowerUp 1", "screen"));
        }
        // Power-ups 1, 6 and 7 turn one good shot into 8, 12 and 16 points against the plain 4:
        // two, three and four times.
        foreach (var (index, total) in new[] { (1, "8"), (6, "12"), (7, "16") })
        {
            using var game = Launch.Offline().Match();
            Assert.Contains("Pontos: " + total + "\n", Use(game, index, Launch.Good));
        }
        using (var game = Launch.Offline().Match())
        {
            // With power-up 5 even a weak drag scores 4.
            Assert.Contains("Pontos: 4\n", Use(game, 5, Launch.Weak));
            // Power-up 2 shows the drag's strength: 200 pixels up in 0.2 s reads 67%.
            game.Do("PowerUpManager.UsePowerUp 2", "drag 500 200 500 400 0.2");
            Assert.Contains("Forca: 67%", game.Do("screen"));
            // Power-up 3 plays its sound after a weak shot, brings the throw count to 3 and leaves
            // a ball ready.
            Assert.Contains("[sound] PwSegundaChance", game.Do("wait 2", "PowerUpManager.UsePowerUp 3", Launch.Weak, "wait 2"));
            Assert.Equal(3, GameManagerScript.Instance.ballsThrown);
            Assert.NotNull(Launch.Get<PlayerBehaviour>().currentBall);
            // Power-up 4 holds the match timer: the same Tempo line stays for 4.5 s and changes
            // within the next second.
            string time = game.Do("PowerUpManager.UsePowerUp 4", "screen").Split('\n').First(l => l.StartsWith("Tempo: "));
            Assert.Contains(time, game.Do("wait 4.5", "screen"));
            Assert.DoesNotContain(time, game.Do("wait 1", "screen"));
        }
    }

    [Fact]
    public void ArrowsChangePositionTheWindIsShownAndSixBallsLeadToTheNext()
    {
        using var game = Launch.Offline().Match();
        var shoot = Launch.Get<ShootParableBehaviour>();
        // The shown wind is the shot's current wind object.
        Assert.Contains("Vento: " + shoot.wind.strong, game.Screen());
        game.Do("key RightArrow");
        Assert.Equal(1, GameManagerScript.Instance.currentPos);
        Assert.Equal(shoot.shootPositions[1].transform.position, Launch.Get<PlayerBehaviour>().transform.position);
        Assert.Same(shoot.shootPositions[1].currentWind, shoot.wind);
        // Two left steps from 1 reach 4, so left from 0 wraps to 4 and there are five positions, 0
        // to 4.
        game.Do("key LeftArrow", "key LeftArrow");
        Assert.Equal(4, GameManagerScript.Instance.currentPos);
        // Right from 4 wraps to 0; six good shots there then bring the interval whistle and
        // position 1.
        game.Do("key RightArrow");
        for (int i = 0; i < 6; i++) game.Do(Launch.Good, "wait 0.6");
        Assert.Contains("[sound] ApitoIntervalo", game.Do("wait 2"));
        Assert.Equal(1, GameManagerScript.Instance.currentPos);
    }

    [Fact]
    public void MatchEndsWithTheCountersANewBestAndRestarts()
    {
        using (var game = Launch.Offline().Match())
        {
            // After one good shot and 34 s the offline end screen reads 4 points, timer 0, OFFLINE
            // as total, 1 hit and 0 coins.
            string screen = game.Do(Launch.Good, "wait 34", "screen");
            Assert.Contains("Pontos: 4\nTempo: 0\nTotal: OFFLINE\nAcertos: 1\nMoedas: 0\n", screen);
            Assert.Contains("[sound] BtnComprar2", game.Do("GameOverCanvasManager.PlayCoin"));
            Assert.Contains("[scene] Game", game.Do("tap Jogar de novo", "wait 0.1"));
            Assert.Contains("[scene] Game", game.Do("PowerUpManager.Restart", "wait 0.1"));
        }
        using (var game = Launch.Online().Match())
        {
            // Online, the total comes from the server, and a first score of 4 is a new best, also
            // stored as the Facebook score.
            string screen = game.Do(Launch.Good, "wait 36", "screen");
            Assert.Contains("Total: 4\nAcertos: 1\nMoedas: 0\nNovo recorde: NOVO RECORDE!", screen);
            Assert.Equal(4, FB.scores[FB.userId]);
        }
        using (var game = Launch.Online().Match())
        {
            // Left from 0 moves to 4; five shots there, then waiting until the timer is at most 1
            // before a last shot, which ends the match while that shot is in the air, and
            // GAME_INFO must still be sent only once.
            game.Do("key LeftArrow");
            for (int i = 0; i < 5; i++) game.Do(Launch.Good, "wait 0.6");
            while (GameManagerScript.Instance.matchTimer > 1) game.Do("wait 0.1");
            string output = game.Do(Launch.Good, "wait 5");
            Assert.Single(output.Split('\n'), line => line == "GAME_INFO");
        }
    }

    [Fact]
    public void OtherServerCallsAreReadBack()
    {
        using var game = Launch.Online();
        int id = Launch.Player.id;
        // CatchChest adds 20 coins and VideoWatched 10 more, read back from the server; LogTest
        // stores "id: hello" in the server's log.
        game.Do("ServerCommunicator.CatchChest " + id + " true", "wait 0.2");
        Assert.Equal(1020, Launch.Player.coins);
        game.Do("ServerCommunicator.VideoWatched " + id, "wait 0.2");
        Assert.Equal(1030, Launch.Player.coins);
        game.Do("ServerCommunicator.LogTest " + id + " hello", "wait 0.1");
        Assert.Contains(id + ": hello", GameServer.logs);

        // After a finished match and a restart, LoadGame brings back that match's end screen with
        // 4 points.
        game.Match().Do(Launch.Good, "wait 36", "GameManagerScript.RestartGame", "wait 0.1");
        Assert.Contains("Pontos: 4\nTempo: 0\nTotal: 4\n", game.Do("ServerCommunicator.LoadGame " + id, "wait 5", "screen"));
    }

    [Fact]
    public void LogoutSignsOutAndTheMapLogsInAgain()
    {
        using var game = Launch.Online();
        // Logout prints the sign-out line and clears the login; LoginFromMap logs in again and
        // opens Home within 0.5 s.
        Assert.Contains("[facebook] signed out", game.Do("FBLogin.Logout"));
        Assert.False(FB.IsLoggedIn);
        string output = game.Do("FBLogin.LoginFromMap", "wait 0.5");
        Assert.True(FB.IsLoggedIn);
        Assert.Contains("[scene] Home", output);
    }
}
