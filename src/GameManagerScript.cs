using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using Amazon.SimpleNotificationService.Model;
using static Assets.Code.Script.Bean.PowerUp;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManagerScript : MonoBehaviour
{
    public int maxScoreMultiplier = 3;

    private int score;
    [HideInInspector]
    public int currentScoreMultiplier = 1;

    private int pointsOnRow; //quantidades de acertos em sequencia para incrementar o multiplicador do score

    private PowerUpType PowerUpFirstSlot;

    public int currentPos;
    [HideInInspector]
    public bool EmTransicaoDePosicao = false;

    [HideInInspector] public bool GameOver;

    [HideInInspector]
    public bool SecondChanceBallOnAir = false;

    public Camera ScreenCamera;

    public Transform[] throwingPosition;
    public Vector3[] perfectThrowingPowerArray;

    public PlayerBehaviour player;

    [HideInInspector]
    public PerfectPowerVisualClueManager visualClueObj;

    public GameObject carrinhoFake;
    public GameObject tutorial;
    public GameObject tutorialLeft;
    public GameObject tutorialRight;
    public GameObject chuaObj;
    public GameObject hudObj;
    public GameObject gameOverObj;

    public Text TextScore;

    [HideInInspector]
    public Game serverGame;

    [HideInInspector]
    public bool starting;

    [HideInInspector]
    public bool choosingPowerups;

    public int matchTimer = 30;

    [HideInInspector]
    public int correctThrowsCount;
    
    public int ballsThrown = 1;

    public float HoldingTime = 1f;

    private float currentTime;

    public CameraMovement cameraMov;

    public delegate void MissScoreDelegate(BallBehaviour ball);

    MissScoreDelegate missScoreDelegate;

    private static GameManagerScript instance = null;
	public static GameManagerScript Instance
	{
		get
		{
		    return instance;
		}
	}

	void Awake()
	{
	    instance = this;
	}

	// Use this for initialization
    void Start () 
    {
        choosingPowerups = true;

        visualClueObj = UIManager.Instance.powerUpClue;

        missScoreDelegate = MissScore;
        BallPolling.Instance.SetMissScoreDelegate(missScoreDelegate);

        ChangeThrowingPosition(currentPos);
        SoundManager.Instance.StopSoundFromSourceByName("BG OutGame", SoundType.MUSIC);
        PlayerManager.Instance.alreadyPlayed = true;
	}

    void Update()
    {
        currentTime += Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            TrocarPosicaoNaSeta(1);

        }
        else if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            TrocarPosicaoNaSeta(-1);
        }
    }

    List<Item> LoadGameItems()
    {
        List<int> powerUPsIDs = PowerUpUIManager.Instance.powerUPsIDs;

        List<Item> items = new List<Item>();

        foreach (int powerUPsID in powerUPsIDs)
        {
            Item item = new Item {id = powerUPsID};

            items.Add(item);
        }

        return items;
    }

    public void ChangeThrowingPosition(int index)
    {
        PowerUpFirstSlot = PowerUpType.NONE;
        ballsThrown = 1;

        BallPolling.Instance.CleanLastPositionPitches();

        currentPos = index;

        player.SetThrowingPosition(throwingPosition[index].position);

        player.GetComponent<ShootParableBehaviour>().LoadWind();

        visualClueObj.setPowerLimit(getPerfectPowerOfCurrentPosition().y);

        BallPolling.Instance.ResetCarrinho();
    }

    public void IncreaseScore(BallBehaviour ball)
    {
        if (ball.alreadyScored)
            return;

        PowerUpManager.Instance.VoltarTamanhoNormal();
        ball.alreadyScored = true;

        CheckToIncrementScoreMultiplier(ball.indexOnActiveList);

        int scoreToAdd = 1;

        int multiplier = 1;

        // Regra da Ficha

        if (ball.pitchInfo.HasPowerUp(PowerUpType.MULTIPLIER))
        {
            multiplier = 2;
        }
        else if (ball.pitchInfo.HasPowerUp(PowerUpType.MULTIPLIERX3))
        {
            multiplier = 3;
        }
        else if (ball.pitchInfo.HasPowerUp(PowerUpType.MULTIPLIERX4))
        {
            multiplier = 4;
        }

        ChangeBallFX(ball);

        if (ball.isChua)
        {
            SFXManager.Instance.ShowParticle(3, 0, true); 
            SFXManager.Instance.ShowParticleAtObject(4, ball.gameObject);
            SFXManager.Instance.ShowParticleAtObject(5, ball.gameObject);

            SoundManager.Instance.PlaySoundFromSourceByName("Acertou1", SoundType.EFFECTS);

            if (chuaObj != null)
            {
                chuaObj.gameObject.SetActive(false);
                chuaObj.gameObject.SetActive(true);
                Invoke("DisableChua", 2.0f);
            }

            scoreToAdd = player.GetComponent<ShootParableBehaviour>().shootPositions[currentPos].score * 2;
        }
        else
        {
            scoreToAdd = player.GetComponent<ShootParableBehaviour>().shootPositions[currentPos].score;
        }

        scoreToAdd *= ball.pitchInfo.ScoreMultiplier;
        scoreToAdd *= multiplier;

        if (!ball.isChua)
            SFXManager.Instance.ShowParticle(2, 0, true);

        if (ball.indexOnActiveList == 5)
            scoreToAdd *= 2;

        if (SFXManager.Instance.showingFire)
        {
            cameraMov.Shake();
            SFXManager.Instance.ShowParticleAtObject(14, ball.gameObject);
            SoundManager.Instance.PlayRandomSoundFromSourceByName(new[] {"Acertou1", "Acertou2", "1"}, SoundType.EFFECTS);
        }

        if (ball.pitchInfo.HasPowerUp(PowerUpType.MULTIPLIER))
            SoundManager.Instance.PlaySoundFromSourceByName("Acertou1", SoundType.EFFECTS);

        ShowScoreParticle(scoreToAdd);

        score += scoreToAdd;

        UIManager.Instance.pontuacaoText.text = "" + score;
        SecondChanceBallOnAir = false;
        SendShoot(ball, scoreToAdd);
        PrepararTransicaoParaProximaPosicao(ball);
    }

    void SendShoot(BallBehaviour ball, int score)
    {
        var firstSlot = PowerUpFirstSlot;

        Debug.Log("Take - " + PowerUpFirstSlot);

        if (PowerUpFirstSlot == PowerUpType.SECOND_CHANCE)
        {
            PowerUpFirstSlot = PowerUpType.NONE;
            SFXManager.Instance.DestroyParticle(7);
            player.TakeBall();
        }
        else
        {
            PowerUpUIManager.Instance.NormalizeSlots();
        }

        if (!ServerCommunicator.Instance.offline)
        {
            ServerCommunicator.Instance.Shoot(PlayerManager.Instance.player.id, currentPos, ball.pitchInfo.Power.y, ball.pitchInfo.Power.z,
            score, currentTime, GameOver, (int) player.GetComponent<ShootParableBehaviour>().wind.strong, ball.pitchInfo.powerUpType_FirstSlot.GetHashCode());
        }

        if (ball.pitchInfo.powerUpType_FirstSlot == PowerUpType.NONE)
        {
            SFXManager.Instance.DestroyParticle(7);
            Debug.Log("PowerUP:  - " + ball.pitchInfo.powerUpType_FirstSlot + " - " + ball.pitchInfo.powerUpType_FirstSlot.GetHashCode());
        }

        if (score > 0)
        {
            correctThrowsCount++;
            SFXManager.Instance.DestroyParticle(9);
            ball.pitchInfo.powerUpType_FirstSlot = PowerUpType.NONE;
        }

        if (PowerUpFirstSlot == PowerUpType.MULTIPLIER || ball.pitchInfo.powerUpType_FirstSlot == PowerUpType.MULTIPLIER ||
            PowerUpFirstSlot == PowerUpType.MULTIPLIERX3 || ball.pitchInfo.powerUpType_FirstSlot == PowerUpType.MULTIPLIERX3 ||
            PowerUpFirstSlot == PowerUpType.MULTIPLIERX4 || ball.pitchInfo.powerUpType_FirstSlot == PowerUpType.MULTIPLIERX4)
        {
            SFXManager.Instance.DestroyParticle(9);
            SFXManager.Instance.DestroyParticle(18);
            SFXManager.Instance.DestroyParticle(19);
        }

        if (firstSlot == PowerUpType.SECOND_CHANCE && score == 0)
            return;

        if (PowerUpFirstSlot == PowerUpType.NONE)
            PowerUpUIManager.Instance.ForceNormalize();
    }

    void ShowScoreParticle(int scoreToAdd)
    {
        TextScore.text = "+" + scoreToAdd;
        SFXManager.Instance.ShowParticle(11, 1, true);
    }

    void ShowChuaScoreParticle()
    {
        TextScore.text = "PERFEITO!";
        SFXManager.Instance.ShowParticle(16, 1, true);
    }

    public void ChangeBallFX(BallBehaviour ball)
    {
        switch (ball.pitchInfo.powerUpType_FirstSlot)
        {
            case PowerUpType.GUIDED_BALL:
                SFXManager.Instance.DestroyParticle(8);
                break;
            case PowerUpType.SECOND_CHANCE:
                SFXManager.Instance.DestroyParticle(7);
                break;
            case PowerUpType.MULTIPLIER:
                SFXManager.Instance.DestroyParticle(9);
                break;
            case PowerUpType.MULTIPLIERX3:
                SFXManager.Instance.DestroyParticle(18);
                break;
            case PowerUpType.MULTIPLIERX4:
                SFXManager.Instance.DestroyParticle(19);
                break;
        }
    }

    public void MissScore(BallBehaviour ball)
    {
        pointsOnRow = 0;

        if (ball.pitchInfo.HasPowerUp(PowerUpType.SECOND_CHANCE))
        {
            SendShoot(ball, 0);
            SecondChanceBallOnAir = false;
            ballsThrown--;

            ball.Recycle();

            ChangeBallFX(ball);

            SoundManager.Instance.PlaySoundFromSourceByName("PwSegundaChance", SoundType.EFFECTS);
        }
        else
        {
            SendShoot(ball, 0);
            UpdateScoreMultiplierOnActiveBalls(ball.indexOnActiveList);
            PrepararTransicaoParaProximaPosicao(ball);

            currentScoreMultiplier = 1;
            UIManager.Instance.multiplierText.text = currentScoreMultiplier+"";

            ChangeBallFX(ball);

            UIManager.Instance.HideSequences();

            if (ball.pitchInfo.HasPowerUp(PowerUpType.MULTIPLIER) || ball.pitchInfo.HasPowerUp(PowerUpType.MULTIPLIERX3)
                || ball.pitchInfo.HasPowerUp(PowerUpType.MULTIPLIERX4))
            {
                SoundManager.Instance.PlaySoundFromSourceByName("PwX2Sair", SoundType.EFFECTS);
            }

            if (SFXManager.Instance.showingFire)
            {
                SFXManager.Instance.showingFire = false;
                SFXManager.Instance.DestroyParticle(12);
                SFXManager.Instance.DestroyParticle(14);
            }
        }
    }

    void CheckToIncrementScoreMultiplier(int indexActiveBall)
    {
        if (pointsOnRow == 0 && currentScoreMultiplier < maxScoreMultiplier)
        {
            UIManager.Instance.HideSequences();
        }

        pointsOnRow++;
        UIManager.Instance.ShowSequences(pointsOnRow);

        if (pointsOnRow == 3)
        {
            pointsOnRow = 0;
            currentScoreMultiplier = (currentScoreMultiplier + 1);
            currentScoreMultiplier = Mathf.Clamp(currentScoreMultiplier, 1, maxScoreMultiplier);

            if (currentScoreMultiplier > 1)
            {
                UIManager.Instance.multiplierText.gameObject.SetActive(true);
                UIManager.Instance.multiplierText.text = currentScoreMultiplier+"";

                if (!SFXManager.Instance.showingFire)
                {
                    SFXManager.Instance.showingFire = true;
                    SFXManager.Instance.ShowParticle(12, 0, false);
                    SoundManager.Instance.PlaySoundFromSourceByName("Fogo", SoundType.EFFECTS);
                }
            }
            UpdateScoreMultiplierOnActiveBalls(indexActiveBall);
        }
    }

    void UpdateScoreMultiplierOnActiveBalls(int indexActiveBall)
    {
        for (int i = indexActiveBall; i < BallPolling.Instance.activeBallsList.Count; i++)
        {
            BallPolling.Instance.activeBallsList[i].pitchInfo.ScoreMultiplier = currentScoreMultiplier;
        }
    }

    public void PlayerThrowBall(BallBehaviour ball)
    {
        ball.thrown = true;
        ballsThrown++;

        tutorial.SetActive(false);
        tutorialLeft.SetActive(false);
        tutorialRight.SetActive(false);
        hudObj.GetComponent<Animator>().SetTrigger("ventoNormal");


            cameraMov.Follow();

        if (ball.pitchInfo.HasPowerUp(PowerUpType.FORCE_VISUAL_CLUE))
        {
            HidePowerVisualClue();
        }
        else
        {
            if (ball.pitchInfo.HasPowerUp(PowerUpType.SECOND_CHANCE))
            {
                Debug.Log("AKE");
                SecondChanceBallOnAir = true;
                return;
            }

            if (ball.pitchInfo.HasPowerUp(PowerUpType.GUIDED_BALL))
                SoundManager.Instance.PlaySoundFromSourceByName("PwBolaPerfeita", SoundType.EFFECTS);
        }

        PowerUpFirstSlot = PowerUpType.NONE;

        ball.Hide();
    }

    public bool CanPitch()
    {
        return ballsThrown < 7;
    }

    public void AddPowerUpsOnPitch(BallBehaviour ball)
    {
        ball.pitchInfo.InsertUsedPowerUps(PowerUpFirstSlot);

        if (PowerUpFirstSlot == PowerUpType.GUIDED_BALL)
        {
            ball.pitchInfo.Power = getPerfectPowerOfCurrentPosition();
        }
    }

    public Vector3 getPerfectPowerOfCurrentPosition()
    {
        ShootPosition currentShootPosition = player.GetComponent<ShootParableBehaviour>().shootPositions[currentPos];

        return new Vector3(currentShootPosition.currentWind.perfectX,
            currentShootPosition.currentWind.perfectY, currentShootPosition.currentWind.zValue);
    }

    #region Game Management

    void PrepararTransicaoParaProximaPosicao(BallBehaviour ball)
    {
        if(!EmTransicaoDePosicao && !GameOver && ball.pitchInfo.PitchNumber == 6)
        {
                if (currentPos == 4)
                {
                    EndGame();

                    SFXManager.Instance.ShowParticle(17, 4, true);
                    SFXManager.Instance.ShowParticle(17, 5, true);

                    SoundManager.Instance.PlaySoundFromSourceByName("ApitoFinal", SoundType.EFFECTS);
                }
                else
                {
                    SoundManager.Instance.PlaySoundFromSourceByName("ApitoIntervalo", SoundType.EFFECTS);
                    player.gameObject.GetComponent<ShootParableBehaviour>().RemovePower();
                    EmTransicaoDePosicao = true;
                    Invoke("IrParaProximaPosicao", 1);
            }
        }
    }

    public void TrocarPosicaoNaSeta(int index)
    {
        if (GameOver) return;

        CancelInvoke("IrParaProximaPosicao");
        EmTransicaoDePosicao = false;
        ballsThrown = 1;
        currentPos += index;
        if (currentPos > 4)
        {
            currentPos = 0;
        }
        else if (currentPos < 0)
        {
            currentPos = 4;
        }
        ChangeThrowingPosition(currentPos);
    }

    public void IrParaProximaPosicao()
    {
        if (GameOver) return;

        EmTransicaoDePosicao = false;
        ballsThrown = 1;
        currentPos++;
        ChangeThrowingPosition(currentPos);
    }

    public void UsingPowerUp(PowerUpType pPowerUpType)
    {
        Debug.Log(pPowerUpType);
        PowerUpFirstSlot = pPowerUpType;
    }

    public bool CanUsePowerUps()
    {
        return (PowerUpFirstSlot == PowerUpType.NONE); 
    }

    public void EndGame()
    {
        StopTimer();

        SoundManager.Instance.PlaySoundFromSourceByName("Acertou1", SoundType.EFFECTS);
        SoundManager.Instance.PlaySoundFromSourceByName("Acertou2", SoundType.EFFECTS);
        SoundManager.Instance.StopSoundFromSourceByName("BG InGame", SoundType.MUSIC);

        if (!ServerCommunicator.Instance.offline)
            Invoke("SendEndGame", 1.0f);
        else
            CreateFakeGame();

        GameOver = true;
    }

    void SendEndGame()
    {
        UIManager.Instance.endGameTxt.SetActive(true);
        ServerCommunicator.Instance.EndGame(PlayerManager.Instance.player.id, matchTimer);
    }

    void CreateFakeGame()
    {
        Game fakeGame = new Game();
        fakeGame.coinsWon = 0;
        fakeGame.score = score;
        fakeGame.finalScore = true;
        fakeGame.convertedScore = -1;
        fakeGame.correctThrowsCount = correctThrowsCount;
        fakeGame.gameTime = matchTimer;
        fakeGame.currentGameTime = matchTimer;

        ReadGame(fakeGame);
    }

    public void RestartGame()
    {
        if (PlayerManager.Instance.currentBannerView != null)
        {
            PlayerManager.Instance.currentBannerView.Hide();
        }


        TipManager.Instance.ShowTip();

        SceneManager.LoadSceneAsync(2);
    }

    public void StopTimer()
    {
        CancelInvoke("CountTimerDown");
    }

    #endregion

    public void StartMatch()
    {
        starting = true;
        UIManager.Instance.StartCounter();
        choosingPowerups = false;

        if (!ServerCommunicator.Instance.offline)
        {
            ServerCommunicator.Instance.CreateGame(PlayerManager.Instance.player.id, LoadGameItems());
            PlayerManager.Instance.realPlaying = true;
        }
        else
        {
            StartGame(true);
        }
    }

    public void StartGame(bool canStart)
    {
        if (!canStart)
        {
            SceneManager.LoadSceneAsync(2);
            return;
        }

        Invoke("InitTimer", 3.0f);
        Invoke("HideCarrinho", 2.43f);
    }



    public void InitTimer()
    {
        SFXManager.Instance.DestroyParticle(13);

        if (starting)
        {
            PowerUpUIManager.Instance.NormalizeSlots();
            starting = false;
            SoundManager.Instance.PlaySoundFromSourceByName("ApitoInicial", SoundType.EFFECTS);
            player.TakeBall();

            SoundManager.Instance.PlaySoundFromSourceByName("BG InGame", SoundType.MUSIC, true);

            Wind currentWind = player.GetComponent<ShootParableBehaviour>().wind;

            if (!PlayerPrefs.HasKey("ballThrowed"))
            {
                if (!currentWind.left && !currentWind.right)
                {

                    tutorial.SetActive(true);
                }
                else
                {
                    if (currentWind.left)
                    {
                        PlayerPrefs.SetInt("tutorialWind", 1);
                        hudObj.GetComponent<Animator>().SetTrigger("ventoShow");
                        tutorialLeft.SetActive(true);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("tutorialWind", 1);
                        hudObj.GetComponent<Animator>().SetTrigger("ventoShow");
                        tutorialRight.SetActive(true);

                    }
                }


                    PlayerPrefs.SetInt("ballThrowed", 1);
                
            }
        }

        InvokeRepeating("CountTimerDown", 0, 1);
    }

    public void CountTimerDown()
    {
        matchTimer--;
        UIManager.Instance.timerText.text = "" + matchTimer;

        if (matchTimer <= 0)
        {
            EndGame();
            CancelInvoke("CountTimerDown");
        }
    }

    public void ShowPowerVisualClue()
    {
        visualClueObj.transform.parent.gameObject.SetActive(true);
    }

    void HidePowerVisualClue()
    {
        visualClueObj.transform.parent.gameObject.SetActive(false);
    }

    void DisableChua()
    {
        chuaObj.gameObject.SetActive(false);
    }

    public void HideCarrinho()
    {
        carrinhoFake.gameObject.SetActive(false);
    }

    public void ReadGame(Game game)
    {

        serverGame = game;

        Invoke("EndGameUI", 1.5f);
    }

    public void EndGameUI()
    {
        hudObj.SetActive(false);
        gameOverObj.SetActive(true);

        UIManager.Instance.endGameTxt.SetActive(false);

        GameOverCanvasManager.Instance.ShowFinalScore(serverGame);
    }

    void ShowGoogleAds()
    {
        #if UNITY_IPHONE
        string adUnitId = "YOUR_IOS_BANNER_AD_UNIT_ID";
        #else
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";
        #endif

        // Create a 320x50 banner at the top of the screen.
        GoogleMobileAds.Api.BannerView bannerView = new GoogleMobileAds.Api.BannerView(
            adUnitId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Top);
        // Create an empty ad request.
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        // Load the banner with the request.
        bannerView.LoadAd(request);
        PlayerManager.Instance.currentBannerView = bannerView;
    }
}
