using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the player's saved progress and this run's choices, kept across scene loads. Awake sets
/// the static instance and loads the save; Start moves on from the splash to the menu.
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager instance;

    [Header("Sound clips")]
    public AudioClip clickSound;
    public AudioClip unlockSound;
    public AudioClip achivementSound;
    public AudioClip electricExplosionSound;

    [HideInInspector]
    public int splashImageIndex;
    [HideInInspector]
    public int loadingImageIndex;

    PlayerData playerData;
    AudioSource audioSrc;
    string savePath;

    int currentLevel;
    int selectedChapter;

    /// <summary>
    /// One row per level: zombies to kill (on the last level of a chapter, the three bosses too),
    /// headshots, health, reward coins, rage art uses and rage art reload seconds.
    /// </summary>
    int[,] levelTable = new int[,]
    {
        {  6, 1, 40,  50, 1, 20 }, // level 0
        {  8, 1, 45,  75, 1, 20 }, // level 1
        { 10, 2, 50, 100, 1, 20 }, // level 2
        { 12, 2, 55, 125, 1, 20 }, // level 3
        {  9, 3, 60, 150, 1, 20 }, // level 4
        {  8, 2, 45, 100, 1, 18 }, // level 5
        { 10, 2, 50, 125, 1, 18 }, // level 6
        { 12, 3, 55, 150, 1, 18 }, // level 7
        { 14, 3, 60, 175, 1, 18 }, // level 8
        { 11, 4, 65, 200, 1, 18 }, // level 9
        { 10, 3, 50, 150, 2, 16 }, // level 10
        { 12, 3, 55, 175, 2, 16 }, // level 11
        { 14, 4, 60, 200, 2, 16 }, // level 12
        { 16, 4, 65, 225, 2, 16 }, // level 13
        { 13, 5, 70, 250, 2, 16 }, // level 14
        { 12, 4, 55, 200, 2, 14 }, // level 15
        { 14, 4, 60, 225, 2, 14 }, // level 16
        { 16, 5, 65, 250, 2, 14 }, // level 17
        { 18, 5, 70, 275, 2, 14 }, // level 18
        { 15, 6, 75, 300, 2, 14 }, // level 19
        { 14, 5, 60, 250, 3, 12 }, // level 20
        { 16, 5, 65, 275, 3, 12 }, // level 21
        { 18, 6, 70, 300, 3, 12 }, // level 22
        { 20, 6, 75, 325, 3, 12 }, // level 23
        { 17, 7, 80, 350, 3, 12 }, // level 24
    };

    /// <summary>
    /// Per gun, the four stats in the order damage, fire rate, reload time, clip size: the value at
    /// step 0 and the change of each of the five steps.
    /// </summary>
    float[,] weaponBaseStats = new float[,] { { 10, 5, 2f, 12 }, { 14, 10, 2.5f, 30 }, { 18, 12, 2.5f, 40 } };
    float[,] weaponStatSteps = new float[,] { { 2, 1, -0.2f, 2 }, { 3, 1, -0.2f, 5 }, { 4, 2, -0.2f, 5 } };
    int[] upgradeCosts = new int[] { 100, 200, 300, 400, 500 };
    int[] weaponCosts = new int[] { 1500, 3000 };
    const int maxStatLevel = 5;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        audioSrc = GetComponent<AudioSource>();
        savePath = Path.Combine(Application.persistentDataPath, "playerData.json");
        LoadData();
    }

    void Start()
    {
        SceneManager.LoadSceneAsync(1);
    }

    void LoadData()
    {
        if (File.Exists(savePath))
        {
            playerData = JsonUtility.FromJson<PlayerData>(File.ReadAllText(savePath));
        }
        else
        {
            playerData = new PlayerData();
            for (int i = 0; i < playerData.weaponStats.Length; i++)
            {
                playerData.weaponStats[i] = new WeaponStats();
            }
            playerData.gunUnlockStatus[0] = true;
        }
        splashImageIndex = playerData.splashImageIndex;
        loadingImageIndex = playerData.loadingImageIndex;
    }

    public void SaveData()
    {
        playerData.splashImageIndex = splashImageIndex;
        playerData.loadingImageIndex = loadingImageIndex;
        File.WriteAllText(savePath, JsonUtility.ToJson(playerData));
    }

    public int CurrentLevel
    {
        get { return currentLevel; }
        set { currentLevel = value; }
    }

    public int SelectedChapter
    {
        get { return selectedChapter; }
        set { selectedChapter = value; }
    }

    public int SelectedWeapon
    {
        get { return playerData.selectedWeapon; }
        set { playerData.selectedWeapon = value; }
    }

    public int TutorialLevel
    {
        get { return playerData.tutorialLevel; }
        set { playerData.tutorialLevel = value; }
    }

    public int TotalCoins
    {
        get { return playerData.coins; }
        set { playerData.coins = value; }
    }

    public int TotalHeadshot
    {
        get { return playerData.totalHeadshot; }
        set { playerData.totalHeadshot = value; }
    }

    public int TotalKill
    {
        get { return playerData.totalKill; }
        set { playerData.totalKill = value; }
    }

    public int UnlockedChapters
    {
        get { return playerData.chaptersUnlocked; }
    }

    public float VolumeValue
    {
        get { return playerData.volumeValue; }
        set { playerData.volumeValue = value; }
    }

    public float SensitivityValue
    {
        get { return playerData.sensitivityValue; }
        set { playerData.sensitivityValue = value; }
    }

    public int GetUnlockedLevels(int chapter)
    {
        return playerData.unlockedLevels[chapter];
    }

    public bool IsMissionComplete(int chapter)
    {
        return playerData.missionComplete[chapter];
    }

    public int GetLevelStars(int level)
    {
        return playerData.levelStars[level];
    }

    public bool GetRewardAchievedStatus(int i)
    {
        return playerData.rewardAchievedStatus[i];
    }

    public void SetRewardAchievedStatus(int i)
    {
        playerData.rewardAchievedStatus[i] = true;
    }

    public bool IsGunUnlocked(int i)
    {
        return playerData.gunUnlockStatus[i];
    }

    public void GunUnlocked()
    {
        playerData.gunUnlockStatus[SelectedWeapon] = true;
    }

    /// <summary>
    /// i counts the guns that can be bought, so i = 0 is the price of gun 1.
    /// </summary>
    public int GetWeaponCost(int i)
    {
        return weaponCosts[i];
    }

    public WeaponStats GetWeaponStats()
    {
        return playerData.weaponStats[SelectedWeapon];
    }

    int[] GetStatLevels()
    {
        WeaponStats ws = GetWeaponStats();
        return new int[] { ws.firePowerLevel, ws.fireRateLevel, ws.reloadTimeLevel, ws.clipSizeLevel };
    }

    public float[] GetCurrentWeaponStatsValue()
    {
        int[] levels = GetStatLevels();
        float[] values = new float[4];
        for (int i = 0; i < 4; i++)
        {
            values[i] = (float)System.Math.Round(weaponBaseStats[SelectedWeapon, i] + weaponStatSteps[SelectedWeapon, i] * levels[i], 2);
        }
        return values;
    }

    /// <summary>
    /// Each step as the amount it improves the stat by; the reload time falls by its amount.
    /// </summary>
    public float[] GetWeaponUpdateValueChange()
    {
        float[] values = new float[4];
        for (int i = 0; i < 4; i++)
        {
            values[i] = System.Math.Abs(weaponStatSteps[SelectedWeapon, i]);
        }
        return values;
    }

    /// <summary>
    /// The cost of each stat's next step, or -1 once the stat has had its five steps.
    /// </summary>
    public int[] GetWeaponUpdateCost()
    {
        int[] levels = GetStatLevels();
        int[] costs = new int[4];
        for (int i = 0; i < 4; i++)
        {
            costs[i] = levels[i] < maxStatLevel ? upgradeCosts[levels[i]] * (SelectedWeapon + 1) : -1;
        }
        return costs;
    }

    public void SetWeaponUpdateStats(int stat)
    {
        WeaponStats ws = GetWeaponStats();
        switch (stat)
        {
            case 0:
                ws.firePowerLevel++;
                break;
            case 1:
                ws.fireRateLevel++;
                break;
            case 2:
                ws.reloadTimeLevel++;
                break;
            case 3:
                ws.clipSizeLevel++;
                break;
        }
    }

    /// <summary>
    /// Each upgrade adds 2.5% of totalPower; weaponPower holds the same share from 0 to 1.
    /// </summary>
    public void SetWeaponPower(int gun)
    {
        WeaponStats ws = playerData.weaponStats[gun];
        playerData.weaponPower[gun] += 0.025f;
        ws.currentPower = Mathf.RoundToInt(playerData.weaponPower[gun] * ws.totalPower);
    }

    public float GetWeaponPower(int gun)
    {
        return playerData.weaponPower[gun];
    }

    public LevelObjective GetLevelObjective()
    {
        return GetLevelObjective(CurrentLevel);
    }

    public LevelObjective GetLevelObjective(int level)
    {
        return new LevelObjective(levelTable[level, 0], levelTable[level, 1], levelTable[level, 2]);
    }

    public int GetLevelReward()
    {
        return GetLevelReward(CurrentLevel);
    }

    public int GetLevelReward(int level)
    {
        return levelTable[level, 3];
    }

    public RageArt GetLevelRageArt()
    {
        return new RageArt(levelTable[CurrentLevel, 4], levelTable[CurrentLevel, 5]);
    }

    /// <summary>
    /// Adds the coins and keeps the best stars. Winning the newest open level of a chapter opens
    /// the next one; winning the fifth completes the chapter's mission and opens the next chapter.
    /// </summary>
    public void UpdatePlayerData(int stars, int coins, bool complete)
    {
        playerData.coins += coins;
        if (stars > playerData.levelStars[CurrentLevel])
        {
            playerData.levelStars[CurrentLevel] = stars;
        }
        int chapter = CurrentLevel / 5;
        int level = CurrentLevel % 5;
        if (complete && level == playerData.unlockedLevels[chapter])
        {
            if (level < 4)
            {
                playerData.unlockedLevels[chapter]++;
            }
            else
            {
                playerData.missionComplete[chapter] = true;
                if (playerData.chaptersUnlocked < chapter + 2 && chapter + 2 <= playerData.missionComplete.Length)
                {
                    playerData.chaptersUnlocked = chapter + 2;
                }
            }
        }
        SaveData();
    }

    public void ClickSound()
    {
        audioSrc.PlayOneShot(clickSound);
    }

    public void UnlockSound()
    {
        audioSrc.PlayOneShot(unlockSound);
    }

    public void AchivementSound()
    {
        audioSrc.PlayOneShot(achivementSound);
    }

    public void ElectricExplosionSound()
    {
        audioSrc.PlayOneShot(electricExplosionSound);
    }

    public void ShowAd(int slot, float delay = 0)
    {
        StartCoroutine(ShowAdAfter(slot, delay));
    }

    IEnumerator ShowAdAfter(int slot, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        Advertisement.Show("slot" + slot);
    }
}
