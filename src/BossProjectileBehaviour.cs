/*
 * Drives a pooled boss projectile: Reset arms it with a boss and a speed, it rides at a fixed z
 * offset from the boss for runDelay gameplay seconds, then travels along its negative local z
 * until a contact, 150 units from the boss, or the end of the level. Contacts usually destroy it
 * with a particle burst; KickBack flies it onto the boss, where HitBoss deals damage only inside
 * the click window opened in OnEnable. Level completion or the boss's finished fly-up shrinks and
 * pops it.
 */
using System.Collections;
using UnityEngine;

public class BossProjectileBehaviour : MonoBehaviour
{
    public float scaleDownOnEndDuration = 0.5f;
    public Transform projectileMesh;
    public BossProjectileAnimation projAnim;
    [Header("Sounds")]
    public SoundReference[] ProjectileSounds;

    public OscilateY oscilate;
    public Transform shadowMesh;
    public bool isLowSpeed;
    public float lowSpeedMultiplier;
    public float moveUpAfterDeathSpeed;
    public float runDelay;
    public LeanTweenType scaleDownEase;
    public Collider projectileCollider;
    public GameObject burstParticles;
    public Vector3 burstParticlesOffset;
    public ColliderTrigger colliderTrigger;
    public LeanTweenType kickbackEase;

    private Transform tr;
    private bool canMove = false;
    private bool endDone = false;
    private BossBehaviour boss;
    private Coroutine delayCoroutine;
    private float shadowSize = 1;
    private float moveSpeed;
    private bool wasKicked;
    public float kickbackDuration = 0.7f;
    private float kickbackDelayForCompanion = 0.2f;
    public bool isKickable;
    public bool canHurtBoss;
    public RotateAroundLocalQuaterion rotatorScript;
    public float speedMultiplierForRotator = 1.7f;
    private Vector3 initialRotatorSpeed;
    public GameObject clickableCollider;
    public float clickableDuration = 2;
    private bool isClickable;

    /// <summary>
    /// Flipped to -5 in Awake on reverse-camera levels, putting the waiting projectile on the other
    /// side of the boss.
    /// </summary>
    private float projectileToBossOffset = 5;

    // Sound
    public void ProjectileSound()
    {
        // With no sounds assigned nothing plays; otherwise a random entry plays at the
        // projectile's position with a random factor between 0.5 and 1.
        if (ProjectileSounds.Length <= 0) { return; }
        SingletonMonoPrefab<AudioManager>.Instance.PlaySound3D(ProjectileSounds[UnityEngine.Random.Range(0, ProjectileSounds.Length)], tr.position, UnityEngine.Random.Range(0.5f, 1f));
    }
    void Awake()
    {
        tr = transform;
        colliderTrigger.onEnter = CollideWithObstacles;
        if (rotatorScript != null)
        {
            // Kept once so that Reset scales from the base value instead of compounding across
            // reuses.
            initialRotatorSpeed = rotatorScript.axis;
        }
        if(PersistentData.CurrentLevel.reverseCamera)
        {
            projectileToBossOffset = -5;
        }
    }

    void OnEnable()
    {
        if(isKickable)
        {
            isClickable = true;
            clickableCollider.SetActive(true);
            StartCoroutine(DisableClickable());
        }
    }

    IEnumerator DisableClickable()
    {
        yield return new WaitForGameplaySeconds(clickableDuration);
        isClickable = false;
    }

    IEnumerator WaitForDelay()
    {
        SingletonMono<GameController>.Instance.OnSpawnedBubble(this.gameObject);
        yield return new WaitForGameplaySeconds(runDelay);

        canMove = true;
        if (projAnim != null)
        {
            projAnim.DropOnGround();

        }
        if(isKickable)
        {
            clickableCollider.SetActive(false);
        }
    }

    void Update()
    {
        if (!PersistentData.CurrentLevel.isComplete)
        {
            if (canMove)
            {
                if (!isLowSpeed)
                {
                    // Scaled by the compound time scale, so a stopped game freezes it; for
                    // example, speed 60 at scale 1 moves 1 unit in a 1/60 s frame.
                    tr.Translate(0, 0, -1 * moveSpeed * Time.deltaTime * TimeManager.CompoundTimeScale());

                }
                else
                {
                    tr.Translate(0, 0, -1 * moveSpeed * lowSpeedMultiplier * Time.deltaTime * TimeManager.CompoundTimeScale());

                }

                float sqrDist = (boss.transform.position - tr.position).sqrMagnitude;

                if (sqrDist > 22500)
                {
                    MainObjRecycler.DestroyObj(gameObject);
                    // 150 * 150
                }
            }
            // Stick with boss
            else
            {
                // Until movement is released, only z follows the boss; x and y keep their spawn
                // values.
                Vector3 pos = tr.position;
                pos.z = boss.transform.position.z - projectileToBossOffset;
                tr.position = pos;
            }
        }
        // When the level is done, end animation
        else if(!endDone)
        {
            DoEnd();
        }
        
        if(boss.FlyUpDone)
        {
            if(!endDone)
            {
                DoEnd();
            }

            if (shadowSize > 0 && shadowMesh != null)
            {

                // Both the value and the shadow's scale shrink each frame, so the shrink
                // compounds: one 1/60 s frame at scale 1 leaves shadowSize at about 0.998.
                shadowSize -= Time.deltaTime * 0.1f * TimeManager.CompoundTimeScale();
                shadowMesh.localScale *= shadowSize;
            }
        }
    }

