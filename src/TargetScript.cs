/*
 * Tracks an enemy's health and death. OnEnable sets health from the current level and isBoss, and
 * TakeDamage subtracts each hit and tells the matching controller. At zero or below, TakeDamage
 * calls Die and then turns the body into a ragdoll. Die reports the kill to LevelManager and the
 * controller, guarded by the dead flag that OnDisable clears for reuse. HitRigidBody records the
 * struck part and point for the ragdoll impulse; if no part was recorded, no impulse is applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TargetScript : MonoBehaviour
{

    public bool isBoss;

    LevelManager levelManager;
    EnemyController enemyController;
    BossController bossController;
    Rigidbody[] rigidbodies;
    Collider[] colliders;
    RectTransform healthBarCanvasRect;
    Rigidbody hitRb;
    Vector3 hitPoint;
    string headTag = "Head";
    bool is_canvas_routine_running = false;
    Coroutine last_canvas_routine = null;
    float maxHealth;
    bool dead;
    [HideInInspector]
    public float health = 10;
   
    public bool isDead
    {
        get { return dead; }
    }

    private void OnEnable()
    {
        maxHealth = health;

        // On the first enable Start has not run, so rigidbodies is null and Start sets them
        // kinematic instead.
        if (rigidbodies != null)
            SetRigidbodiesKinematic(true);

        // Health rises in bands of five levels. For example, level 7 gives a boss 120 and a
        // regular zombie 25, while levels below 0 or from 25 up leave health unchanged.
        int lvl = DataManager.instance.CurrentLevel;
        if(lvl >=0 && lvl < 5)
        {
            if (isBoss)
                health = 100;
            else
                health = 15;
        }
        else if(lvl >=5 && lvl < 10)
        {
            if (isBoss)
                health = 120;
            else
                health = 25;
        }
        else if(lvl >= 10 && lvl < 15)
        {
            if (isBoss)
                health = 150;
            else
                health = 35;
        }
        else if(lvl >=15 && lvl < 20)
        {
            if (isBoss)
                health = 170;
            else
                health = 50;
        }
        else if(lvl>=20 && lvl < 25)
        {
            if (isBoss)
                health = 200;
            else
                health = 70;
        }
    }

    void Start()
    {
        levelManager = LevelManager.instance;

        if (isBoss)
            bossController = transform.GetComponent<BossController>();
        else
            enemyController = transform.GetComponent<EnemyController>();

        rigidbodies = GetComponentsInChildren<Rigidbody>();
        colliders = GetComponentsInChildren<Collider>();

        SetRigidbodiesKinematic(true);
    }

    public void SetCollidersEnable(bool state)
    {
        foreach (Collider col in colliders)
        {
            col.enabled = state;
        }
    }

    public void SetRigidbodiesKinematic(bool kinametic)
    {
        foreach(Rigidbody rB in rigidbodies)
        {
            rB.isKinematic = kinametic;
        }
    }

    /// <summary>
    /// Example at level 3: a regular zombie starts at 15, a 10-damage shot leaves 5, and a second
    /// shot drops it to -5, triggering Die. Hits on a dead target are ignored.
    /// </summary>
    public void TakeDamage(float damage, int impactForce)
    {
        if (dead) return;

        if(isBoss)
        {
            bossController.PlayerHurtSound();

            bossController.BossHit();
        }
        else
        {
            enemyController.PlayerHurtSound();
        }
            

        health -= damage;

        UpdateHealthBar();

        // Die runs first, so the controller disables its Animator and agent before the rigidbodies
        // go non-kinematic.
        if (health <= 0)
        {
            Die();

            ActivateRagdoll(impactForce);
        }
    }

    /// <summary>
    /// Dies without the ragdoll step, so the rigidbodies stay kinematic.
    /// </summary>
    public void KilledByRageArt()
    {
        Die();
    }

    public void HitRigidBody(Rigidbody rb, Vector3 hitPoint)
    {
        hitRb = rb;
        this.hitPoint = hitPoint;
    }
    public void UpdateHealthBar()
    {
        if (is_canvas_routine_running)
            StopCoroutine(last_canvas_routine);
   
    }

    void ActivateRagdoll(int impactForce)
    {
        SetRigidbodiesKinematic(false);

        if (hitRb != null)
        {
            // The impulse points from the camera through the hit point, scaled by impactForce,
            // pushing the part away from the viewer.
            hitRb.AddForce((hitPoint - Camera.main.transform.position).normalized * impactForce, ForceMode.Impulse);
        }
    }
    void Die()
    {
        if (isDead == false)
        {
            levelManager.TargetDown();

            if (isBoss)
            {
                bossController.ZombieDead();
            }
            else
            {
                enemyController.ZombieDead();
            }

            dead = true;
        }
    }

    IEnumerator DeactivateHealthBar()
    {
        is_canvas_routine_running = true;
        yield return new WaitForSeconds(1f);
        is_canvas_routine_running = false;
    }

    /// <summary>
    /// Only dead is reset here; the next OnEnable sets health again.
    /// </summary>
    void OnDisable()
    {
        dead = false;
    }
}
