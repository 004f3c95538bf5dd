/*
 * Runs a boss zombie on a NavMeshAgent. It walks toward the player, and once a delayed
 * ApproachPlayer call sets approaching, Update polls the remaining path distance each frame. On
 * first entering attack range it stops and starts StartTheAttack, whose behaviour depends on isDog
 * and isSpiter; the dog and spitter variants reschedule themselves while the boss is alive.
 * TargetScript calls BossHit on each damaging shot, which stalls the agent through the AfterHit
 * coroutine. ZombieDead or ExplodeBoss ends the boss and deactivates it two seconds later, and
 * OnEnable and OnDisable reset the state so a deactivated boss can be enabled again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class BossController : MonoBehaviour
{
    /// <summary>
    /// Hashed once per class so Animator calls pass integer ids instead of hashing the parameter
    /// name on every call.
    /// </summary>
    private static readonly int anim_attack = Animator.StringToHash("attack");
    private static readonly int anim_attack_1 = Animator.StringToHash("attack_1");
    private static readonly int anim_attack_2 = Animator.StringToHash("attack_2");
    private static readonly int anim_idle = Animator.StringToHash("idle");
    private static readonly int anim_hit = Animator.StringToHash("hit");
    private static readonly int anim_walk = Animator.StringToHash("walking");

    /// <summary>
    /// With both isDog and isSpiter false, StartTheAttack uses the explode trigger instead of a
    /// spit or bite attack.
    /// </summary>
    public bool isDog;
    public bool isSpiter;
    public ParticleSystem bloodSpray;
    public GameObject zombieInParts;
    public GameObject zombieMesh;

    public EnemyScriptableObject enemyObj;

    Transform[] waypoints;
    GameManager gameManager;
    GameUIManager gameUIManager;
    LevelManager levelManager;
    NavMeshAgent navAgent;
    SphereCollider col;
    Animator anim;
    AudioSource audioSrc;
    DestinationController destinationController;
    PlayerHealth playerHealth;
    CivilianHealth civilianHealth;
    GameObject player;
    Animator playerAnim;
    TargetScript targetScript;
    Transform lookAtTarget;

    System.Random rnd = new System.Random();

    int currentDestination;

    public float sinkSpeed = 1.5f;

    float delayInAttack;
    float delayInMovement;

    bool playerApproached = false;
    bool approaching = false;
    bool canAttack = false;
    bool isRunning = false;
    bool isReached = false;
    bool isDead = false;
    bool isHit = false;

    EnemyBone[] joints;

    int random = 0;
    int runningState = 0;

    Coroutine hitRoutine = null;

    /// <summary>
    /// On the first enable Start has not run yet, so navAgent is null and the chase block is
    /// skipped. On later enables of a reused boss, this block restarts the chase the way Start
    /// does.
    /// </summary>
    private void OnEnable()
    {
        if (zombieMesh != null && !zombieMesh.activeSelf)
            zombieMesh.SetActive(true);
        
        if(navAgent!=null)
        {
            navAgent.enabled = true;

            navAgent.speed = enemyObj.approachSpeed;

            navAgent.SetDestination(player.transform.position);

            anim.SetBool(anim_walk, true);

            Invoke("ApproachPlayer", 1f);
        }
        
        if (audioSrc != null)
            audioSrc.clip = enemyObj.idleGroan;

        if (zombieMesh != null)
            zombieMesh.SetActive(true);

        if (anim!=null)
        {
            anim.enabled = true;

            // Next(1, 3) excludes its upper bound, so the idle variant is 1 or 2.
            random = rnd.Next(1, 3);
            anim.SetInteger(anim_idle, random);
        }
        else
            anim = GetComponent<Animator>();

        delayInAttack = 0f;
        isDead = false;

    }
    private void Start()
    {
        gameManager = GameManager.instance;
        levelManager = LevelManager.instance;
        gameUIManager = GameUIManager.instance;

        navAgent = GetComponent<NavMeshAgent>();
        audioSrc = GetComponent<AudioSource>();
        targetScript = GetComponent<TargetScript>();


        destinationController = gameManager.playerDestinationController;

        lookAtTarget = Camera.main.transform;

        navAgent.speed = enemyObj.approachSpeed;

        // joints is kept between enables, so bones are parented to this TargetScript only on the
        // first Start.
        if (joints == null)
        {
            joints = GetComponentsInChildren<EnemyBone>();
            SetJointParent();
        }

        player = gameManager.Player;

        playerHealth = player.GetComponent<PlayerHealth>();

        audioSrc.clip = enemyObj.idleGroan;

        navAgent.SetDestination(player.transform.position);

        anim.SetBool(anim_walk, true);

        Invoke("ApproachPlayer", 1f);

    }
    private void Update()
    {
        if (isDead)
            return;

        if (playerHealth!=null)
        {
            if (playerHealth.IsDead && isRunning)
            {
                isRunning = false;
                return;
            }

        }

        if (approaching)
        {
            DestinationCheck();
        }
    }

    public void PlayerHurtSound()
    {
        if (!audioSrc.isPlaying)
            audioSrc.PlayOneShot(enemyObj.zombieHurt);
    }

    /// <summary>
    /// Ignored once dead or already in attack range. Any running AfterHit is stopped and replaced,
    /// so rapid hits extend the stagger from the latest hit instead of stacking recoveries.
    /// </summary>
    public void BossHit()
    {
        if (isDead || isReached)
            return;

        // While isHit is set, DestinationCheck returns at once, so arrival cannot be detected
        // during the stagger.
        isHit = true;

        anim.SetBool(anim_walk, false);

        anim.SetTrigger(anim_hit);

        if (hitRoutine!=null)
        {
            StopCoroutine(hitRoutine);
        }

        hitRoutine = StartCoroutine(AfterHit());
    }
    /// <summary>
    /// Called from TargetScript.Die. Stopping AfterHit keeps it from setting a new destination
    /// after death. Disabling the agent and Animator leaves the rigidbodies, which TargetScript
    /// makes non-kinematic, free to fall as a ragdoll.
    /// </summary>
    public void ZombieDead()
    {
        audioSrc.PlayOneShot(enemyObj.deathSound);

        if (hitRoutine != null)
            StopCoroutine(hitRoutine);

        isRunning = false;

        navAgent.enabled = false;
        isDead = true;

        anim.enabled = false;

        StartCoroutine(StartSinking());
    }

    /// <summary>
    /// Gives each EnemyBone in the hierarchy this object's TargetScript, which the bone then
    /// returns from Parent.
    /// </summary>
    void SetJointParent()
    {
        foreach (var joint in joints)
        {
            joint.SetParent(targetScript);
        }
    }


    void AttackThePlayer()
    {
        StartCoroutine("StartTheAttack");
    }
    void DestinationCheck()
    {
        if (isHit)
            return;

        print("remaining distance = " + navAgent.remainingDistance);

        // The isReached guard makes arrival fire once. Speed 0 plus isStopped halts the agent,
        // clearing approaching stops Update from calling this method, and a single StartTheAttack
        // begins.
        if (navAgent.remainingDistance <= enemyObj.range)
        {

            if (!isReached)
            {
                print("reached "+gameObject);

                navAgent.speed = 0;
                navAgent.isStopped = true;
                isReached = true;
                isRunning = false;
                approaching = false;

                playerApproached = true;
                canAttack = true;

                AttackThePlayer();

                // lookAtTarget is the main camera, so unlike FaceTarget this turn can also pitch
                // the boss.
                transform.LookAt(lookAtTarget);
            }
        }
        else
        {
            if (approaching)
            {
                FaceTarget();

                canAttack = false;
            }
        }
    }

    /// <summary>
    /// Zeroing y keeps the turn to yaw only. Slerp by deltaTime × 3 covers that fraction of the
    /// remaining angle each frame (for example 0.05 at 60 fps), giving an eased turn.
    /// </summary>
    void FaceTarget()
    {
        Vector3 direction = player.transform.position - transform.position;
        direction.y = 0;

        Quaternion lookRotation = Quaternion.LookRotation(direction);

        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 3f);
    }

    private void FacePlayer()
    {
        var lookRotation = player.transform.position;
        lookRotation.y = (transform.position.y);

        transform.LookAt(lookRotation);
    }

    IEnumerator AfterHit()
    {
        // Setting the destination to the boss's own position holds it in place for the stagger:
        // 0.5 s for a dog, 1.5 s otherwise.
        navAgent.SetDestination(transform.position);

        if (isDog)
        {
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(1.5f);
        }

        if (!isReached || !isDead)
        {
            print("again follow player");
            navAgent.SetDestination(player.transform.position);

            anim.SetBool(anim_walk, true);
        }
        else if (isReached && !isDead)
        {
            print("attack player");
            AttackThePlayer();
        }

        // isHit is cleared 0.1 s after the chase resumes, so DestinationCheck restarts just after
        // the new destination is set.
        yield return new WaitForSeconds(0.1f);

        isHit = false;
    }

    /// <summary>
    /// Waits two seconds and deactivates the object, which runs OnDisable and resets the flags.
    /// </summary>
    IEnumerator StartSinking()
    {
        yield return new WaitForSeconds(2f);
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// A plain boss only fires the explode trigger here, and ExplodeBoss deals its damage later. A
    /// spitter stops walking and spits. A dog picks attack_1 or attack_2 and deals 5 damage at
    /// once.
    /// </summary>
    IEnumerator StartTheAttack()
    {
        if(!isSpiter && !isDog)
            anim.SetTrigger("explode");
        else if (isSpiter)
        {
            anim.SetBool(anim_walk, false);

            anim.SetTrigger("spit");
        }
        else if (isDog)
        {
            random = rnd.Next(0, 2);

            if (random == 0)
                anim.SetTrigger(anim_attack_1);
            else
                anim.SetTrigger(anim_attack_2);

            playerHealth.TakeDamage(5);

            // random is 0 or 1, so the panel direction is 1 or 2, matching attack_1 or attack_2.
            gameUIManager.OnPlayerDamage(random + 1);
        }

        if (isDog || isSpiter)
            audioSrc.PlayOneShot(enemyObj.attackSound);
       
        

        // After the 1 s wait, a spitter repeats every 4 s and a dog every 3 s, each time in a new
        // coroutine. ZombieDead does not stop these, so the isDead checks are what end the cycle.
        yield return new WaitForSeconds(1f);

        if (isSpiter && !isDead)
        {
            yield return new WaitForSeconds(3f);
            StartCoroutine(StartTheAttack());
        }
        else if (isDog && !isDead)
        {
            yield return new WaitForSeconds(2f);
            StartCoroutine(StartTheAttack());
        }
    }

    /// <summary>
    /// 0 starts the blood particles; any other value stops them.
    /// </summary>
    public void SprayBlood(int i)
    {
        if (i == 0)
            bloodSpray.Play();
        else
            bloodSpray.Stop();
    }
    public void DamagePlayer()
    {
        if(!isDead)
        {
            playerHealth.TakeDamage(15);

            // The hurt panel takes a direction of 1 or 2.
            gameUIManager.OnPlayerDamage(rnd.Next(1, 3));
        }
    }

    /// <summary>
    /// Swaps the intact mesh for zombieInParts, whose ExplodeZombie scatters the pieces on enable.
    /// Damage is dealt only if the boss is not already dead, and setting isDead then halts Update
    /// and attack rescheduling. This ending skips TargetScript.Die, so DeactivateBoss reports the
    /// kill to LevelManager itself.
    /// </summary>
    public void ExplodeBoss()
    {
        audioSrc.PlayOneShot(enemyObj.attackSound);

        zombieInParts.SetActive(true);
        zombieMesh.SetActive(false);

        if (!isDead)
        {
            playerHealth.TakeDamage(15);

            gameUIManager.OnPlayerDamage(rnd.Next(1, 3));
        }

        isDead = true;

        Invoke("DeactivateBoss", 2f);
    }
    void ApproachPlayer()
    {
        anim.SetBool("walk", true);
        approaching = true;
    }

    void DeactivateBoss()
    {
        levelManager.TargetDown();

        zombieInParts.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets state for pooled reuse, isHit too, since a boss disabled during AfterHit never
    /// reaches the end of that recovery.
    /// </summary>
    private void OnDisable()
    {
        // Deactivation stops this object's coroutines, so the stored handle no longer refers to a
        // running one.
        hitRoutine = null;
        isHit = false;

        playerApproached = false;
        approaching = false;
        canAttack = false;
        isRunning = false;
        isReached = false;

        isDead = false;

    }
}
