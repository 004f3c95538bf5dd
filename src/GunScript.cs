/*
 * Fires the player's weapon by raycasting along the parent transform's forward axis, using pooled
 * tracer, blood and decal effects and reporting ammo, aim and headshots to GameUIManager. Update
 * handles the level's end, starts a reload when the clip is empty and otherwise runs PlayerSight,
 * which tracks whether a Target or Head object is under the crosshair and, in auto-fire mode,
 * turns shooting on and off. FixedUpdate paces shots by fireRate and calls Shoot, which spends
 * ammo and applies body or doubled head damage. A reload coroutine's isReloading flag halts Update
 * and Shoot until the clip refills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GunScript : MonoBehaviour {

    public static GunScript instance;
	/// <summary>
	/// Hashes are computed once so Animator calls skip string lookups; the first three drive this
	/// object's Animator, and gun_bob and gun_idle drive the parent's.
	/// </summary>
	static readonly int anim_shooting = Animator.StringToHash("isShooting");
	static readonly int anim_reloading = Animator.StringToHash("isReloading");
	static readonly int anim_running = Animator.StringToHash("isRunning");
	static readonly int gun_bob = Animator.StringToHash("is_running");
	static readonly int gun_idle = Animator.StringToHash("is_idle");
    System.Random rnd = new System.Random();
    public List<TargetScript> zombies = new List<TargetScript>();
    public float range = 100f;
    public float reloadTime = 1f;
    public float fireRate = 15f;

   

    [HeaderAttribute("sound clip")]
    public AudioClip shootSound;
    public AudioClip reloadSound;

    [HeaderAttribute("Particle Effect")]
    public ParticleSystem muzzleFlashPS;

    public ObjectPooler objectPooler;

    public Transform pistolBulletTracer;
    public Transform riffelBulletTracer;
    
    GameObject bloodEffect;
    GameObject bulletTracer;
    RaycastHit shooting_hit;
    RaycastHit hit;

    /// <summary>
    /// Stats array from DataManager: index 0 is read as damage and index 3 as the clip size,
    /// truncated to int.
    /// </summary>
    float[] currentWeaponStatsValue;

    private float delayInFire;
    float damage = 10f;
    int headshot = 0;

    int maxAmmo = 50;
	int currentAmmo;
    int layer_mask;

    int randomNumber;

    TargetScript target;

    public bool isPistol;
    bool autofire = false;

    Transform fpsCamera;
    AudioSource audioSrc;
    
    bool isReloading = false;
    bool isShooting = false;
    bool isRunning = false;
    bool wait = false;

    bool animating=false;

    bool gameover=false;

    Animator animator;
    Animator parentAnimator;
    GameUIManager gameUIManager;
    DataManager dataManager;
    LevelManager levelManager;

    
    const string targetString = "Target";
    const string headString = "Head";

    //Weapon Rage audio
    bool activateRageArt = false;
    public int gunID;

    /// <summary>
    /// Edge flag, so EnemyInSight is sent to the UI only when the aim enters or leaves a target,
    /// not every frame.
    /// </summary>
    bool enemyInFront=false;

    public bool AutoFire
    {
        get
        {
            return autofire;
        }
        set
        {
            autofire = value;
        }
    }
    public bool IsReloading
    {
        get
        {
            return isReloading;
        }
    }
    public bool IsShooting
    {
        get
        {
            return isShooting;
        }
        set
        {
            isShooting = value;
        }
    }
    public bool IsRunning
    {
        get
        {
            return isRunning;
        }
        set
        {
            isRunning = value;
        }
    }
    public int TotalHeadshot
    {
        get
        {
            return headshot;
        }
    }
    public int MaxAmmo
    {
        get
        {
            return maxAmmo;
        }
    }
    void Awake()
    {
        instance = this;
        dataManager = DataManager.instance;
        levelManager = LevelManager.instance;
        
        // Shoot's raycast uses this mask and so hits only objects on the Target layer;
        // PlayerSight's raycast is unmasked.
        layer_mask = LayerMask.GetMask(targetString);

        // Runs in Awake so that maxAmmo is already set when Start copies it into currentAmmo.
        SetWeaponSpecs();
    }
    void Start()
    {
        audioSrc = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
        gameUIManager = GameUIManager.instance;
        
        //Pooling
        objectPooler = ObjectPooler.SharedInstance;

        parentAnimator = transform.parent.GetComponent<Animator>();

        // Rays start at the parent transform and follow its forward axis, so the gun's parent acts
        // as the camera.
        fpsCamera = transform.parent;
        currentAmmo = maxAmmo;

        parentAnimator.enabled = true;
        parentAnimator.SetBool(gun_idle, true);
    }
    private void OnEnable()
    {
        // Reassigned on every enable, so GunScript.instance refers to the gun enabled most
        // recently.
        instance = this;
        // A coroutine stops when its GameObject is deactivated, so a gun switched off mid-reload
        // would come back with isReloading still true and Update would return early every frame;
        // this reset avoids that.
        isReloading=false;
    }

    // Update is called once per frame
    void Update()
    {
        // Once the level is won or lost, the UI and animation flags are cleared a single time,
        // guarded by gameover, and the gun then does nothing further.
        if(levelManager.CurrentLevelStatus==LevelStatus.Complete|| levelManager.CurrentLevelStatus == LevelStatus.Failed)
        {
            if (gameover == false)
            {
                gameUIManager.EnemyInSight(false);
                gameUIManager.Shooting(false);
                animator.SetBool(anim_shooting, false);
                animator.SetBool(anim_reloading, false);
                animator.SetBool(anim_running, false);

                gameover = true;
            }
            return;
        }

        if (isReloading)
            return;

        if (currentAmmo <= 0)
        {
            
            ReloadGun();
            return;
        }

        if (gameover == false)
        {
            PlayerSight();
        }
    }    
    private void FixedUpdate()
    {
        
        if (gameover)
            return;

        if (isShooting && Time.time >= delayInFire)
        {
            // fireRate 15 allows a shot every 1/15 ≈ 0.067 s, but the check runs only on fixed
            // steps; with Unity's default 0.02 s step a shot lands every fourth step, about 12.5
            // shots a second.
            delayInFire = Time.time + 1f / fireRate;
            animator.SetBool(anim_shooting, isShooting);
          

            Shoot();
            gameUIManager.Shooting(true);

        }
        // Cleared on every fixed step while not shooting, so the UI and animation follow any
        // isShooting set false by PlayerSight or by a caller of IsShooting.
        if (isShooting == false)
        {
            gameUIManager.Shooting(isShooting);
            animator.SetBool(anim_shooting, isShooting);
        }

    }

    public void PlayerRunning(bool state)
    {
        if(state!=isRunning)
        {
            IsRunning = state;
            // Animator bools change only when the running state flips, but gun_idle is set true on
            // every call that reports not running.
            parentAnimator.SetBool(gun_bob, state);
            animator.SetBool(anim_running,state);
        }
        if (state == false)
        {
            parentAnimator.SetBool(gun_idle, true);
        }
    }
   
    public void ReloadGun()
    {
        // If a reload is already running, this resets the idle pose and UI and returns, so a
        // second Reload coroutine is never started.
        if (isReloading)
        {
            parentAnimator.SetBool(gun_idle, false);
            gameUIManager.Shooting(false);
            return;
        }
        StartCoroutine(Reload());
    }

    void SetWeaponSpecs()
    {
        currentWeaponStatsValue = dataManager.GetCurrentWeaponStatsValue();
        damage = currentWeaponStatsValue[0];
        maxAmmo = (int)currentWeaponStatsValue[3];
        
    }

    void PlayerSight()
    {
        // Unmasked ray, so the nearest collider on any layer decides whether an enemy counts as in
        // sight.
        if (Physics.Raycast(fpsCamera.position, fpsCamera.forward, out hit, range))
        {
            if (hit.transform.tag ==targetString || hit.transform.tag == headString)
            {
                if (enemyInFront == false)
                {
                    gameUIManager.EnemyInSight(true);
                    enemyInFront= !enemyInFront;
                }
                    

                // In auto-fire the trigger is pulled automatically while an enemy is aimed at;
                // otherwise isShooting is left to whoever sets IsShooting.
                if (autofire)
                {
                    if (isShooting == false)
                    {
                        isShooting = true;
                    }
                  
                }
            }
            else
            {
                if (isShooting)
                {
                    if (autofire)
                    {
                        isShooting = false;
                        gameUIManager.Shooting(false);
                        animator.SetBool(anim_shooting, isShooting);
                        parentAnimator.SetBool(gun_idle, true);
                        
                    }
                }
                else
                {
                    gameUIManager.Shooting(false);
                }

                if (enemyInFront)
                {
                    gameUIManager.EnemyInSight(false);
                    enemyInFront = !enemyInFront;
                }
             }
            
        }
        else
        {
            if (isShooting)
            {
                if (autofire)
                {
                    isShooting = false;
                    gameUIManager.Shooting(false);
                    animator.SetBool(anim_shooting, isShooting);
                }
            }
            else
            {
                gameUIManager.Shooting(false);
            }

            if (enemyInFront)
            {
                gameUIManager.EnemyInSight(false);
                enemyInFront = !enemyInFront;
            }

        }
    }

    void UpdateClipSizeText()
    {
        gameUIManager.UpdateClipSize(currentAmmo);
        
    }

    void Shoot()
    {
        // A shot requested while running or reloading spends no ammo and only clears the shooting
        // UI.
        if (isRunning || isReloading)
        {
            gameUIManager.Shooting(false);
            return;
        }
        //fire effect
        currentAmmo--;
        // Once currentAmmo reaches 0, the next Update starts a reload.
        UpdateClipSizeText();
        gameUIManager.Shooting(true);
        ShootEffects();

        animator.SetBool(anim_shooting, true);
        parentAnimator.SetBool(gun_idle, false);

        if (Physics.Raycast(fpsCamera.position, fpsCamera.forward,out shooting_hit, range, layer_mask))
        {
            if (shooting_hit.transform.tag.Equals(targetString) || shooting_hit.transform.tag.Equals(headString))
            {
                HitEffect();

                // The hit collider belongs to a bone, and its EnemyBone returns the TargetScript
                // for the whole enemy.
                target = shooting_hit.transform.GetComponent<EnemyBone>().Parent();


                // Shots into a dead enemy still show blood and sound but deal no damage or physics
                // push.
                if(target.isDead)
                {
                    audioSrc.PlayOneShot(shootSound);
                    return;
                }

                if (shooting_hit.rigidbody != null)
                {
                    target.HitRigidBody(shooting_hit.rigidbody, shooting_hit.point);
                }
                if (shooting_hit.transform.tag.Equals(targetString))
                {
                    if (target != null)
                    {
                        target.TakeDamage(damage,0);

                        // Next(0, 5) returns 0 to 4, so matching 4 shows floating text on about
                        // one body shot in five.
                        randomNumber = rnd.Next(0, 5);

                        if (randomNumber == 4)
                        {
                            gameUIManager.CreateFloatingText(0, shooting_hit.transform.position+new Vector3 (0,1,0));
                        }
                    }
                }
                else if (shooting_hit.transform.tag.Equals(headString))
                {
                    // Compared with the pre-shot health: with damage 10, health 20 earns the medal
                    // and the counter, but health 21 doesn't.
                    if (target.health <= damage * 2)
                    {                        
                        gameUIManager.HeadshotMedal();
                        gameUIManager.CreateFloatingText(1, shooting_hit.transform.position + new Vector3(0, 1, 0));
                        headshot++;
                    }

                    target.TakeDamage(damage*2,0);


                }

            }

          
        }
        // Played for misses and live hits; the dead-target branch plays its own sound and returns
        // before this line.
        audioSrc.PlayOneShot(shootSound);
    }

    public void DoBulletImpact(GameObject hitObject,Vector3 vecPos,Vector3 vecNormal)
    {
        
        var rotation = Quaternion.LookRotation(vecNormal);
        GameObject bulletDecal = objectPooler.GetPooledObject("Decal_Zombie");

        print("pooled object : " + bulletDecal.gameObject);
        // The 0.02 offset along the normal lifts the decal just off the surface, and parenting
        // makes it follow the hit object.
        bulletDecal.transform.position = vecPos+vecNormal*0.02f;
        bulletDecal.transform.rotation = rotation;
        bulletDecal.transform.parent = hitObject.transform;
        bulletDecal.SetActive(true);

    }

    void ShootEffects()
    {

        muzzleFlashPS.Play();

        // The tracer starts from the pistol or rifle muzzle transform, chosen by isPistol.
        bulletTracer=objectPooler.GetPooledObject("TracerParticle");
        

        if (isPistol)
        {
            
            bulletTracer.transform.position = pistolBulletTracer.position;
            bulletTracer.transform.rotation = pistolBulletTracer.rotation;
        }
        else
        {
            bulletTracer.transform.position = riffelBulletTracer.position;
            bulletTracer.transform.rotation = riffelBulletTracer.rotation;
        }

        bulletTracer.SetActive(true);
    }

    void HitEffect()
    {
        bloodEffect = objectPooler.GetPooledObject("BloodEffect");
        // Blood is placed at the hit object's transform origin rather than at the ray's hit point.
        bloodEffect.transform.position=shooting_hit.transform.position;
        bloodEffect.SetActive(true);
    }
    IEnumerator Reload()
    {
        animator.SetBool(anim_reloading, true);
        
        isReloading = true;
        audioSrc.PlayOneShot(reloadSound);

        // isReloading stays true for reloadTime seconds and blocks Update and Shoot; after that
        // the clip refills to maxAmmo.
        yield return new WaitForSeconds(reloadTime);

        isReloading = false;
        parentAnimator.SetBool(gun_idle, true);
        animator.SetBool(anim_reloading, false);
       
        currentAmmo = maxAmmo;
        UpdateClipSizeText();
    }

    
}
