using System.Collections.Generic;
using Assets.Code.Script.Bean;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/*
 * Classe que controla tudo referente à powerUps.
 */
public class PowerUpManager : MonoBehaviour {
    /// <summary>
    /// Shown by UsePowerUp when a power-up is refused and hidden again 1.5 s later by alerta().
    /// </summary>
    public Text alertaText;

    /// PowerUp "BIGGER_RING"
    // Configura a velocidade da animação de aumentar/reduzir o tamanho do aro.
    public float aroSizeSpeed;

    // Referência do transform do aro.
    public Transform AroTransform;

    // Define o tamanho do aro quando ele está maior (usado para ampliar o tamanho dele).
    public Vector3 TamanhoAroMaior;

    // Define a posição que o aro ficará quando estiver maior (usado para o aro ficar centralizado).
    public Vector3 PosicaoAroDeslocadoFrente;

    // Armazena o tamanho e posição originais do aro.
    private Vector3 TamanhoAroNormal;

    /// <summary>
    /// Captured in Start from AroTransform, so the rest pose is whatever the scene sets, not an
    /// inspector value.
    /// </summary>
    private Vector3 PosicaoAroNormal;

    // Variável que faz indicar que o aro está aumentando ou voltando para o tamanho orignal.
    private bool changeAroSize;

    // Variável que indica se o aro está atualmente aumentado.
    [HideInInspector]
    public bool isAroGrande;

    /// POWERUPS
    private List<PowerUp> powerUps = new List<PowerUp>();

    // Configura o tempo em segundos que o timer irá "parar" caso o player use o Power de criogenia.
    public int SecondsToStopTimerFor = 5;

    /// <summary>
    /// Each limit is passed to its PowerUp in Start only, so changing it after Start has no effect.
    /// </summary>
    public int BiggerRingPowerUpMaxUsage = 99;
    public int MultiplierPowerUpMaxUsage = 99;
    public int ForceVisualCluePowerUpMaxUsage = 99;
    public int SecondChancePowerUpMaxUsage = 99;
    public int StopTimePowerUpMaxUsage = 99;
    public int GuidedBallPowerUpMaxUsage = 99;
    public int MultiplierX3PowerUpMaxUsage = 99;
    public int MultiplierX4PowerUpMaxUsage = 99;

    /// SINGLETON
    private static PowerUpManager instance = null;

    /// <summary>
    /// Set in Awake, so other scripts must not read it before this object has awoken; a second
    /// instance replaces the first.
    /// </summary>
    public static PowerUpManager Instance {
        get {
            return instance;
        }
    }

    private void Awake() {
        instance = this;
    }

    // Use this for initialization
    private void Start() {
        // Inicializa a lista de powerUps.

        // BIGGER_RING

        powerUps.Add(new PowerUp(PowerUp.PowerUpType.BIGGER_RING, BiggerRingPowerUpMaxUsage));

        // MULTIPLIER
        powerUps.Add(new PowerUp(PowerUp.PowerUpType.MULTIPLIER, MultiplierPowerUpMaxUsage));

        // FORCE_VISUAL_CLUE
        powerUps.Add(new PowerUp(PowerUp.PowerUpType.FORCE_VISUAL_CLUE, ForceVisualCluePowerUpMaxUsage));

        // SECOND_CHANCE
        powerUps.Add(new PowerUp(PowerUp.PowerUpType.SECOND_CHANCE, SecondChancePowerUpMaxUsage));

        // STOP_TIME
        powerUps.Add(new PowerUp(PowerUp.PowerUpType.STOP_TIME, StopTimePowerUpMaxUsage));
        
        // GUIDED_BALL
        powerUps.Add(new PowerUp(PowerUp.PowerUpType.GUIDED_BALL, GuidedBallPowerUpMaxUsage));

        // MULTIPLIERX3
        powerUps.Add(new PowerUp(PowerUp.PowerUpType.MULTIPLIERX3, MultiplierX3PowerUpMaxUsage));
        
        // MULTIPLIERX4
        powerUps.Add(new PowerUp(PowerUp.PowerUpType.MULTIPLIERX4, MultiplierX4PowerUpMaxUsage));
        // Must run in Start before any Update lerps the ring, otherwise the normal size and
        // position would be read mid-animation.
        TamanhoAroNormal = AroTransform.localScale;
        PosicaoAroNormal = AroTransform.localPosition;
    }

    // Update is called once per frame
    private void Update() {
        /// Usada para alterar do tamanho do aro
        if (changeAroSize) {
            // Animação aumenta o tamanho do aro
            if (isAroGrande) {
                // Lerp with a per-frame fraction eases toward the target; aroSizeSpeed * deltaTime
                // above 1 overshoots instead of settling.
                AroTransform.localScale = Vector3.Lerp(AroTransform.localScale, TamanhoAroMaior, aroSizeSpeed * Time.deltaTime);
                AroTransform.localPosition = Vector3.Lerp(AroTransform.localPosition, PosicaoAroDeslocadoFrente, aroSizeSpeed * Time.deltaTime);
                // Exact vector equality relies on Vector3 == being approximate; only once both
                // match does the animation stop.
                if (AroTransform.localScale == TamanhoAroMaior && AroTransform.localPosition == PosicaoAroDeslocadoFrente) {
                    changeAroSize = false;
                }
            } else
            // Animação volta para o tamanho original
            {
                AroTransform.localScale = Vector3.Lerp(AroTransform.localScale, TamanhoAroNormal, aroSizeSpeed * Time.deltaTime);
                AroTransform.localPosition = Vector3.Lerp(AroTransform.localPosition, PosicaoAroNormal, aroSizeSpeed * Time.deltaTime);

                // Same stop rule as the enlarge branch, so a reversal mid-animation just retargets
                // the lerp.
                if (AroTransform.localScale == TamanhoAroNormal && AroTransform.localPosition == PosicaoAroNormal) {
                    changeAroSize = false;
                }
            }
        }
    }

