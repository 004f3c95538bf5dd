/*
 * Runs one level's flow: it counts targets per waypoint, spawns pooled zombies and bosses through
 * timed coroutines, and decides when a wave is clear, the level is won or the player has lost. A
 * caller first calls ActivateAreaTargets, which advances currentWayPoint, then ActivateTargets,
 * which adds that waypoint's counts and starts Spawn or SpawnBoss coroutines. Kills reach
 * TargetDown and failed spawns reach DropTarget; both lower the counts, arm a delayed wave clear
 * that Update carries out, and call IsLevelComplete when totalTargets reaches zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other components can reach this manager from their own Start.
    /// </summary>
    public static LevelManager instance;

    private PlayerHealth playerHealth;
    private GameManager gameManager;
    private GameUIManager gameUIManager;
    private WaveStatus currentWaveStatus;//enum
    private LevelStatus currentLevelStatus;
    private System.Random RandomNumber = new System.Random();
    [SerializeField]
    private int maxRageArt = 1;
    private AudioSource audioSrc;
    /// <summary>
    /// Every zombie and boss spawned since the last clear; KillAreaZombies and SilentActiveZombies
    /// act on it, and TargetDown empties it when a wave ends.
    /// </summary>
    private List<TargetScript> zombies = new List<TargetScript>();

    [Header("Sound tracks")]
    public AudioClip victory;
    public AudioClip failure;

    [SerializeField]
    private GameObject civillian;

    [SerializeField]
    private SpawnManager spawnManager;

    /// <summary>
    /// activeTargets counts targets left in the current wave and totalTargets those left overall;
    /// currentWayPoint counts ActivateAreaTargets calls.
    /// </summary>
    private int currentTarget, activeTargets, totalTargets, currentWayPoint;
    private float health;
    private int coin, star, headshot;
    private int targetDownCount;

    private int lastRandomNumber;
    private int activeZombies;
    private int zombieID;
    /// <summary>
    /// Shared position in spawnManager.zombieType, so all spawn points together walk through the
    /// types in turn rather than each starting over.
    /// </summary>
    private int arrayIndex;

    private float delayInClear, clearRate = 0.5f;

    private bool clearTheLevel;
    private bool finalPoint;
    private bool spawning;

    private int rnd;

    string zombieTag;

    SpawnPoint[] spawnPoint;
    ZombieBossWave[] zombieBossWave;

    int[] counter,bossCounter;

    GameObject spawnedBossObject,lightningPE,spawnedObject;

    [SerializeField]
    private GameObject[] areaTargets;

    private DataManager dataManager;
    private ObjectPooler objectPooler;
    Vector3 dir = Vector3.zero, target = Vector3.zero;

    private RectTransform pointer;
    private Vector3 targetPosLocal = Vector3.zero;
    private float angle, targetAngle;

    private static HitIndicatorController hitIndicatorController;
    private void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // Reads other singletons, so their Awake must have run; GameManager must exist because its
        // pool is read next.
        playerHealth = PlayerHealth.instance;
        dataManager = DataManager.instance;
        gameUIManager = GameUIManager.instance;
        gameManager = GameManager.instance;
        hitIndicatorController = HitIndicatorController.instance;
        audioSrc = GetComponent<AudioSource>();

        objectPooler = gameManager.PoolManager;

        currentLevelStatus = LevelStatus.Start;
    }

    // Update is called once per frame
    void Update()
    {
        // WaveStatus.Clear is set only after the delay armed in TargetDown or DropTarget, which is
        // 1 / 0.5 = 2 seconds; ActivateAreaTargets can cancel it first.
        if (clearTheLevel)
        {
            if (Time.time >= delayInClear)
            {
                delayInClear = Time.time + 1f / clearRate;
                clearTheLevel = false;
                CurrentWaveStatus = WaveStatus.Clear;

            }
        }
    }

    /// <summary>
    /// Adds this waypoint's regular targets to activeTargets and, on the last goal of a boss level,
    /// the boss count too, starting the boss coroutines; totalTargets then grows by all of
    /// activeTargets, including any still left from earlier. For example 5 regular and 2 bosses
    /// raise activeTargets by 7. Regular spawning starts only when targetCount is above zero, so a
    /// boss-only waypoint relies on StartSpawningBossZombies alone.
    /// </summary>
    public void ActivateTargets(int currentWaypoint)
    {
        int targetCount = spawnManager.TotalObjectsCount(currentWaypoint);
        activeTargets += targetCount;

        if ((DestinationController.instance.goal.Length == currentWaypoint + 1) && spawnManager.isBossLevel)
        {
            activeTargets += spawnManager.TotalBossCount();
            StartSpawningBossZombies();
        }
        totalTargets += activeTargets;

        if (targetCount == 0 && activeTargets == 0)
        {
            IsLevelComplete();
        }
        else if (targetCount > 0)
        {
            StartSpawning();
        }

    }

    /// <summary>
    /// Marks the wave as spawned, cancels a pending clear and advances the waypoint count read by
    /// IsLevelComplete; area object 0 is never activated here.
    /// </summary>
    public void ActivateAreaTargets(int waypoint)
    {
        CurrentWaveStatus = WaveStatus.Spawned;
        clearTheLevel = false;
        currentWayPoint++;
        if (waypoint == 0)
            return;
        else
            areaTargets[waypoint].SetActive(true);
    }

    /// <summary>
    /// Switches to the failure clip and silences the GameManager's AudioSource; setting Failed
    /// makes the spawn loops stop at their next condition check.
    /// </summary>
    public void PlayerDead()
    {
        audioSrc.clip = failure;
        gameManager.GetComponent<AudioSource>().enabled = false;
        audioSrc.Play();

        DestinationController.instance.IsDead = true;
        if (dataManager.CurrentLevel == 4 || dataManager.CurrentLevel == 9 || dataManager.CurrentLevel == 14 || dataManager.CurrentLevel == 19 || dataManager.CurrentLevel == 24)
        {
            for (int i = 0; i < civillian.transform.childCount; i++)
            {
                civillian.transform.GetChild(i).GetComponent<AudioSource>().Stop();
            }
        }
        currentLevelStatus = LevelStatus.Failed;
        gameManager.PlayerDead();
        StartCoroutine(PlayerDeadRoutine());
    }

    /// <summary>
    /// Called per kill. Zero totalTargets asks IsLevelComplete, and zero activeTargets arms the
    /// clear and forgets the spawned zombies.
    /// </summary>
    public void TargetDown()
    {
        activeZombies--;
        targetDownCount++;
        totalTargets--;
        if (totalTargets == 0)
        {
            IsLevelComplete();
        }

        activeTargets--;
        if (activeTargets == 0)
        {
            delayInClear = Time.time + 1f / clearRate;
            clearTheLevel = true;
            zombies.Clear();
        }
    }

    /// <summary>
    /// A target that could not be spawned leaves the counts as a kill would, but is not a kill.
    /// </summary>
    void DropTarget()
    {
        totalTargets--;
        if (totalTargets == 0)
        {
            IsLevelComplete();
        }

        activeTargets--;
        if (activeTargets == 0)
        {
            delayInClear = Time.time + 1f / clearRate;
            clearTheLevel = true;
        }
    }

    /// <summary>
    /// Wins only when currentWayPoint equals the goal count, so with 3 goals the third
    /// ActivateAreaTargets call must already have happened.
    /// </summary>
    void IsLevelComplete()
    {
        if (DestinationController.instance.goal.Length == currentWayPoint)
        {

            if (dataManager.CurrentLevel == 4 || dataManager.CurrentLevel == 9 || dataManager.CurrentLevel == 14 || dataManager.CurrentLevel == 19 || dataManager.CurrentLevel == 24)
            {
                for (int i = 0; i < civillian.transform.childCount; i++)
                {
                    civillian.transform.GetChild(i).GetComponent<AudioSource>().Stop();
                }
            }
            gameManager.GetComponent<AudioSource>().enabled = false;
            audioSrc.clip = victory;
            audioSrc.Play();
            
            currentLevelStatus = LevelStatus.Complete;
            StartCoroutine(LevelComplete());
        }

    }


    /// <summary>
    /// coin is 100 plus 10 per headshot and stars start at 1; more than 50 health adds one, and
    /// then more than 2 headshots another. Health 60 with 3 headshots gives 130 coins and 3 stars;
    /// health 40 with 5 gives 150 coins and 1 star.
    /// </summary>
    IEnumerator LevelComplete()
    {
        yield return new WaitForSeconds(2f);
        health = playerHealth.CurrentPlayerHealth;
        headshot = GunScript.instance.TotalHeadshot;
        coin = 100 + (headshot * 10);
        star = 1;
        if (health > 50f)
        {
            star += 1;
            if (headshot > 2)
            {
                star += 1;
            }
        }
        gameUIManager.ShowLevelCompletePanel(health, targetDownCount);
    }

    /// <summary>
    /// Mutes tracked zombies at once, then shows the failed panel after two seconds with coin set
    /// to 0.
    /// </summary>
    IEnumerator PlayerDeadRoutine()
    {
        SilentActiveZombies();
        gameUIManager.ShowBloodEffect();
        yield return new WaitForSeconds(2f);
        gameUIManager.ShowLevelFailedPanel();
        health = playerHealth.CurrentPlayerHealth;
        headshot = GunScript.instance.TotalHeadshot;
        coin = 0;
    }

    /// <summary>
    /// Places the lightning effect at the player, kills tracked zombies after 0.5 seconds and hides
    /// the effect at 1.5; Invoke finds both methods by name.
    /// </summary>
    public void KillAreaZombies()
    {
        lightningPE = objectPooler.GetPooledObject("LightningParticleEffect");
        lightningPE.transform.position = new Vector3(gameManager.Player.transform.position.x, gameManager.Player.transform.position.y, gameManager.Player.transform.position.z);
        lightningPE.SetActive(true);
        Invoke("StartKillingZombies", 0.5f);
        dataManager.ElectricExplosionSound();
        Invoke("DeactivateLightningParticleEffect", 1.5f);
    }

    /// <summary>
    /// Starts one Spawn coroutine per spawn point, each reading spawnPoint[index] and its own fresh
    /// counter.
    /// </summary>
    void StartSpawning()
    {
        int spawnCount = spawnManager.GetSpawnPointInfo().Length;
        spawnPoint = spawnManager.GetSpawnPointInfo();
        counter = new int[spawnCount];
        for (int i = 0; i < spawnCount; i++)
        {
            StartCoroutine(Spawn(i));
        }
    }

    void StartSpawningBossZombies()
    {
        zombieBossWave = spawnManager.GetZombieBossWaveInfo();
        bossCounter = new int[zombieBossWave.Length];
        for (int i = 0; i < zombieBossWave.Length; i++)
        {
            StartCoroutine(SpawnBoss(i));
        }
    }

    /// <summary>
    /// Spawns up to numberOfObjects zombies at one point, each at a random offset within a unit
    /// sphere, until the level has failed.
    /// </summary>
    IEnumerator Spawn(int index)
    {
        zombieID = spawnManager.zombieType[0];

        while (counter[index] < spawnPoint[index].numberOfObjects && currentLevelStatus != LevelStatus.Failed)
        {
            if (currentLevelStatus == LevelStatus.Failed)
                yield return null;

            // Wraps the shared index: with zombieType {0, 3}, successive spawns use MaleZombie,
            // FemaleZombie_02, MaleZombie.
            if (arrayIndex >= spawnManager.zombieType.Length)
                arrayIndex = 0;
            zombieID = spawnManager.zombieType[arrayIndex];

            // An id outside 0 to 5 leaves zombieTag as it was from the previous spawn.
            switch (zombieID)
            {
                case 0:
                    zombieTag = "MaleZombie";
                    break;

                case 1:
                    zombieTag = "FemaleZombie";
                    break;

                case 2:
                    zombieTag = "MaleZombie_02";
                    break;

                case 3:
                    zombieTag = "FemaleZombie_02";
                    break;

                case 4:
                    zombieTag = "WorkerZombie_01";
                    break;

                case 5:
                    zombieTag = "WorkerZombie_02";
                    break;

                default:
                    break;
            }

            spawnedObject = objectPooler.GetPooledObject(zombieTag);

            // If placing the object throws, it is not counted, and DropTarget takes it off both
            // target counts without counting a kill.
            try
            {
                zombies.Add(spawnedObject.GetComponent<TargetScript>());
                spawnedObject.transform.position = spawnPoint[index].spawnTransform.position + Random.insideUnitSphere;
                target = spawnPoint[index].spawnTransform.position;
                spawnedObject.transform.rotation = Quaternion.identity;
                spawnedObject.SetActive(true);
                spawnedObject = null;
                activeZombies++;
            }
            catch (System.Exception)
            {
                DropTarget();
            }

            if (activeZombies < 4)
            {
                // Next's upper bound is exclusive, so the +1 makes the max inclusive: min 2 and
                // max 4 wait 2, 3 or 4 seconds.
                yield return new WaitForSeconds(RandomNumber.Next(spawnPoint[index].minDelayInSpawning, spawnPoint[index].maxDelayInSpawning + 1));
            }
            else
            {
                yield return new WaitForSeconds(RandomNumber.Next(spawnPoint[index].minDelayInSpawning, spawnPoint[index].maxDelayInSpawning + 1));
            }

            arrayIndex++;
            print("array index = " + arrayIndex);

            // Rises even when the spawn failed, so a dropped zombie still uses up one of
            // numberOfObjects.
            counter[index]++;

        }
    }

    /// <summary>
    /// Waits one random delay before the first boss, then spawns each at the wave's fixed point
    /// with the same drop and delay rules as Spawn.
    /// </summary>
    IEnumerator SpawnBoss(int index)
    {
        yield return new WaitForSeconds(RandomNumber.Next(zombieBossWave[index].minDelayInSpawning, zombieBossWave[index].maxDelayInSpawning + 1));
        while (bossCounter[index] < zombieBossWave[index].numberOfObjects && currentLevelStatus != LevelStatus.Failed)
        {
            if (currentLevelStatus == LevelStatus.Failed)
                yield return null;

            print("spawning boos of type = " + zombieBossWave[index].bossType);
            switch (zombieBossWave[index].bossType)
            {
                case 0:
                    zombieTag = "Boomer";
                    break;

                case 1:
                    zombieTag = "Spitter";
                    break;

                case 2:
                    zombieTag = "ZombieDog";
                    break;

                default:
                    break;
            }

            spawnedObject = objectPooler.GetPooledObject(zombieTag);

            try
            {
                zombies.Add(spawnedObject.GetComponent<TargetScript>());
                spawnedObject.transform.position = zombieBossWave[index].spawnPoint.position;
                spawnedObject.transform.rotation = Quaternion.identity;
                spawnedObject.SetActive(true);
                spawnedObject = null;
                activeZombies++;
            }
            catch (System.Exception)
            {
                DropTarget();
            }

            if (activeZombies < 4)
            {
                yield return new WaitForSeconds(RandomNumber.Next(zombieBossWave[index].minDelayInSpawning, zombieBossWave[index].maxDelayInSpawning + 1));
            }
            else
            {
                yield return new WaitForSeconds(RandomNumber.Next(zombieBossWave[index].minDelayInSpawning, zombieBossWave[index].maxDelayInSpawning + 1));
            }

            bossCounter[index]++;
        }
    }

    /// <summary>
    /// Deals each still-active zombie damage equal to its own health, then empties the list and
    /// shows floating text 2 at screen centre.
    /// </summary>
    void StartKillingZombies()
    {
        for (int i = 0; i < zombies.Count; i++)
        {
            if (zombies[i].gameObject.activeInHierarchy)
                zombies[i].TakeDamage(zombies[i].health, 50);
        }
        zombies.Clear();
        gameUIManager.CreateFloatingText(2, new Vector3(Screen.width / 2, Screen.height / 2, 0));
    }

    void SilentActiveZombies()
    {
        for (int i = 0; i < zombies.Count; i++)
        {
            if (zombies[i].gameObject.activeInHierarchy)
                zombies[i].GetComponent<AudioSource>().volume = 0;
        }
    }

    void DeactivateLightningParticleEffect()
    {
        lightningPE.SetActive(false);
    }
    public int MaximumRageArt
    {
        get
        {
            return maxRageArt;
        }
    }

    public int ActiveTargets
    {
        get
        {
            return activeTargets;
        }
    }

    public int TargetDownCount
    {
        get
        {
            return targetDownCount;
        }
    }

    public bool IsFinalPoint
    {
        get
        {
            return finalPoint;
        }
    }

    /// <summary>
    /// Set to Clear by Update and to Spawned by ActivateAreaTargets.
    /// </summary>
    public WaveStatus CurrentWaveStatus
    {
        get
        {
            return currentWaveStatus;
        }
        set
        {
            currentWaveStatus = value;
        }
    }

    public LevelStatus CurrentLevelStatus
    {
        get
        {
            return currentLevelStatus;
        }

        set
        {
            currentLevelStatus = value;
        }
    }
}
