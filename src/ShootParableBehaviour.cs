/*
 * Converts a press-drag-release gesture into a launch velocity, adjusts it by the drawn wind and
 * the current ShootPosition, then fires the ball. Update runs InverseShoot only while
 * GameManagerScript reports none of its blocking states. InverseShoot tracks the drag and calls
 * the player's StartShooting. throwBall later snaps or scales the stored velocity, and
 * PlayerThrowBall applies it as impulses. pos is assigned only in LoadWind, and throwBall relies
 * on it.
 */
using Assets.Code.Script.Bean;
using System.Collections.Generic;
using UnityEngine;

public class ShootParableBehaviour : MonoBehaviour {
    public List<ShootPosition> shootPositions;
    public BallPolling ballPool;
    public Transform aimTransform;
    public Transform carBallTransform;

    public float maxY;
    public float maxZ;
    public float perfectMultiplier;

    public float shootDiff;
    public float perfectDiff;

    /// <summary>
    /// Drag-to-velocity scaling: X is divided by propEixoX, Y is multiplied by propAlturaAlcance,
    /// and the difference times power is stored.
    /// </summary>
    public float propEixoX = 2f;
    public float propAlturaAlcance = 1.05f;
    public float power = 25f;
    public float MaxTimeToShoot = 1f;
    private bool isPressed;
    private Vector3 throwingVelocity;
    private Vector3 facingDirection = Vector3.zero;
    /// <summary>
    /// Its z holds the press's y, so the velocity's z grows with upward drag just as y does.
    /// </summary>
    private Vector3 initialClickPos = Vector2.zero;

    /// Componentes
    private PlayerBehaviour player;

    [HideInInspector]
    public Wind wind;

    /// Posições
    private ShootPosition pos;
    private float TimeInitialClick;
    private int pitchPosition;

    // Use this for initialization
    private void Start() {
        player = GetComponent<PlayerBehaviour>();
        isPressed = false;
    }

    // Update is called once per frame
    private void Update() {
        /// Quando o player libera interação
        if(!GameManagerScript.Instance.choosingPowerups
            && !GameManagerScript.Instance.starting
            && !GameManagerScript.Instance.EmTransicaoDePosicao
            && !GameManagerScript.Instance.GameOver
            && !GameManagerScript.Instance.SecondChanceBallOnAir)
        {
            InverseShoot();
        }
    }

    /*
     * Orienta o player em relação a câmera e a direção para onde a bola deve ser lançada.
     * */