    public void UsePowerUp(int index) {
        // A refused use still plays the button sound and shows the alert, but consumes nothing.
        if (!GameManagerScript.Instance.CanUsePowerUps()) {
            SoundManager.Instance.PlaySoundFromSourceByName("BtnSelect", SoundType.BUTTONS);
            alertaText.gameObject.SetActive(true);
            Invoke("alerta", 1.5f);
            Debug.Log("NAO PODE USAR OUTRO POWER");
            return;
        }
        
        // Clears input so the tap on the power-up button is not read as the start of a throw.
        Input.ResetInputAxes();
        // The index maps to the order of the Add calls in Start (0 BIGGER_RING ... 7
        // MULTIPLIERX4); an index outside 0-7 throws.
        var p = powerUps[index];
        // The result of Use is not checked, so the effect is applied even when the usage limit is
        // reached.
        p.Use();

        GameManagerScript.Instance.UsingPowerUp(p.Type);

        // Visual effect comes after GameManagerScript has registered the power-up, so it sees the
        // new state.
        ApplyEffectOfPowerUpInWorld(p.Type);
    }

    public void alerta() {
        alertaText.gameObject.SetActive(false);
    }

    /// <summary>
    /// The ball flag is not read; SECOND_CHANCE and GUIDED_BALL need player.currentBall to be
    /// non-null.
    /// </summary>
    public void ApplyEffectOfPowerUpInWorld(PowerUp.PowerUpType pType, bool ball = false) {
        switch (pType) {
            case PowerUp.PowerUpType.STOP_TIME:
                StopTimer();
                SFXManager.Instance.ShowParticle(13, 2, true);
                SoundManager.Instance.PlaySoundFromSourceByName("PwCongelar", SoundType.EFFECTS);
                break;

            case PowerUp.PowerUpType.BIGGER_RING:
                EnlargeAro();
                SFXManager.Instance.ShowParticle(6, 0);
                SoundManager.Instance.PlaySoundFromSourceByName("PwCestaMaior", SoundType.EFFECTS);
                break;

            case PowerUp.PowerUpType.FORCE_VISUAL_CLUE:
                GameManagerScript.Instance.ShowPowerVisualClue();
                break;

            case PowerUp.PowerUpType.MULTIPLIER:
                SFXManager.Instance.ShowParticle(9, 4, true);
                SFXManager.Instance.ShowParticle(10, 4, true);
                SoundManager.Instance.PlaySoundFromSourceByName("PwX2Entrar", SoundType.EFFECTS);
                break;
        
            case PowerUp.PowerUpType.MULTIPLIERX3:
                SFXManager.Instance.ShowParticle(18, 4, true);
                SFXManager.Instance.ShowParticle(10, 4, true);
                SoundManager.Instance.PlaySoundFromSourceByName("PwX2Entrar", SoundType.EFFECTS);
                break;
            
            case PowerUp.PowerUpType.MULTIPLIERX4:
                SFXManager.Instance.ShowParticle(19, 4, true);
                SFXManager.Instance.ShowParticle(10, 4, true);
                SoundManager.Instance.PlaySoundFromSourceByName("PwX2Entrar", SoundType.EFFECTS);
                break;
            
            case PowerUp.PowerUpType.SECOND_CHANCE:
                SFXManager.Instance.ShowParticleAtObject(7, GameManagerScript.Instance.player.currentBall.gameObject);
                break;

            case PowerUp.PowerUpType.GUIDED_BALL:
                SFXManager.Instance.ShowParticleAtObject(8, GameManagerScript.Instance.player.currentBall.gameObject);
                break;

            default:
                break;
        }

        // Cleared again so input from the frame the effect starts is not taken as a throw.
        Input.ResetInputAxes();
    }

    private void EnlargeAro() {
        changeAroSize = true;
        isAroGrande = true;
    }

    public void VoltarTamanhoNormal() {
        isAroGrande = false;
        changeAroSize = true;
    }

    /// Power que paralisa o timer por SecondsToStopTimerFor segundos APÓS a bola é arremessada
    private void StopTimer() {
        GameManagerScript.Instance.StopTimer();
        Invoke("RestartTimer", SecondsToStopTimerFor);
    }

    public void RestartTimer() {
        GameManagerScript.Instance.InitTimer();
        // Also hides the blue vignette, so RestartTimer ends the freeze visuals as well as the
        // pause.
        UIManager.Instance.vignetteAzul.SetActive(false);
    }

    public void Restart() {
        // Loads scene build index 2; reordering the build settings changes what this loads.
        SceneManager.LoadSceneAsync(2);
    }
} /// FIM CLASSE PowerUpManager
