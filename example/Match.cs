// The match scene. Five throwing positions face the hoop from 4 to 6.5 m. With the camera's
// 100 pixels to a unit, an upward drag of 300 pixels gives each position's perfect power, so it
// scores in every wind: the wind's perfect X makes up for the wind's push on the ball's 1.3 s
// flight. A drag of 100 pixels falls short.
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Script.Bean;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The ring at 3.05 sits 1.05 above the aim at 2, and the flight lasts 1.3 s. PerfectY, the
    /// aim's local position and Wind all read these constants, so changing one moves every
    /// position's perfect throw together.
    /// </summary>
    const float FlightTime = 1.3f, AimHeight = 2f, AimForward = 0.3f, HoopHeight = 3.05f;
    // Rises from the aim to the ring in the flight time, under gravity stepped once a frame.
    static readonly float PerfectY = (HoopHeight - AimHeight + 9.81f * FlightTime * (FlightTime + EngineLoop.frameTime) / 2) / FlightTime;
    // The power of a 300-pixel drag: 3 units, times the throw's height factor 1.05 and power 25.
    const float DragPower = 3 * 1.05f * 25;

    /// <summary>
    /// Builds scene index 2: the court and ring, five shooting positions with five winds each, the
    /// cart of balls, the player and aim, the HUD, the power-up slots, the game manager, the
    /// pre-match choice and the game-over panel. Every field a script reads is assigned here
    /// directly, the way the inspector would set it.
    /// </summary>
    static void Match()
    {
        // An inactive holder for the 20 effect objects made at the end, which start inactive in
        // the hierarchy because they sit under it.
        GameObject models = Obj("Modelos", null, false);
        var camera = Add<Camera>("Camera");
        camera.transform.position = new Vector3(0, 4, -9);
        var cameraMovement = camera.gameObject.AddComponent<CameraMovement>();

        // The floor is 30 by 30 and its center is 0.5 down, so its top face lies at y = 0, where
        // the positions and the cart stand.
        var floor = Add<BoxCollider>("Piso");
        floor.tag = "Piso";
        floor.size = new Vector3(30, 1, 30);
        floor.center = new Vector3(0, -0.5f, 0);
        floor.gameObject.AddComponent<GroundBehaviour>();
        // The board stands 0.45 behind the ring on +z, on the far side from the positions, which
        // all sit at negative z.
        var board = Add<BoxCollider>("Tabela");
        board.tag = "Tabela";
        board.size = new Vector3(1.8f, 1.05f, 0.05f);
        board.transform.position = new Vector3(0, 3.4f, 0.45f);

        // The ring: four rim bars round the net's trigger, all scaled by the bigger ring.
        GameObject hoop = Obj("Aro");
        hoop.transform.position = new Vector3(0, HoopHeight, 0);
        // Each bar sits 0.26 out from the center. Bars on the z sides run 0.56 along x, and bars
        // on the x sides run 0.56 along z. Together the four close a square 0.56 across, with its
        // inner edge at 0.24 (0.26 less half the 0.04 thickness).
        foreach (Vector3 side in new[] { new Vector3(0, 0, 1), new Vector3(0, 0, -1), new Vector3(1, 0, 0), new Vector3(-1, 0, 0) })
        {
            var rim = Add<BoxCollider>("Borda", hoop);
            rim.tag = "Aro";
            rim.transform.localPosition = side * 0.26f;
            rim.size = new Vector3(side.x != 0 ? 0.04f : 0.56f, 0.04f, side.z != 0 ? 0.04f : 0.56f);
        }
        // The net's 0.44 square fits inside the rim's 0.24 inner edge, since its half-width is
        // 0.22. Its center 0.05 down spans it from the ring's height to 0.1 below, so the trigger
        // lies just under the rim.
        var net = Add<BoxCollider>("Rede", hoop);
        net.tag = "Rede";
        net.isTrigger = true;
        net.size = new Vector3(0.44f, 0.1f, 0.44f);
        net.center = new Vector3(0, -0.05f, 0);
        net.gameObject.AddComponent<AroBehaviour>();

        var positions = new List<ShootPosition>();
        // Distances from the hoop's center, mirrored about the middle position. Only the middle
        // one, at 6.75, is worth 3 points.
        float[] distances = { 4.3f, 5.3f, 6.75f, 5.3f, 4.3f };
        for (int i = 0; i < 5; i++)
        {
            // Angles run -60°, -30°, 0°, 30° and 60°. Position i stands at (d·sin a, 0, -d·cos a),
            // which puts the middle one at (0, 0, -6.75) and the first at about (-3.72, 0, -2.15).
            // Each is exactly d from the hoop across the floor.
            float angle = (i - 2) * 30 * Mathf.Deg2Rad;
            var position = Add<ShootPosition>("Posicao " + (i + 1));
            position.transform.position = new Vector3(distances[i] * (float)Math.Sin(angle), 0, -distances[i] * (float)Math.Cos(angle));
            position.score = i == 2 ? 3 : 2;
            position.perfectDiff = 5;
            position.shootDiff = 12;
            // DragPower is 78.75. PerfectY comes to about 7.18 before the frame term ((1.05 +
            // 9.81·1.3·1.3/2) / 1.3). Friction is therefore near 11, and DragPower divided by
            // friction gives back PerfectY.
            position.friction = DragPower / PerfectY;
            var wind = position.gameObject.AddComponent<ShootWind>();
            wind.xPerfectDiff = 0.05f;
            // The three chance ranges cover 0 to 100 without overlap.
            wind.windChances = new List<WindChance>
            {
                new WindChance { minValue = 0, maxValue = 20 }, new WindChance { minValue = 21, maxValue = 50 }, new WindChance { minValue = 51, maxValue = 100 },
            };
            // Strong and medium from the left, none, medium and strong from the right.
            var right = new Vector3((float)Math.Cos(angle), 0, (float)Math.Sin(angle));
            // right is (cos a, 0, sin a), at right angles to the line from the position to the
            // hoop; for the middle position it is (1, 0, 0). Wind gets the run from the aim, which
            // is d less 0.3. ToList runs the query at once, while i still holds this iteration's
            // value. Left deferred, every list would read i after the loop had ended.
            wind.winds = new[] { -4f, -2f, 0f, 2f, 4f }.Select((strong, w) => Wind(w, strong, right, distances[i] - AimForward)).ToList();
            positions.Add(position);
        }

        GameObject cart = Obj("Carrinho");
        cart.transform.position = new Vector3(2.5f, 0, -3);
        var cartAnimator = cart.AddComponent<Animator>();
        cartAnimator.triggers["showCar"] = "Aparece";
        cartAnimator.triggers["hideCar"] = "Some";
        // The box is 0.5 tall with its center raised 0.25, so its bottom rests on the floor at y =
        // 0.
        cart.AddComponent<BoxCollider>().size = new Vector3(1.4f, 0.5f, 0.5f);
        cart.GetComponent<BoxCollider>().center = new Vector3(0, 0.25f, 0);
        var balls = Add<BallPolling>("Bolas");
        balls.CestaCloth = net.gameObject.AddComponent<Cloth>();
        // The six balls are spaced 0.2 apart along the cart, from x = -0.5 for the first to 0.5
        // for the sixth, at 0.62 up. With gravity off they don't fall from those spots.
        balls.ballsArray = Enumerable.Range(1, 6).Select(i =>
        {
            GameObject ball = Obj("Bola " + i, cart);
            ball.tag = "Bola";
            ball.transform.localPosition = new Vector3(-0.5f + 0.2f * (i - 1), 0.62f, 0);
            ball.AddComponent<Rigidbody>().useGravity = false;
            ball.AddComponent<SphereCollider>().radius = 0.12f;
            ball.AddComponent<AudioSource>();
            return ball.AddComponent<BallBehaviour>();
        }).ToArray();
        // The fake cart holds the single ball renderer handed to the player below.
        GameObject fakeCart = Obj("Carrinho falso");

        GameObject body = Obj("Jogador");
        var player = body.AddComponent<PlayerBehaviour>();
        var shoot = body.AddComponent<ShootParableBehaviour>();
        var model = Add<Animator>("Modelo", body);
        model.triggers["takeBall"] = "PegarBola";
        model.triggers["shoot"] = "Lance";
        model.triggers["run"] = "Correndo";
        player.animator = model;
        player.animatorCar = cartAnimator;
        player.playerDelayShootTime = 0.3f;
        player.targetTransform = hoop.transform;
        player.handPosition = Obj("Mao", body).transform;
        player.handPosition.localPosition = new Vector3(0.3f, 1.5f, 0.3f);
        player.shirt = model.gameObject.AddComponent<SkinnedMeshRenderer>();
        player.shirt.sharedMaterials = new[] { new Material { name = "pele" }, null };
        player.balls = new List<Renderer> { Add<Renderer>("Bola no carrinho falso", fakeCart) };
        shoot.shootPositions = positions;
        shoot.ballPool = balls;
        shoot.aimTransform = Obj("Mira", body).transform;
        // The aim's offset uses AimHeight and AimForward, the same constants PerfectY and Wind's
        // zValue are built from. The perfect values match the throw's real starting point only
        // while these agree.
        shoot.aimTransform.localPosition = new Vector3(0, AimHeight, AimForward);
        shoot.carBallTransform = cart.transform;
        shoot.maxY = 20;
        shoot.maxZ = 20;

        GameObject hud = Obj("Hud");
        var hudAnimator = hud.AddComponent<Animator>();
        hudAnimator.triggers["ventoShow"] = "VentoAberto";
        hudAnimator.triggers["ventoNormal"] = "Idle";
        var ui = hud.AddComponent<UIManager>();
        ui.pontuacaoText = Label("Pontos", hud, "0");
        ui.multiplierText = Label("Multiplicador", hud, "1", false);
        ui.timerText = Label("Tempo", hud, "30");
        ui.counterText = Label("Contagem", hud, "", false);
        ui.windText = Label("Vento", hud);
        ui.endGameTxt = Label("Fim de jogo", hud, "Fim de jogo!", false).gameObject;
        ui.vignetteAzul = Obj("Vinheta azul", hud, false);
        ui.sequences = Enumerable.Range(1, 3).Select(i => Label("Acerto " + i, hud, "●", false).gameObject).ToList();
        // There is one arrow per wind, in the order of Wind's index. '<<<' pairs with index 0,
        // strength 4 from the left, and '-' pairs with the calm index 2.
        ui.winds = new[] { "<<<", "<<", "-", ">>", ">>>" }.Select(arrow => Label("Seta do vento", hud, arrow, false).gameObject).ToList();
        GameObject bar = Obj("Barra de forca", hud, false);
        ui.powerUpClue = Add<PerfectPowerVisualClueManager>("Forca", bar);
        ui.powerUpClue.shoot = shoot;
        ui.powerUpClue.powerText = ui.powerUpClue.gameObject.AddComponent<Text>();

        var powerUps = Add<PowerUpManager>("PowerUps");
        powerUps.alertaText = Label("Alerta", hud, "Espere o arremesso para usar outro power-up", false);
        powerUps.aroSizeSpeed = 5;
        powerUps.AroTransform = hoop.transform;
        // Scaling x and z by 1.5 also scales the rim bars and the net, since they are the ring's
        // children.
        powerUps.TamanhoAroMaior = new Vector3(1.5f, 1, 1.5f);
        // The shifted ring position is 0.1 along -z, toward the shooting positions.
        powerUps.PosicaoAroDeslocadoFrente = hoop.transform.position + new Vector3(0, 0, -0.1f);

        var slots = Add<PowerUpUIManager>("Slots", hud);
        for (int i = 0; i < 3; i++)
        {
            // The lambda runs on a later tap, so it needs its own copy. Capturing i itself would
            // make every button call UseSlot(3), the value i has after the loop.
            int slot = i;
            Button button = Btn("Power-up " + (i + 1), slots.gameObject, () => slots.UseSlot(slot));
            slots.slots.Add(button);
            slots.quantities.Add(Label("Quantidade", button.gameObject));
            slots.usedMarks.Add(Label("Em uso", button.gameObject, "EM USO", false).gameObject);
        }

        var game = Add<GameManagerScript>("Jogo");
        game.ScreenCamera = camera;
        game.throwingPosition = positions.Select(p => p.transform).ToArray();
        game.perfectThrowingPowerArray = new Vector3[0];
        game.player = player;
        game.carrinhoFake = fakeCart;
        game.tutorial = Label("Tutorial", hud, "Arraste para cima", false).gameObject;
        game.tutorialLeft = Label("Tutorial vento esquerda", hud, "O vento sopra da esquerda", false).gameObject;
        game.tutorialRight = Label("Tutorial vento direita", hud, "O vento sopra da direita", false).gameObject;
        game.chuaObj = Label("Chua", hud, "CHUÁ!", false).gameObject;
        game.hudObj = hud;
        game.TextScore = Label("Pontos do arremesso", hud);
        game.cameraMov = cameraMovement;
        body.AddComponent<PitchManager>();

        // Before the match: the owned power-ups to take, then the start.
        GameObject choice = Obj("Escolha", hud);
        // The ids 1 to 8 are cast to the enum only to name the buttons. An id with no named member
        // prints as its number.
        for (int id = 1; id <= 8; id++)
        {
            // A copy per iteration, so each button passes its own id when tapped.
            int item = id;
            Btn("Levar " + (PowerUp.PowerUpType)id, choice, () => slots.ChoosePowerUp(item));
        }
        // The listeners run in the order given: the choice panel hides first, then the match
        // starts.
        Btn("Comecar", choice, () => choice.SetActive(false), game.StartMatch);

        // The game-over panel is a separate root, hidden until a script shows it.
        GameObject over = Obj("Fim", null, false);
        game.gameOverObj = over;
        var gameOver = over.AddComponent<GameOverCanvasManager>();
        gameOver.FinalScoreTxt = Label("Pontos", over);
        gameOver.FinalTimeTxt = Label("Tempo", over);
        gameOver.TotalScoreTxt = Label("Total", over);
        gameOver.matches = Label("Acertos", over);
        gameOver.coins = Label("Moedas", over);
        gameOver.FlagToNewTopDayScore = Label("Novo recorde", over, "NOVO RECORDE!", false).gameObject;
        Btn("Moeda", over, gameOver.PlayCoin);
        Btn("Jogar de novo", over, game.RestartGame);

        var effects = Add<SFXManager>("Efeitos");
        // Twenty effect objects go under the inactive models holder.
        effects.particles = Enumerable.Range(0, 20).Select(i => Obj("Efeito " + i, models)).ToList();
        // This holds six entries with repeats: hoop twice, hud three times, over once. The
        // position in the list, not the distinct object, decides which transform each index gets.
        effects.positions = new[] { hoop, hud, hoop, over, hud, hud }.Select(place => place.transform).ToList();
    }

    // A wind pushes the ball across the throw, away from its explosion; the perfect X starts the
    // ball against it, so it drifts back onto the hoop by the end of the flight.
    static Wind Wind(int index, float strong, Vector3 right, float distance)
    {
        // side is -1, 0 or 1, and push is half the strength. Strength -4 gives side -1 and push 2.
        // Strength 0 gives side 0, so the calm wind has perfectX 0 and neither left nor right set.
        float side = Math.Sign(strong), push = Math.Abs(strong) / 2;
        // The throw's first frame has no wind yet.
        float perfectX = side * push * (FlightTime - EngineLoop.frameTime) / 2;
        // With push 2, perfectX is 2·(1.3 − frameTime)/2, just under 1.3, signed toward the
        // explosion side. zValue for the middle position is 6.45 / 1.3 ≈ 4.96. All five winds of a
        // position share the same perfectY.
        return new Wind
        {
            strong = Math.Abs(strong), position = index, left = strong < 0, right = strong > 0,
            explosionPosition = right * side, perfectX = perfectX, xRangePerfect = 0, xRangeLeft = 0.06f, xRangeRight = 0.5f,
            zValue = distance / FlightTime,
            perfectY = PerfectY,
            yShootDiff = 1.04f,
        };
    }
}