    private void UpdateCameraPlayer() {
        Vector3 target = GameManagerScript.Instance.ScreenCamera.WorldToScreenPoint(transform.forward);

        facingDirection = target - new Vector3(Input.mousePosition.x, 0);
        float angle = Mathf.Atan2(facingDirection.x, facingDirection.y) * Mathf.Rad2Deg * -1;
        transform.rotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, player.initialRotation + angle, transform.localRotation.eulerAngles.z);
    }

    /// <summary>
    /// Função do movimento da bola com a nova jogabilidade
    /// </summary>
    private void InverseShoot() {
        var validInput = false;
        // Uma das maneiras de verificar se o mouse tá sendo segurado por um pc ou celular
        if (isPressed || Input.GetKeyDown(KeyCode.Mouse0)) {
            // A held button counts only on its down frame or while a drag is tracked, so a press
            // that began over UI never becomes a drag.
            validInput = Input.GetKey(KeyCode.Mouse0);
        }

        if (!CheckIfMouseOverGUI() && validInput && !isPressed) {
            pitchPosition = GameManagerScript.Instance.currentPos;
            
            TimeInitialClick = Time.time;
            isPressed = true;
            var moviment = GameManagerScript.Instance.ScreenCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1));
            initialClickPos = new Vector3(moviment.x, moviment.y, moviment.y);
        }

        if (validInput && isPressed) {
            var moviment = GameManagerScript.Instance.ScreenCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1));
            // With propEixoX 2 and propAlturaAlcance 1.05, dragging 0.4 right and 0.2 up gives
            // (0.2, 0.21, 0.2), stored with power 25 as (5, 5.25, 5).
            var newVelocity = new Vector3(moviment.x / propEixoX, moviment.y * propAlturaAlcance, moviment.y) - new Vector3(initialClickPos.x / propEixoX, initialClickPos.y * propAlturaAlcance, initialClickPos.z);

            // Once a nonzero velocity is stored, StartShooting gets the unscaled newVelocity
            // without waiting for release if the gesture drops or overstays HoldingTime, but only
            // while the position is still the one recorded at the press.
            if (throwingVelocity != Vector3.zero && CheckIllegalGestureOrTakeTooLong(newVelocity * power) && pitchPosition == GameManagerScript.Instance.currentPos) {
                GameManagerScript.Instance.player.StartShooting(newVelocity);
            }
            else {
                throwingVelocity = newVelocity * power;
            }
        } else if (Input.GetMouseButtonUp(0) && isPressed && throwingVelocity != Vector3.zero) {
            // Otherwise release passes the last stored velocity, already scaled by power.
            GameManagerScript.Instance.player.StartShooting(throwingVelocity);
        }

        if (Input.GetMouseButtonUp(0)) {
            isPressed = false;
        }
    }

    private bool CheckIllegalGestureOrTakeTooLong(Vector3 currentPower) {
        // With a stored Y of 5, a current Y of 4.8 passes (5.05) but 4.7 trips the check (4.95).
        return currentPower.y + 0.25f < throwingVelocity.y || TimeInitialClick + GameManagerScript.Instance.HoldingTime < Time.time;
    }

    private bool CheckIfMouseOverGUI() {
        return UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject();
    }

    public Vector3 GetTempPower() {
        return throwingVelocity;
    }

    public void throwBall(BallBehaviour ball) {
        // Cleared before the CanPitch check, so a refused throw still ends the gesture while its
        // velocity stays stored.
        isPressed = false;
        if (!GameManagerScript.Instance.CanPitch()) {
            return;
        }
        if (throwingVelocity.z < 0) {
            throwingVelocity.z = 2;
        }

        ball.transform.SetParent(carBallTransform);
        ball.transform.position = aimTransform.position;
        ball.transform.rotation = transform.rotation;
        ball.pitchInfo.ScoreMultiplier = GameManagerScript.Instance.currentScoreMultiplier;

        var perfectY = new Vector3(0, wind.perfectY);
        // Only the .y of these vectors is compared below; X carries the absolute perfectX.
        perfectY.x = Mathf.Abs(wind.perfectX);

        // With perfect Y 10, perfectDiff 5 and shootDiff 20, the perfect band is 9.5 to 10.5 and
        // the wider band is 8 to 12.
        var maxPerfectY = perfectY * ((pos.perfectDiff / 100) + 1);
        var minPerfectY = perfectY * (1 - (pos.perfectDiff / 100));
        var maxDiffY = perfectY * ((pos.shootDiff / 100) + 1);
        var minDiffY = perfectY * (1 - (pos.shootDiff / 100));

        // Friction 2 halves the gesture before the bands are tested.
        throwingVelocity = throwingVelocity / pos.friction;

        print(throwingVelocity);
        // In the perfect band Y becomes exactly perfect Y; in the wider band only, it becomes
        // perfect Y times yShootDiff; outside both it is kept.
        if (maxPerfectY.y >= throwingVelocity.y && throwingVelocity.y >= minPerfectY.y) {
            print("PERFECT! Y");
            throwingVelocity.y = perfectY.y;
        }
        else if (maxDiffY.y >= throwingVelocity.y && throwingVelocity.y >= minDiffY.y) {
            print("DIFF! Y");
            perfectY.y = perfectY.y * wind.yShootDiff;
            throwingVelocity.y = perfectY.y;
        }

        /// Checa os ranges de "X" para "perfeito" ou "diferencial"
        float vx = Mathf.Abs(throwingVelocity.x);
        // A zero perfectY collapses the bands to zero and skips the X checks; Y is then scaled by
        // yShootDiff unless it is exactly zero.
        if (wind.perfectY != 0)
        {
            // vx passes if, rounded to two or to one decimals, it lies within xRangePerfect plus
            // or minus xPerfectDiff: with 2 and 0.5, vx 2.54 fails at two decimals but rounds to
            // 2.5 at one decimal and passes.
            bool aboveMinPerfectX = System.Math.Round(vx, 2) >= wind.xRangePerfect - pos.wind.xPerfectDiff || System.Math.Round(vx, 1) >= wind.xRangePerfect - pos.wind.xPerfectDiff;
            bool belowMaxPerfectX = System.Math.Round(vx, 2) <= wind.xRangePerfect + pos.wind.xPerfectDiff || System.Math.Round(vx, 1) <= wind.xRangePerfect + pos.wind.xPerfectDiff;
            if (aboveMinPerfectX && belowMaxPerfectX)
            {
                print("PERFECT X!");
                // X takes the wind's signed perfectX, so the throw's own left or right sign is
                // dropped.
                throwingVelocity.x = wind.perfectX;
            }
            else if (vx >= wind.xRangeLeft && vx <= wind.xRangeRight) // Checa se está no range diferente de "perfeito"
            {
                print("DIFF X!");
                throwingVelocity.x = wind.perfectX * wind.xShootDiff;
            }
            else if (vx < wind.perfectX)// Checa se é passado ou menor do que o mínimo exigido
            {
                // X below the signed perfectX is kept as thrown; any other miss is halved.
                print("greater!");
            }
            else // Errado
            {
                throwingVelocity.x = throwingVelocity.x / 2;
            }
        }
        else if (!(maxPerfectY.y >= throwingVelocity.y && throwingVelocity.y >= minPerfectY.y)) // Checa se não está perfeito Y
            throwingVelocity.y = throwingVelocity.y * wind.yShootDiff;

        /// Ajusta as forças máximas
        throwingVelocity.z = wind.zValue;

        // Z was just replaced by wind.zValue, so the gesture never sets depth.
        if (throwingVelocity.y > maxY)
            throwingVelocity.y = maxY;
        if (throwingVelocity.z > maxZ)
            throwingVelocity.z = maxZ;

        ball.currentWind = wind;

        /// Checa se tem X travado
        if (pos.blockX)
            throwingVelocity.x = wind.perfectX;

        /// Lança a bola para acertar a cesta
        PlayerThrowBall(ball);
    }

    public void LoadWind() {
        // shootPositions must have an entry at GameManagerScript's currentPos.
        pos = shootPositions[GameManagerScript.Instance.currentPos];

        /// Descobre qual procentagem de chance de sortear o vento
        int sel = Random.Range(0, 101);
        // sel runs from 0 to 100, and the first WindChance whose range covers it gives the index.
        // For example, ranges 0-20, 21-60 and 61-100 turn 45 into 1 (medium). With no match the
        // index stays 0, and an index above 2 keeps the previous wind.
        int selected = 0;
        var counter = 0;

        foreach (var chance in pos.wind.windChances) {
            if (chance.minValue <= sel && chance.maxValue >= sel) {
                selected = counter;
                break;
            }
            counter++;
        }
        /// Sorteia como será o vento
        switch (selected) {
            // Forte
            case 0:
                // Strong picks winds[0] or winds[4] and medium picks winds[1] or winds[3] with
                // equal odds, so winds needs at least five entries.
                wind = Random.Range(0, 2) == 1 ? pos.wind.winds[0] : pos.wind.winds[4];
                break;
            // Médio
            case 1:
                wind = Random.Range(0, 2) == 1 ? pos.wind.winds[1] : pos.wind.winds[3];
                break;
            // Sem vento
            case 2:
                wind = pos.wind.winds[2];
                break;
        }
        if (pos.wind.test) {
            wind = pos.wind.winds[pos.wind.windToTestPosition];
        }

        // Guarda qual vento foi sorteado
        pos.currentWind = wind;

        // Ativa o vento no HUD
        UIManager.Instance.ActivateWinds(wind.position, wind.strong);

        // The wind tutorial appears once, on the first wind flagged left or right; a calm draw
        // sets nothing, so the tutorial waits for a side wind.
        if (!PlayerPrefs.HasKey("tutorialWind")) {
            GameManagerScript.Instance.hudObj.GetComponent<Animator>().ResetTrigger("ventoNormal");
            if (wind.left) {
                GameManagerScript.Instance.hudObj.GetComponent<Animator>().SetTrigger("ventoShow");
                PlayerPrefs.SetInt("tutorialWind", 1);
                GameManagerScript.Instance.tutorialLeft.SetActive(true);
            } else if (wind.right) {
                GameManagerScript.Instance.hudObj.GetComponent<Animator>().SetTrigger("ventoShow");
                PlayerPrefs.SetInt("tutorialWind", 1);
                GameManagerScript.Instance.tutorialRight.SetActive(true);
            }
        }
    }

    private void PlayerThrowBall(BallBehaviour ball) {
        ball.pitchInfo.Power = throwingVelocity;
        ball.pitchInfo.PitchNumber = GameManagerScript.Instance.ballsThrown;
        ball.AroTargetHeight = player.targetTransform.position.y;

        GameManagerScript.Instance.AddPowerUpsOnPitch(ball);

        // Gravity and collision switch on only at launch. Torque is the negated power, and both
        // impulses use the ball's local axes, which throwBall set to this thrower's rotation.
        ball.rigidbody.useGravity = true;
        ball.sphereCollider.enabled = true;
        ball.rigidbody.AddRelativeTorque(-ball.pitchInfo.Power, ForceMode.Impulse);
        ball.rigidbody.AddRelativeForce(ball.pitchInfo.Power, ForceMode.Impulse);

        // Cleared so GetTempPower reads zero and a later release cannot resend this velocity.
        throwingVelocity = Vector3.zero;
        initialClickPos = Vector3.zero;

        GameManagerScript.Instance.PlayerThrowBall(ball);

        /// não dá mais a bola se for arremesso 6+
        if (ball.pitchInfo.PitchNumber < 6 && ball.pitchInfo.powerUpType_FirstSlot != PowerUp.PowerUpType.SECOND_CHANCE) {
            // A second-chance power-up in the first slot also withholds the next ball.
            GameManagerScript.Instance.player.TakeBall();
        }
    }

    public void RemovePower() {
        // Aborts the gesture without throwing.
        throwingVelocity = Vector3.zero;
        initialClickPos = Vector3.zero;
        isPressed = false;
    }
}
