/*
 * Serializable save data for the player: settings, progress, coins and per-weapon stats, with
 * defaults set by field initializers.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerData {
    public bool userConsentTaken;
    public bool gdprStatus;

    public int tutorialLevel;

    public int chaptersUnlocked = 2;
    public int coins;

    public int selectedWeapon;

    /// <summary>
    /// Creates three null references only; this initializer builds no WeaponStats instances.
    /// </summary>
    public WeaponStats[] weaponStats = new WeaponStats[3];

    public bool[] missionComplete = new bool[5];

    public int totalHeadshot;
    public int totalKill;
 
    public int splashImageIndex;
    public int loadingImageIndex;

    public float volumeValue = 1;
    public float sensitivityValue = 0.5f;

    /// <summary>
    /// Three entries to match weaponStats and gunUnlockStatus, each starting at 0.5.
    /// </summary>
    public float[] weaponPower = new float[3]{ 0.5f , 0.5f ,0.5f};
    public bool[] gunUnlockStatus = new bool[3];
    public bool[] rewardAchievedStatus = new bool[6];
    public bool[] chapterUnlockStatus = new bool[4];
    /// <summary>
    /// Fixed length of 25, so star indexes must stay within 0 to 24.
    /// </summary>
    public int[] levelStars = new int[25];
    public int[] unlockedLevels = new int[5];
}

[System.Serializable]
public class LevelDetail {
    public int star;
    public int headshot;
    public int health;

    public LevelDetail(int star, int headshot, int health) {
        this.star = star;
        this.headshot = headshot;
        this.health = health;
    }
}

[System.Serializable]
public class WeaponStats {
    public int firePowerLevel;
    public int fireRateLevel;
    public int reloadTimeLevel;
    public int clipSizeLevel;

    public int totalPower = 100;
    public int currentPower = 50;

    /// <summary>
    /// Repeats the field initializer values, so a new instance starts with every level at 0,
    /// totalPower 100 and currentPower 50.
    /// </summary>
    public WeaponStats () {
        firePowerLevel = 0;
        fireRateLevel = 0;
        reloadTimeLevel = 0;
        clipSizeLevel = 0;
        totalPower = 100;
        currentPower = 50;
    }

}
