/*
 * Drives one pooled ball. After it is thrown, the ball is pushed by wind, plays sounds and
 * particles on contact, and tells the game once when it has fallen below the ring height without
 * scoring. BallPolling supplies the miss and recycle callbacks through SetDelegates, which must
 * run before Update or Recycle calls them. Recycle clears the per-throw state and hands the ball
 * back to the pool.
 */
using UnityEngine;
using Assets.Code.Script.Bean;

public class BallBehaviour : MonoBehaviour
{
    /// <summary>
    /// Hides the inherited shortcuts with components cached in Awake.
    /// </summary>
    [HideInInspector]
    [System.NonSerialized]
    public new Transform transform;
    [HideInInspector]
    [System.NonSerialized]
    public new Rigidbody rigidbody;
    public SphereCollider sphereCollider;
    public AudioSource kickarsom;
    [HideInInspector]
    public int indexOnActiveList;
    [HideInInspector]
    public float AroTargetHeight;
    private BallPolling.RecycleBallDelegate recycleDelegate;
    private GameManagerScript.MissScoreDelegate missScoreDelegate;
    public bool special = false;
    [HideInInspector]
    public bool alreadyScored = false;
    private float lastYPos;

    [HideInInspector]
    public Wind currentWind;

    public Pitch pitchInfo = new Pitch();

    bool shouldIgnore = false;
    public bool thrown = false;
    /// <summary>
    /// Stays true until the ball touches the ring before scoring or hits the board; OnTriggerEnter
    /// then picks "HitRede" over "HitChua" for the net sound.
    /// </summary>
    public bool isChua = true;
    void Awake()
    {
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody>();
        sphereCollider = GetComponent<SphereCollider>();
        kickarsom = GetComponent<AudioSource>();

    }

    public void SetDelegates(GameManagerScript.MissScoreDelegate p_MissScoreDelegate,
        BallPolling.RecycleBallDelegate otherDelegate, int recycleTime)
    {
        missScoreDelegate = p_MissScoreDelegate;
        recycleDelegate = otherDelegate;
    }
    public void Recycle()
    {
        thrown = false;
        alreadyScored = false;
        lastYPos = 0;
        isChua = true;
        shouldIgnore = false;
        this.pitchInfo.Scored = false;
        recycleDelegate(this);
    }

    void OnEnable()
    {
        lastYPos = 0;
        isChua = true;
        this.pitchInfo.Scored = false;
        shouldIgnore = false;
    }

    void Update()

    {


        if (!thrown) // Not thrown than doenst matter
        {
            lastYPos = 0;
            return;
        }

        // The miss check is latched by shouldIgnore, so the delegate fires at most once per throw.
        // Example: last y 2.1, now 2.0, AroTargetHeight 3, not scored: the ball is falling and
        // below the ring, so the miss delegate runs.
        if (!shouldIgnore && CantScoreAnymore() && thrown)
        {
            shouldIgnore = true;
            missScoreDelegate(this);
        }

        // Saved after the check so the next frame compares against this frame's height. While the
        // ball is not thrown the value is kept at 0, so the first thrown frame counts as falling
        // only below y 0.
        lastYPos = transform.position.y;
      
    }

    void FixedUpdate()
    {

        if (!thrown) // Not thrown than doenst matter
        {
            return;
        }

        // Pushes from the ball's position offset by currentWind.explosionPosition, with radius 2
        // and no upward modifier; currentWind must be assigned before a throw.
        if (currentWind.strong > 0f)
        {
            rigidbody.AddExplosionForce(currentWind.strong, transform.position + currentWind.explosionPosition, 2f, 0f);
        }

    }

    private bool CantScoreAnymore()
    {
        return isFalling() && transform.position.y < AroTargetHeight && !this.pitchInfo.Scored; // abaixo do aro
    }

    private bool isFalling()
    {
        return lastYPos > transform.position.y;
    }

    /// <summary>
    /// A collider has one tag, so at most one branch below runs per contact.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        if (other.collider.CompareTag("Aro") && pitchInfo.Scored == false)
        {
            kickarsom.Play();
            isChua = false;


        }
        if (other.collider.CompareTag("Piso"))
        {
            // Volume comes from the stored integer setting, so a stored 0 silences this and later
            // sounds from this source.
            kickarsom.volume = PlayerPrefs.GetInt("fxSound");
            kickarsom.Play();
            SFXManager.Instance.ShowParticleAtPosition(0, other.contacts[0].point + new Vector3(0, 0.01f, 0));
        }
        if (other.collider.CompareTag("Prisma"))
        {
            kickarsom.Play();
            SFXManager.Instance.ShowParticleAtPosition(1, other.contacts[0].point);
        }
        if (other.collider.CompareTag("Mureta"))
        {
            kickarsom.Play();
            SFXManager.Instance.ShowParticleAtPosition(1, other.contacts[0].point);
        }
        if (other.collider.CompareTag("Mastro"))
        {
            kickarsom.Play();
            SFXManager.Instance.ShowParticleAtPosition(1, other.contacts[0].point);
        }
        if (other.collider.CompareTag("Tabela"))
        {
            SFXManager.Instance.ShowParticleAtPosition(1, other.contacts[0].point);
            SoundManager.Instance.PlaySoundFromSourceByName("HitTabela", SoundType.EFFECTS, false);
            isChua = false;
        }
        if (other.collider.CompareTag("Grade"))
        {
            SoundManager.Instance.PlaySoundFromSourceByName("HitGrade", SoundType.EFFECTS, false);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Rede") && isChua == false)
        {
            SoundManager.Instance.PlaySoundFromSourceByName("HitRede", SoundType.EFFECTS, false);
        }
        if (collider.CompareTag("Rede") && isChua == true)
        {
            SoundManager.Instance.PlaySoundFromSourceByName("HitChua", SoundType.EFFECTS, false);
        }
    }

    public void Hide()
    {
        // Deactivates the ball 4 seconds later unless ShowBall cancels it first.
        Invoke("HideBall", 4);
    }

    void HideBall()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowBall()
    {
        this.gameObject.SetActive(true);
        CancelInvoke("HideBall");
    }
}
