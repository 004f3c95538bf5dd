/*
 * Runs a regular zombie that stands idle until the player's DestinationController reports arrival.
 * ApproachPlayer then picks a walk or run animation and speed and sends the NavMeshAgent to the
 * player's position. While isRunning is set, Update polls the remaining distance. On entering
 * range the zombie stops and sets canAttack and isReached, and from then Update calls
 * AttackThePlayer every frame, which limits attacks to attackRate per second. Static counters
 * shared by every instance make successive approaches cycle through the walk variants with a run
 * mixed in every few calls, and OnDisable clears the animator parameters and flags for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class EnemyController : MonoBehaviour
{
    /// <summary>
    /// In each switch below, runningState 0–3 selects running_1 to running_4 and 4–8 selects
    /// walking_1 to walking_5.
    /// </summary>
    private static readonly int anim_walking_1 = Animator.StringToHash("walking_1");
    private static readonly int anim_walking_2 = Animator.StringToHash("walking_2");
    private static readonly int anim_walking_3 = Animator.StringToHash("walking_3");
    private static readonly int anim_walking_4 = Animator.StringToHash("walking_4");
    private static readonly int anim_walking_5 = Animator.StringToHash("walking_5");
    private static readonly int anim_running_1 = Animator.StringToHash("running_1");
    private static readonly int anim_running_2 = Animator.StringToHash("running_2");
    private static readonly int anim_running_3 = Animator.StringToHash("running_3");
    private static readonly int anim_running_4 = Animator.StringToHash("running_4");
    private static readonly int anim_insight = Animator.StringToHash("transition");
    private static readonly int anim_attack = Animator.StringToHash("attack");
    private static readonly int anim_idle = Animator.StringToHash("idle");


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

    System.Random rnd = new System.Random();
    TargetScript targetScript;
    Transform lookAtTarget;

    /// <summary>
    /// Static, so every enemy shares the one reference that each Start assigns.
    /// </summary>
    static HitIndicatorController hitIndicatorController;

    int currentDestination;

    public float sinkSpeed = 1.5f;
    public float attackRate;

    float delayInAttack;
    float delayInMovement;

    bool playerApproached = false;
    bool approaching = false;
    bool canAttack = false;
    bool isRunning = false;
    bool isReached = false;
    bool isDead = false;
    bool indicate = false;

    EnemyBone[] joints;

    /// <summary>
    /// counter, walking and running are static and shared by all enemies, so the animation sequence
    /// carries on across instances and reuse. maxRunning belongs to each enemy.
    /// </summary>
    static int counter = 0;
    int maxRunning;
    static int walking = 3;
    static int running = 0;

    int random = 0;
    int runningState = 0;

    /// <summary>
    /// Unlike anim, navAgent is looked up here, so the first enable already applies approachSpeed.
    /// </summary>
    private void OnEnable()
    {
        navAgent = GetComponent<NavMeshAgent>();

        if(navAgent!=null)
        {
            navAgent.enabled = true;

            navAgent.speed = enemyObj.approachSpeed;
        }
        if(anim!=null)
        {
            anim.enabled = true;

            random = rnd.Next(1, 3);
            anim.SetInteger(anim_idle, random);
        }

        delayInAttack = 0f;
        isDead = false;

        indicate = false;


    }
    private void Start()
    {
        gameManager = GameManager.instance;
        levelManager = LevelManager.instance;
        gameUIManager = GameUIManager.instance;

        hitIndicatorController = HitIndicatorController.instance;

        navAgent = GetComponent<NavMeshAgent>();
        audioSrc = GetComponent<AudioSource>();
        targetScript = GetComponent<TargetScript>();


        destinationController = gameManager.playerDestinationController;

        lookAtTarget = Camera.main.transform;

        navAgent.speed = enemyObj.approachSpeed;

        // 3, 4 or 5, since Next excludes its upper bound.
        maxRunning = rnd.Next(3, 6);

        if (anim == null)
        {
            anim = GetComponent<Animator>();

            random = rnd.Next(1, 3);
            anim.SetInteger(anim_idle, random);
        }

        if (joints == null)
        {
            joints = GetComponentsInChildren<EnemyBone>();
            SetJointParent();
        }

        player = gameManager.Player;

        playerHealth = player.GetComponent<PlayerHealth>();

        audioSrc.clip = enemyObj.idleGroan;
    }
    private void Update()
    {
        if (isDead)
            return;

        // While running, arrival is checked. Once arrived, AttackThePlayer is tried every frame
        // and decides by time whether to start an attack.
        if (isRunning)
        {
            DestinationCheck();
        }
        else if(isReached)
        {
            AttackThePlayer();
        }

        // approaching is set at once, so only one ApproachPlayer is scheduled per enable. The
        // chase starts 0.5 s after the player reaches its destination.
        if (!approaching && destinationController.IsReached)
        {
            approaching = true;

            Invoke("ApproachPlayer", 0.5f);
        }

        if (playerHealth != null)
        {
            // If the player dies mid-run, the current movement bool is cleared so the zombie drops
            // out of its run or walk animation.
            if (playerHealth.IsDead && isRunning)
            {
                isRunning = false;

                switch (runningState)
                {
                    case 0:
                        anim.SetBool(anim_running_1, false);
                        break;

                    case 1:
                        anim.SetBool(anim_running_2, false);
                        break;

                    case 2:
                        anim.SetBool(anim_running_3, false);
                        break;

                    case 3:
                        anim.SetBool(anim_running_4, false);
                        break;

                    case 4:
                        anim.SetBool(anim_walking_1, false);
                        break;

                    case 5:
                        anim.SetBool(anim_walking_2, false);
                        break;

                    case 6:
                        anim.SetBool(anim_walking_3, false);
                        break;

                    case 7:
                        anim.SetBool(anim_walking_4, false);
                        break;

                    case 8:
                        anim.SetBool(anim_walking_5, false);
                        break;
                }

               
            }

            return;
            
           
        }

    }

    public void PlayerHurtSound()
    {
        if (!audioSrc.isPlaying)
            audioSrc.PlayOneShot(enemyObj.zombieHurt);
    }
    public void ZombieDead()
    {
        audioSrc.PlayOneShot(enemyObj.deathSound);

        isRunning = false;

        navAgent.enabled = false;
        isDead = true;

        anim.enabled = false;

        StartCoroutine(StartSinking());
    }

    void SetJointParent()
    {
        foreach(var joint in joints)
        {
            joint.SetParent(targetScript);
        }
    }

    /// <summary>
    /// Example with maxRunning 4 and fresh counters: the first three calls get walking indices 3, 4
    /// and 5, and the fourth call, with counter at 4, takes running index 0 and resets counter. The
    /// comparison is between the shared counter and the calling enemy's maxRunning, which is
    /// rerolled on each walk pick.
    /// </summary>
    void ApproachPlayer()
    {
        if(!isDead)
        {
            counter++;

            if(counter<maxRunning)
            {
                maxRunning = rnd.Next(3, 6);

                // Wrapping before use keeps walking picks in 3–8, where 3 is running_4 at speed 1
                // and 4–8 are walks at speed 0.5.
                if (walking > 8)
                    walking = 3;

                runningState = walking;

                walking++;

            }
            else
            {
                // Running picks stay in 0–2 and keep the approachSpeed set earlier.
                if (running > 2)
                    running = 0;

                runningState = running;
                running++;

                counter = 0;
            }

            switch (runningState)
            {
                case 0:
                    anim.SetBool(anim_running_1, true);
                    break;

                case 1:
                    anim.SetBool(anim_running_2, true);
                    break;

                case 2:
                    anim.SetBool(anim_running_3, true);
                    break;

                case 3:
                    anim.SetBool(anim_running_4, true);
                    navAgent.speed = 1;
                    break;

                case 4:
                    anim.SetBool(anim_walking_1, true);
                    navAgent.speed = 0.5f;
                    break;

                case 5:
                    anim.SetBool(anim_walking_2, true);
                    navAgent.speed = 0.5f;
                    break;

                case 6:
                    anim.SetBool(anim_walking_3, true);
                    navAgent.speed = 0.5f;
                    break;

                case 7:
                    anim.SetBool(anim_walking_4, true);
                    navAgent.speed = 0.5f;
                    break;

                case 8:
                    anim.SetBool(anim_walking_5, true);
                    navAgent.speed = 0.5f;
                    break;
            }

            // The destination is the player's position at this moment and is not refreshed during
            // the approach.
            navAgent.SetDestination(player.transform.position);

            // isRunning turns on 0.1 s after the destination is set, so DestinationCheck does not
            // run in the same frame.
            Invoke("SetRunningState", 0.1f);
        }

    }

    void SetRunningState()
    {
        isRunning = true;
    }

    /// <summary>
    /// attackRate is attacks per second, so at 0.5 the next attack waits 2 s. At 0 the division
    /// gives infinity, so only the first attack runs.
    /// </summary>
    void AttackThePlayer()
    {
        if (canAttack && Time.time >= delayInAttack)
        {
            delayInAttack = Time.time + 1 / attackRate;

            StartCoroutine("StartTheAttack");
        }
    }
    void DestinationCheck()
    {
        if(navAgent.remainingDistance<=navAgent.remainingDistance/2 && !indicate)
        {
            hitIndicatorController.ShowHitIndicator(transform);
            indicate = true;
        }
        // The playerApproached guard makes arrival run once. Clearing isRunning ends the
        // DestinationCheck calls, and isReached routes Update to attacking. Only running states
        // 0–3 have their bool cleared here.
        if (navAgent.remainingDistance <= enemyObj.range)
        {
            
            if (!playerApproached)
            {
                navAgent.isStopped = true;
                isReached = true;
                isRunning = false;

                switch (runningState)
                {
                    case 0:
                        anim.SetBool(anim_running_1, isRunning);
                        break;

                    case 1:
                        anim.SetBool(anim_running_2, isRunning);
                        break;

                    case 2:
                        anim.SetBool(anim_running_3, isRunning);
                        break;

                    case 3:
                        anim.SetBool(anim_running_4, isRunning);
                        break;
                }

                playerApproached = true;
                canAttack = true;

                // lookAtTarget is the main camera, so the final turn faces the view, pitch
                // included.
                transform.LookAt(lookAtTarget);
            }
        }
        else
        {
            // canAttack is cleared while out of range, so AttackThePlayer does nothing until
            // arrival sets it again.
            if(approaching)
            {
                FaceTarget();

                canAttack = false;
            }
        }
    }
  
    /// <summary>
    /// Yaw-only turn: Slerp by deltaTime × 3 closes about 5% of the remaining angle per frame at 60
    /// fps.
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

    IEnumerator StartSinking()
    {
        yield return new WaitForSeconds(2f);
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// attack 1 or 2 plays the matching animation. After 1 s, if the zombie is still alive, the
    /// player takes TakeDamage's default amount, the hurt panel gets the same 1 or 2 as its
    /// direction, and attack returns to 0.
    /// </summary>
    IEnumerator StartTheAttack()
    {
        random = rnd.Next(1, 3);

        anim.SetInteger(anim_attack, random);

        audioSrc.PlayOneShot(enemyObj.attackSound);

        yield return new WaitForSeconds(1f);

        if (!isDead)
        {
            hitIndicatorController.ShowHitIndicator(transform);
            playerHealth.TakeDamage();

            gameUIManager.OnPlayerDamage(random);

            random = 0;
            anim.SetInteger(anim_attack, random);
        }
            
    }

    /// <summary>
    /// Clears only running bools 0–3 and zeroes attack and idle. The static counters are untouched,
    /// so a reused enemy continues the shared sequence.
    /// </summary>
    private void OnDisable()
    {
        if (anim != null)
        {
            switch (runningState)
            {
                case 0:
                    anim.SetBool(anim_running_1, false);
                    break;

                case 1:
                    anim.SetBool(anim_running_2, false);
                    break;

                case 2:
                    anim.SetBool(anim_running_3, false);
                    break;

                case 3:
                    anim.SetBool(anim_running_4, false);
                    break;
            }

            anim.SetInteger(anim_attack, 0);
            anim.SetInteger(anim_idle, 0);
        }

        playerApproached = false;
        approaching = false;
        canAttack = false;
        isRunning = false;
        isReached = false;

        isDead = false;
    }
}