    void DoEnd()
    {
        // endDone keeps Update from ending the projectile twice; the collider is turned off so the
        // shrinking projectile hits nothing.
        endDone = true;
        projectileCollider.enabled = false;

        LeanTween.scale(gameObject, Vector3.zero, scaleDownOnEndDuration).setEase(scaleDownEase);
        if (oscilate != null)
        {
            oscilate.canOscilate = false;
        }
        StartCoroutine(Pop());
    }


    /// <summary>
    /// Must run before Update, which reads boss. It clears the kick and end flags and restarts the
    /// delay timer, stopping any earlier timer so a reused projectile runs only one.
    /// </summary>
    public void Reset(BossBehaviour aBoss, float speed )
    {
        if(projAnim != null)
        {
            projAnim.Reset();  
        }
        
        moveSpeed = speed;
        canHurtBoss = false;
        boss = aBoss;
        if (delayCoroutine != null)
        {
            StopCoroutine(delayCoroutine);
        }
        projectileCollider.enabled = true;
        canMove = false;
        endDone = false;
        wasKicked = false;

        delayCoroutine = StartCoroutine(WaitForDelay());

        // Above speed 80 the spin rises; for example, a base axis of (0, 100, 0) times 1.7 gives
        // (0, 170, 0).
        if (rotatorScript != null && speed > 80)
        {
            rotatorScript.axis = initialRotatorSpeed * speedMultiplierForRotator; 
        }
        else if (rotatorScript != null)
        {
            rotatorScript.axis = initialRotatorSpeed;
        }
    }

    IEnumerator Pop()
    {
        yield return new WaitForGameplaySeconds(1);
        DestroyProjectile();
        
    }

    void CollideWithObstacles(Collider collider, ColliderTrigger ct)
    {
        if(wasKicked)
        {
            return;
        }
        // Every contact halts the projectile; it is then destroyed unless the player touches a
        // kickable projectile while the boss controller reports isKicking.
        moveSpeed = 0;
        if (collider.tag.Equals("PlayerController") && boss.controller.isKicking && isKickable)
        {
        }
        else if(collider.tag.Equals("SidekickDetector") && isKickable)
        {
            // Sidekick kick boss
            DestroyProjectile();
        }
        else
        {
            DestroyProjectile();
        }
    }

    void KickBack(float delay)
    {
        if(wasKicked)
        {
            return;
        }
        wasKicked = true;

        // Boss-local spline points make the flight follow the boss even while it moves.
        transform.parent = boss.transform;
        if(shadowMesh != null)
        {
            shadowMesh.gameObject.SetActive(false);
        }

        // Kickback, damage boss.
        Vector3[] positions = new Vector3[5];
        // Repeating the first and last points makes the spline start here and end at the target,
        // arcing up to height 20 midway in x and z; the target lies within 3 units sideways and 2
        // to 15 units up.
        positions[0] = transform.localPosition;
        positions[1] = transform.localPosition;
        positions[2] = new Vector3(transform.localPosition.x/2, 20, transform.localPosition.z / 2);
        Vector3 endPos = new Vector3(UnityEngine.Random.Range(-3f, 3f), UnityEngine.Random.Range(2f, 15f), 0);
        positions[3] = endPos;
        positions[4] = endPos;
         
        LeanTween.moveSplineLocal(gameObject, positions, kickbackDuration).setOnComplete(HitBoss).setDelay(delay).setEase(kickbackEase);
    }


    public void HitBoss()
    {
        // No damage is dealt outside the click window or while game time is stopped; in that case
        // the projectile stays where it is.
        if(isKickable && isClickable && TimeManager.CompoundTimeScale() != 0)
        {
            boss.TakeDamage();
            DestroyProjectile();
            SingletonMono<GameController>.Instance.BossObstacleTapped();
        }
    
    }

    private void DestroyProjectile()
    {
        if (burstParticles != null)
        {
            Instantiate(burstParticles, transform.position + burstParticlesOffset, Quaternion.identity);
        }
        // Coroutines are stopped first so a pending Pop or delay cannot act on the object once it
        // is reused.
        StopAllCoroutines();
        MainObjRecycler.DestroyObj(gameObject);
    }
}
