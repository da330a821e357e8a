/*
 * Keeps a pool of balls. Idle ones wait in a FIFO queue, summoned ones are tracked in
 * activeBallsList, and thrown ones come back through the recycle delegate each ball receives. A
 * ball that carried the SECOND_CHANCE power-up is held aside and handed out by the next SummonBall
 * before the queue is used. ResetCarrinho puts every ball back at the local position captured in
 * Start, matched by array index.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Code.Script.Bean;

public class BallPolling : MonoBehaviour
{
    private static BallPolling instance = null;
    public static BallPolling Instance { get { return instance; } }

    public BallBehaviour[] ballsArray;
    public BallBehaviour SecondChanceBall;
    public Cloth CestaCloth;

    [HideInInspector]
    public List<BallBehaviour> activeBallsList;
    public List<Vector3> BallInitialPos;

    public delegate void RecycleBallDelegate(BallBehaviour ballObj);
    private RecycleBallDelegate recycleDelegate;
    private GameManagerScript.MissScoreDelegate missScoreDelegate;

    /// <summary>
    /// A FIFO queue, so the ball returned longest ago is used first.
    /// </summary>
    private Queue<BallBehaviour> m_InactiveBallsQueue = new Queue<BallBehaviour>();

    public int BallLayerNumber = 8;
    public int CarrinhoLayerNumber = 10;

    public int timeToRecycle = 5;

    void Awake()
    {
        // The static Instance is whichever BallPolling ran Awake last.
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        BallInitialPos = new List<Vector3>();
        recycleDelegate = RecycleBall;
        // Queue order and BallInitialPos order both follow ballsArray, which ResetCarrinho relies
        // on.
        for (int i = 0; i < ballsArray.Length; ++i)
        {
            m_InactiveBallsQueue.Enqueue(ballsArray[i]);
            BallInitialPos.Add(ballsArray[i].transform.localPosition);

        }
    }

    /// <summary>
    /// Returns null only when no second-chance ball is held and the queue is empty. The
    /// second-chance ball is not taken from the queue and keeps its layer.
    /// </summary>
    public BallBehaviour SummonBall(Vector3 position, Quaternion rotation)
    {
        BallBehaviour ballObj = null;
        if (SecondChanceBall != null)
        {
            ballObj = SecondChanceBall;
            ballObj.rigidbody.velocity = Vector3.zero;
            ballObj.rigidbody.angularVelocity = Vector3.zero;
            ballObj.transform.position = position;
            ballObj.transform.rotation = rotation;
            SecondChanceBall = null;
        }
        else
        {
            if (m_InactiveBallsQueue.Count == 0)
            {
                return null;
            }
            ballObj = m_InactiveBallsQueue.Dequeue();
            ballObj.rigidbody.velocity = Vector3.zero;
            ballObj.rigidbody.angularVelocity = Vector3.zero;
            ballObj.gameObject.layer = BallLayerNumber;
            ballObj.transform.position = position;
            ballObj.transform.rotation = rotation;
        }

        ballObj.SetDelegates(missScoreDelegate, recycleDelegate,
            timeToRecycle);
        // The index equals the ball's slot in activeBallsList at the time it is added.
        ballObj.indexOnActiveList = activeBallsList.Count;
        activeBallsList.Add(ballObj);
        return ballObj;
    }

    public void SetMissScoreDelegate(GameManagerScript.MissScoreDelegate p_MissScoreDelegate)
    {
        missScoreDelegate = p_MissScoreDelegate;
        // Balls already summoned are re-pointed so they report misses to the new handler; later
        // ones get it in SummonBall.
        for (int i = 0; i < activeBallsList.Count; i++)
        {
            activeBallsList[i].SetDelegates(missScoreDelegate, recycleDelegate,
            timeToRecycle);
        }
    }

    public void CleanLastPositionPitches()
    {
        foreach (var ball in activeBallsList)
        {
            ball.ShowBall();
        }
        // Showing first cancels any pending HideBall on each active ball before the list is
        // emptied.
        activeBallsList.RemoveRange(0, activeBallsList.Count);
    }

    /// <summary>
    /// Looks only at the queue, so a held second-chance ball on its own gives false.
    /// </summary>
    public bool CanThrow()
    {
        return m_InactiveBallsQueue.Count > 0;
    }

    public void RecycleBall(BallBehaviour ballObj)
    {
        if (!ballObj.pitchInfo.HasPowerUp(PowerUp.PowerUpType.SECOND_CHANCE))
        {
            m_InactiveBallsQueue.Enqueue(ballObj);
        }
        else
        {
            SecondChanceBall = ballObj;

        }
        // Clearing the slot means the same ball goes to the queue on its next recycle unless the
        // power-up is set again.
        ballObj.pitchInfo.InsertUsedPowerUps(PowerUp.PowerUpType.NONE);
    }

    public void AddBall(BallBehaviour ballObj)
    {
        m_InactiveBallsQueue.Enqueue(ballObj);
    }

    public void ResetCarrinho()
    {
        // Without recorded positions there is nothing to restore by index.
        if (this.BallInitialPos.Count == 0)
            return;
        for (int i = 0; i < ballsArray.Length; ++i)
        {
            BallBehaviour ballObj = ballsArray[i];
            ballObj.gameObject.layer = CarrinhoLayerNumber;
            ballObj.transform.localPosition = BallInitialPos[i];
            ballObj.rigidbody.velocity = Vector3.zero;
            ballObj.rigidbody.angularVelocity = Vector3.zero;
            ballObj.gameObject.SetActive(true);
            if (ballObj.special)
            {
                SFXManager.Instance.PlayParticle(0);
            }
            // Only thrown balls go through Recycle, which returns them to the queue or the
            // second-chance slot.
            if (ballObj.thrown)
            {
                ballObj.Recycle();
            }

        }
    }
}
