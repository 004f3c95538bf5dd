/*
 * Tracks the player's health down from 100, reports each hit to GameUIManager and tells
 * LevelManager once when the player dies.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerHealth : MonoBehaviour {

    public static PlayerHealth instance;

    /// <summary>
    /// Per-hit loss for the parameterless TakeDamage, limited to 5–20 in the Inspector; at 5 it
    /// takes 20 hits to empty 100 health.
    /// </summary>
    [Range(5,20)]
    public int damage=5;
    private float playerHealth=100;

    GameUIManager gameUIManager;

    public float healthRegenRate = 15;
    bool takingDamage;
    float delayInHealthRegen;
    float delayToRegenrateHealth;
    bool isDead=false;

    float maxHealth;

    public bool IsDead {
        get
        {
            return isDead;
        }
    }

    public float CurrentPlayerHealth {
        get
        {
            return playerHealth;
        }
    }
    void Awake()
    {
        instance = this;
    }
	void Start () {

        gameUIManager = GameUIManager.instance;
        int currentLevel = DataManager.instance.CurrentLevel;

        maxHealth = playerHealth;
    }

    public void TakeDamage()
    {

        // Once dead, every hit is ignored, so PlayerDead is called a single time.
        if (isDead)
            return;

        takingDamage = true;

        // Health can end below zero: 100 with damage 15 drops to 10 and then to -5 on the seventh
        // hit, so the UI is sent 0 instead.
        if (playerHealth>0)
            playerHealth -= damage;

        if (playerHealth <= 0)
        {
            isDead = true;
            LevelManager.instance.PlayerDead();
            gameUIManager.HealthTextUpdate(0);
        }
        else
            gameUIManager.HealthTextUpdate(playerHealth);
    }

    public void TakeDamage(int damageAmount)
    {
        if (isDead)
            return;


        takingDamage = true;

        if (playerHealth > 0)
            playerHealth -= damageAmount;

        if (playerHealth <= 0)
        {
            isDead = true;
            LevelManager.instance.PlayerDead();
            gameUIManager.HealthTextUpdate(0);
        }
        else
            gameUIManager.HealthTextUpdate(playerHealth);

    }

    void RegenerateHealth()
    {
    }


}
