/*
 * Drives the in-level HUD and its popups. Start caches the singletons, fills the objective texts
 * and opens either the tutorial or the dialogue panel; Update then recharges the rage-art meter
 * once the tutorial is done. Gameplay scripts call the public hooks for headshots, floating text,
 * damage, health and ammo, which keep the counts behind the objective badges and, at level end,
 * the star and coin totals. Panels fade through CanvasGroup alpha coroutines, and each scene
 * change restores time scale and volume before LoadLevel shows the loading panel. Several fade
 * coroutines write the shared fadeInGroup and fadeOutGroup fields.
 */
using ProBuilder2.Common;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameUIManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake to the most recently awakened manager; other scripts reach the HUD through
    /// it.
    /// </summary>
    public static GameUIManager instance;

    public GameObject tutorialPanel;
    public GameObject pauseButton;

    [Header("Sound Clip")]
    public AudioClip coinCollect;
    public AudioClip starCollect;
    public AudioClip headShotSound;

    [Header("Dialouge Panel")]
    [SerializeField] GameObject dialougePanel;
    [SerializeField] TextMeshProUGUI dialougeText;

    [Header("Gameplay")]
    [SerializeField] private GameObject objectiveCompleteBadge;
    [SerializeField] private GameObject rageArtObject;
    [SerializeField] private GameObject shootButton;
    [SerializeField] private Button autoFireButton;
    [SerializeField] private TextMeshProUGUI rageArtValue;
    public GameObject canvas;
    public GameObject playerHurtPanel;
    /// <summary>
    /// Index 0 is the normal crosshair, 1 the enemy-in-sight one and 2 the shooting overlay, as
    /// EnemyInSight and Shooting use them.
    /// </summary>
    public Image[] crosshair;
    public TextMeshProUGUI txt_health_percentage;
    public GameObject[] weapon_images;
    public TextMeshProUGUI txt_clip_size;
    public GameObject headshot_medal;

    [Header("Level Pause")]
    public GameObject pause_panel;
    /// <summary>
    /// Index 0 is the kill objective, 1 the headshot objective and 2 the health objective; child 0
    /// of each holds its label.
    /// </summary>
    public Image[] levelObjectives_bg;

    [Header("Level Complete")]
    public GameObject level_complete_panel;
    public GameObject level_complete_button;
    /// <summary>
    /// Entries 0 to stars-1 are enabled at level end, so at least three are needed.
    /// </summary>
    public Image[] stars_images;
    public TextMeshProUGUI coins_text;

    [Header("Level Failed")]
    public GameObject level_failed_panel;
    public GameObject level_failed_button;
    public GameObject blood_effect_image;

    [Header("Loading")]
    public GameObject loading_panel;
    [Header("Sprites")]
    [SerializeField] Sprite objectiveComplete_sprite;
    [SerializeField] Sprite objectivePending_sprite;
    /// <summary>
    /// In these sprite pairs, index 0 is the spent or recharging look and index 1 the ready look.
    /// </summary>
    [SerializeField] Sprite[] rageButtonSprites;
    [SerializeField] Sprite[] rageArtSprites;
    /// <summary>
    /// Index 0 is shown when auto fire is off and index 1 when it is on.
    /// </summary>
    [SerializeField] Sprite[] autoFireSprites;


    int[,] objectives = new int[,]
    {
        {1,40},
        {1,45},
        {2,50},
        {2,60},
        {3,70},
        {3,70},
        {4,70},
        {4,70},
        {5,80},
        {5,80}
    };
    [HideInInspector]
    public bool aimImageActive, shootImageActive;
    GunScript gunScript;
    DataManager dataManager;

    AudioSource audioSrc;

    /// <summary>
    /// Seconds between coin-counter steps; letterPause is the extra delay per typed dialogue
    /// letter.
    /// </summary>
    float delayInCounter = 0.01f;
    float letterPause = 0.025f;
    string floatingTextTag = "FloatingText";
    /// <summary>
    /// Holds the headshot medal coroutine so a new headshot can stop it and restart the display.
    /// </summary>
    Coroutine last_routine;
    Coroutine last_canvas_routine;
    AsyncOperation async;

    bool killZombieObjectiveComplete;
    bool headShotObjectiveComplete;
    /// <summary>
    /// Becomes true once the meter has recharged, so the ready branch in CheckForRageRate runs once
    /// per charge.
    /// </summary>
    bool canRageArt;
    bool is_routine_running;
    bool is_canvas_routine_running;
    bool is_attacked;
    bool right_attack;
    bool left_attack;
    bool isAutoFire;
    bool isPaused;
    bool isTutorialComplete;
    bool destinationUpdated;
    /// <summary>
    /// Time.time at Start or at the last rage use; the recharge is measured from it.
    /// </summary>
    float rageDelayStartTime;
    /// <summary>
    /// Uses spent this level; the counter text shows rageArt.maxNumber minus this value.
    /// </summary>
    int rageArtCount;
    int maxCoins;
    /// <summary>
    /// Running value shown while coins count up; it starts at 0 and climbs by 10.
    /// </summary>
    int counter;
    /// <summary>
    /// Counts coin steps so the coin sound plays on every second step.
    /// </summary>
    int coinSoundCounter;
    int headshotCount;
    int killsCount;
    int dialougeMessageCount;
    string[] dialougeMessages;
    Image rageImage;
    RageArt rageArt;

    LevelManager levelManager;
    LevelObjective levelObjective;
    ObjectPooler objectPooler;

    CanvasGroup fadeInGroup;
    CanvasGroup fadeOutGroup;

    Coroutine lastRoutine;

    /// <summary>
    /// Set by ShowLevelCompletePanel and read by FadeInLevelComplete to decide which star pairs to
    /// reveal.
    /// </summary>
    bool levelCompletionStar, headShotStar, healthStar;

    void Awake()
    {
        // Awake runs before any Start, so scripts reading GameUIManager.instance in their Start
        // find it set.
        instance = this;
    }

    void Start()
    {
        // The singletons are read in Start, after their own Awake methods have assigned them.
        dataManager = DataManager.instance;
        audioSrc = GetComponent<AudioSource>();
        objectPooler = GetComponent<ObjectPooler>();
        gunScript = GunScript.instance;
        levelManager = LevelManager.instance;
        rageImage = rageArtObject.GetComponent<Image>();
        rageArt = dataManager.GetLevelRageArt();
        rageDelayStartTime = Time.time;
        // rageArtCount is still 0 here, so the text shows the full allowance, e.g. maxNumber 3
        // shows "3".
        rageArtValue.text = (rageArt.maxNumber - rageArtCount).ToString();
        // SelectedWeapon is used directly as an index, so it must be within weapon_images.
        weapon_images[DataManager.instance.SelectedWeapon].SetActive(true);  // active weapon in the gameplay.
        AudioListener.volume = DataManager.instance.VolumeValue;
        UpdateClipSize(gunScript.MaxAmmo);
        SetMissionObjectives();
        // The tutorial check runs last, after the objectives are in place.
        ShowTutorialLevel();
    }

    private void Update()
    {
        // The rage meter stays frozen until the tutorial has finished.
        if (isTutorialComplete)
        {
            CheckForRageRate();
        }
    }

    public void OnDialougePanel()
    {
        // UpdatePlayerDestination guards with destinationUpdated, so repeated calls move the
        // player only once.
        StartCoroutine(UpdatePlayerDestination());
    }

    public void OnAutoFire()
    {
        // The sprite is picked from the state before the toggle: turning auto fire off shows index
        // 0, turning it on shows index 1.
        if (isAutoFire)
        {
            autoFireButton.GetComponent<Image>().sprite = autoFireSprites[0];
        }
        else
        {
            autoFireButton.GetComponent<Image>().sprite = autoFireSprites[1];
        }
        isAutoFire = !isAutoFire;
        // Re-reads the gun singleton rather than relying on the reference cached in Start.
        gunScript = GunScript.instance;
        gunScript.AutoFire = isAutoFire;
        // Clearing IsShooting stops the gun from keeping on firing once auto fire ends, and the
        // manual shoot button comes back at the same time.
        if (!isAutoFire)
        {
            gunScript.IsShooting = false;
        }
        shootButton.SetActive(!isAutoFire);
    }

    public void OnRageArt()
    {
        // Disables the button and restarts the recharge clock; CheckForRageRate re-enables it
        // after timeToReload. With maxNumber 3, the first use leaves the text at "2".
        levelManager.KillAreaZombies();
        rageArtObject.transform.GetChild(0).GetComponent<Button>().interactable = false;
        rageArtObject.transform.GetChild(0).GetComponent<Image>().sprite = rageButtonSprites[0];
        rageImage.sprite = rageArtSprites[0];
        canRageArt = false;
        rageDelayStartTime = Time.time;
        rageArtCount++;
        rageArtValue.text = (rageArt.maxNumber - rageArtCount).ToString();
    }

    public void SetMissionObjectives()
    {
        levelObjective = dataManager.GetLevelObjective(); // store current level objectives count {1,40};

        // The label order here matches the indices CheckObjectivesStatus colours.
        levelObjectives_bg[0].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Kill " + levelObjective.zombieCount + " zombies.";  //set zombie count objective
        levelObjectives_bg[1].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Get atleast " + levelObjective.headShot + " headshots.";  //set headshot count objective
        levelObjectives_bg[2].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Complete mission with atleast " + levelObjective.health + " health.";  //set player health objective
    }

    public void ShowBloodEffect()
    {
        blood_effect_image.SetActive(true);
    }

    /// <summary>
    /// Shows exactly one of crosshair 0 and 1.
    /// </summary>
    public void EnemyInSight(bool state)
    {
        if (state)
        {
            // enemy in sight
            crosshair[0].enabled = false;
            crosshair[1].enabled = true;
        }
        else
        {
            crosshair[0].enabled = true;
            crosshair[1].enabled = false;
        }
    }

    public void Shooting(bool state)
    {
        crosshair[2].enabled = state;
    }

    /// <summary>
    /// isPaused is set before the fade starts, because the pause fade only keeps running and
    /// freezes time while it stays true.
    /// </summary>
    public void Pause()
    {
        DataManager.instance.ShowAd(4, 1);
        isPaused = true;
        ClickSound();
        CheckObjectivesStatus(); // check if objectives are completed or not...
        // Time.timeScale and volume drop to zero only after this fade completes.
        StartCoroutine(FadeIn(pause_panel, true));// fadein pause panel or transition.
    }

    /// <summary>
    /// Clearing isPaused stops a pause fade still in progress before it freezes time.
    /// </summary>
    public void Resume()
    {
        isPaused = false;
        AudioListener.volume = 1;
        // Time scale must be back to 1 before FadeOut, whose WaitForSeconds uses scaled time and
        // never finishes at scale 0.
        Time.timeScale = 1;
        ClickSound();
        StartCoroutine(FadeOut(pause_panel));
    }

    /// <summary>
    /// Time scale is restored first so the loading fade and LoadLevel's waits can run.
    /// </summary>
    public void Restart()
    {
        isPaused = false;
        AudioListener.volume = 1;
        Time.timeScale = 1;
        ClickSound();
        loading_panel.SetActive(true);
        StartCoroutine(LoadLevel(SceneManager.GetActiveScene().buildIndex));//loading level with current index.
    }

    public void SelectionScene()
    {
        // A quit is reported to analytics only when leaving from the pause menu; the level is sent
        // 1-based.
        if (isPaused)
        {
            MyAnalytics.LevelQuit(DataManager.instance.CurrentLevel + 1);
        }
        isPaused = false;
        AudioListener.volume = 1;
        Time.timeScale = 1;
        ClickSound();
        loading_panel.SetActive(true);

        // Data is saved before the scene load begins.
        DataManager.instance.SaveData();
        StartCoroutine(LoadLevel(1));// load level, having index 1 with a transition
    }

    public void LevelQuit()
    {
        MyAnalytics.LevelQuit(DataManager.instance.CurrentLevel + 1);
        isPaused = false;
        AudioListener.volume = 1;
        Time.timeScale = 1;
        ClickSound();
        loading_panel.SetActive(true);
        dataManager.SaveData();
        StartCoroutine(LoadLevel(1));
    }

    /// <summary>
    /// Coins are 100 plus 5 per kill, 10 per headshot and the level reward: 20 kills, 4 headshots
    /// and a 50 reward give 100+100+40+50 = 290. Stars start at 1 and add one each for the headshot
    /// and health objectives, e.g. 4 headshots against 3 and health 60 against 70 give 2 stars.
    /// </summary>
    public void ShowLevelCompletePanel(float health , int enemiesKill)
    {
        // Advancing TutorialLevel past 0 makes ShowTutorialLevel skip the tutorial on later loads.
        if(DataManager.instance.CurrentLevel == 0 && DataManager.instance.TutorialLevel == 0)
        {
            DataManager.instance.TutorialLevel++;
        }
        // Stops the gun so it does not keep firing behind the popup.
        gunScript.AutoFire = false;
        gunScript.IsShooting = false;
        MyAnalytics.LevelComplete(DataManager.instance.CurrentLevel + 1);
        LevelObjective levelObjective = DataManager.instance.GetLevelObjective(DataManager.instance.CurrentLevel);
        int coins = 100 + (enemiesKill * 5);
        coins += headshotCount * 10;
        coins += DataManager.instance.GetLevelReward();
        maxCoins = coins;
        DataManager.instance.TotalHeadshot += headshotCount;
        DataManager.instance.TotalKill += enemiesKill;

        int stars = 1; //at leat 1.. when level complete

        levelCompletionStar = true;

        if(headshotCount >= levelObjective.headShot)
        {
            headShotStar = true;
            stars++;
        }

        if (health >= levelObjective.health)
        {
            healthStar = true;
            stars++;
        }
        for (int i = 0; i < stars; i++)
        {
            stars_images[i].enabled = true;
        }
        // The computed coin total is stored in maxCoins, which CoinsCounter counts up to.
        DataManager.instance.UpdatePlayerData(stars, maxCoins, true);
        StartCoroutine(FadeInLevelComplete(level_complete_panel, stars, coins)); //fade transition of the level-complete popup.
    }

    public void ShowLevelFailedPanel()
    {
        // The label is forced to 0% because HealthTextUpdate may not have shown a final value.
        txt_health_percentage.text = "0%";
        MyAnalytics.LevelFail(DataManager.instance.CurrentLevel + 1);
        StartCoroutine(FadeIn(level_failed_panel));
        // Invoke uses scaled time, so the button appears after one second only while time is
        // running.
        Invoke(nameof(ShowLevelFailedButton), 1f);
    }

    public void ShowLevelFailedButton()
    {
        level_failed_button.SetActive(true);
    }

    public void Reload()
    {
        gunScript = GunScript.instance;
        // Requests that arrive during a reload are ignored.
        if (!gunScript.IsReloading)
        {
            gunScript.ReloadGun();
        }
    }

    public void UpdateClipSize(int amount)
    {
        txt_clip_size.text = amount.ToString();  // to update the rest of ammo after shooting and reload.
    }

    public void ShowLevelObjective(string[] objectives)
    {
        for (int i = 0; i < objectives.Length; i++)
        {
        }
    }

    public void HeadshotMedal()
    {
        headshotCount++;
        audioSrc.PlayOneShot(headShotSound);
        // Stopping the running medal timer gives the new headshot a full 0.5 s display instead of
        // being hidden early by the old one.
        if (is_routine_running)
        {
            StopCoroutine(last_routine);
        }
        last_routine = StartCoroutine(nameof(ShowHeadshotMedal));
        // The flag makes the headshot badge appear only once per level.
        if (headshotCount >= levelObjective.headShot && !headShotObjectiveComplete)
        {
            headShotObjectiveComplete = true;
            StartCoroutine(ShowObjectiveCompleteBadge("GET ATLEAST " + levelObjective.headShot + " HEADSHOTS."));
        }
    }

    public void OnPlayerDamage(int direction)
    {
        is_attacked = true;
        // direction 1 or 2 picks hurt-panel child direction-1 as the side indicator.
        StartCoroutine(FadeIn(playerHurtPanel, 0.5f, direction));
    }

    /// <summary>
    /// Argument i selects which of the three children of the pooled text is shown; the others are
    /// hidden so a reused object drops its earlier choice.
    /// </summary>
    public void CreateFloatingText(int i, Vector3 location)
    {
        GameObject go = objectPooler.GetPooledObject(floatingTextTag);

        Vector2 screenPosition = Camera.main.WorldToScreenPoint(location);

        // worldPositionStays false keeps the pooled object's local values under the canvas.
        go.transform.SetParent(canvas.transform, false);
        go.transform.position = screenPosition;
        for (int j = 0; j < 3; j++)
        {
            if (i == j)
            {
                go.transform.GetChild(j).gameObject.SetActive(true);
            }
            else
            {
                go.transform.GetChild(j).gameObject.SetActive(false);
            }
        }

        go.SetActive(true);
        // The kill objective is checked here, so its badge appears with the first floating text
        // after TargetDownCount reaches the goal.
        if (levelManager.TargetDownCount >= levelObjective.zombieCount && !killZombieObjectiveComplete)
        {
            killZombieObjectiveComplete = true;
            StartCoroutine(ShowObjectiveCompleteBadge("KILL " + levelObjective.zombieCount + " ZOMBIES."));
        }
    }

    public void OnShootDown()
    {
        if(gunScript != GunScript.instance)
        {
            gunScript = GunScript.instance;
        }
        // During the tutorial's shoot step, pressing shoot closes the tutorial one second later.
        if (DataManager.instance.TutorialLevel == 0 && shootImageActive)
        {
            Invoke(nameof(DisableShootAnimation), 1.0f);
        }
        if (!gunScript.IsShooting)
        {
            gunScript.IsShooting = true;
        }
    }

    public void OnShootUp()
    {
        if (gunScript != GunScript.instance)
        {
            gunScript = GunScript.instance;
        }
        if (gunScript.IsShooting)
        {
            gunScript.IsShooting = false;
        }
    }
#region |-- HealthStatus --|
    public void HealthTextUpdate(float current_health)
    {
        // Values above 100 are ignored and the previous text stays; negatives show 0%; 57.5 shows
        // "57.5%".
        if (current_health > 100)
        {
            return;
        }
        if (current_health < 0)
        {
            txt_health_percentage.text = "0%";
            return;
        }

        txt_health_percentage.text = current_health + "%";
    }
#endregion
    /// <summary>
    /// Moves the tutorial from the aim hint (child 0) to the shoot hint (child 1); shootImageActive
    /// lets OnShootDown finish the tutorial.
    /// </summary>
    public void DisableAimAnimation()
    {
        tutorialPanel.transform.GetChild(0).gameObject.SetActive(false);
        shootImageActive = true;
        aimImageActive = false;
        tutorialPanel.transform.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Closes the tutorial and, on the first run, opens the dialogue; isTutorialComplete lets
    /// Update start the rage meter.
    /// </summary>
    public void DisableShootAnimation()
    {
        shootImageActive = false;
        tutorialPanel.transform.GetChild(1).gameObject.SetActive(false);
        tutorialPanel.SetActive(false);
        if (DataManager.instance.TutorialLevel == 0)
        {
            StartCoroutine(FadeIn(dialougePanel));
            OnDialougePanel();
        }
        isTutorialComplete = true;
    }

    /// <summary>
    /// With timeToReload 10, 4 s after a use the fill is 0.4; at 10 s the button becomes usable and
    /// canRageArt stops this branch from repeating. Later frames fall to the else branch, where
    /// Image clamps fill above 1 to full. Once every use is spent, the meter and button are reset
    /// once, guarded by fillAmount.
    /// </summary>
    void CheckForRageRate()
    {
        if (rageArt.maxNumber != rageArtCount)
        {
            if (Time.time - rageDelayStartTime >= rageArt.timeToReload && !canRageArt)
            {
                rageImage.sprite = rageArtSprites[1];
                rageArtObject.transform.GetChild(0).GetComponent<Button>().interactable = true;
                rageArtObject.transform.GetChild(0).GetComponent<Image>().sprite = rageButtonSprites[1];
                canRageArt = true;
            }
            else
            {
                rageImage.fillAmount = (Time.time - rageDelayStartTime) / rageArt.timeToReload;
            }
        }
        else if (rageImage.fillAmount != 0)
        {
            rageArtObject.transform.GetChild(0).GetComponent<Image>().sprite = rageButtonSprites[0];
            rageArtObject.transform.GetChild(0).GetComponent<Button>().interactable = false;
            rageImage.fillAmount = 0f;
        }
    }

    void ShowTutorialLevel()
    {
        // TutorialLevel 0 means the tutorial is still pending; the pause button stays hidden
        // during it.
        if(DataManager.instance.TutorialLevel == 0)
        {
            pauseButton.SetActive(false);
            tutorialPanel.SetActive(true);
            aimImageActive = true;
            tutorialPanel.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            isTutorialComplete = true;
            StartCoroutine(FadeIn(dialougePanel));
            OnDialougePanel();
        }
    }

    void CheckObjectivesStatus()
    {
        // Kill and headshot counts only rise, so those badges only turn complete; health can fall,
        // so its badge is also reset to pending.
        if(levelManager.TargetDownCount >= levelObjective.zombieCount)
        {
            levelObjectives_bg[0].sprite = objectiveComplete_sprite;
        }
        if(headshotCount >= levelObjective.headShot)
        {
            levelObjectives_bg[1].sprite = objectiveComplete_sprite;
        }
        if(PlayerHealth.instance.CurrentPlayerHealth >= levelObjective.health)
        {
            levelObjectives_bg[2].sprite = objectiveComplete_sprite;
        }
        else
        {
            levelObjectives_bg[2].sprite = objectivePending_sprite;
        }
    }

    void ClickSound() // to create click sound everytime a button is pressed.
    {
        dataManager.ClickSound();
    }

    IEnumerator TypeText(GameObject obj, string message)
    {
        // Each letter waits one frame and then letterPause seconds, so a letter takes at least one
        // frame plus 0.025 s.
        dialougeText.text = string.Empty;

        foreach (char letter in message.ToCharArray())
        {
            if (!obj.activeSelf)
            {
                yield return null;
            }
            dialougeText.text += letter;
            yield return 0;
            yield return new WaitForSeconds(letterPause);
        }
        lastRoutine = null;
    }

    /// <summary>
    /// Alpha rises 0.1 every 0.02 s, so from 0 a fade takes about ten steps; this overload uses a
    /// local group rather than the shared field.
    /// </summary>
    IEnumerator FadeIn(GameObject obj)
    {
        obj.SetActive(true);
        CanvasGroup fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
    }

    /// <summary>
    /// After the fade, each earned star reveals a pair of children under panel child 1 ((1,0),
    /// (3,2), (5,4)) with a sound, one second apart, before the coin count starts.
    /// </summary>
    IEnumerator FadeInLevelComplete(GameObject obj,int stars, int coins)
    {
        obj.SetActive(true);
        fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.02f);
        }

        if (levelCompletionStar)
        {
            level_complete_panel.transform.GetChild(1).transform.GetChild(1).gameObject.SetActive(true); //show star-1
            audioSrc.PlayOneShot(starCollect);
            level_complete_panel.transform.GetChild(1).transform.GetChild(0).gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
        }

        if (headShotStar)
        {
            level_complete_panel.transform.GetChild(1).transform.GetChild(3).gameObject.SetActive(true);//show star-2
            audioSrc.PlayOneShot(starCollect);
            level_complete_panel.transform.GetChild(1).transform.GetChild(2).gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
        }

        if (healthStar)
        {
            level_complete_panel.transform.GetChild(1).transform.GetChild(5).gameObject.SetActive(true);//show star-3
            audioSrc.PlayOneShot(starCollect);
            level_complete_panel.transform.GetChild(1).transform.GetChild(4).gameObject.SetActive(true);
            yield return new WaitForSeconds(1f);
        }

        StartCoroutine(CoinsCounter());
    }

    /// <summary>
    /// The bool is not read. The overload only exists so pausing also freezes time and mutes audio
    /// after the fade; leaving the pause panel during the fade ends it without either.
    /// </summary>
    IEnumerator FadeIn(GameObject obj, bool isPaused)
    {
        obj.SetActive(true);
        fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1 && this.isPaused)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
        if (!this.isPaused)
            yield break;
        Time.timeScale = 0;
        AudioListener.volume = 0;
    }

    /// <summary>
    /// is_attacked is cleared as soon as the indicator is shown. After the fade and the delay, only
    /// the direction-1 or direction-2 indicator is hidden, then the whole panel fades out.
    /// </summary>
    IEnumerator FadeIn(GameObject obj, float delay, int direction)
    {
        is_attacked = false;
        obj.SetActive(true);
        playerHurtPanel.transform.GetChild(direction - 1).gameObject.SetActive(true);
        fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
        yield return new WaitForSeconds(delay);

        if (direction == 1)
        {
            playerHurtPanel.transform.GetChild(0).gameObject.SetActive(false);
        }
        else if (direction == 2)
        {
            playerHurtPanel.transform.GetChild(1).gameObject.SetActive(false);
        }
        StartCoroutine(FadeOut(playerHurtPanel));
    }

    /// <summary>
    /// Alpha falls 0.1 every 0.02 s and the object is deactivated at the end, ready for the next
    /// FadeIn.
    /// </summary>
    IEnumerator FadeOut(GameObject obj)
    {
        fadeOutGroup = obj.GetComponent<CanvasGroup>();
        while (fadeOutGroup.alpha > 0)
        {
            fadeOutGroup.alpha -= 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
        obj.SetActive(false);
    }

    /// <summary>
    /// After 1.5 s the failed button appears and time is frozen.
    /// </summary>
    IEnumerator ShowFailedBottomBar()
    {
        yield return new WaitForSeconds(1.5f);
        DataManager.instance.ShowAd(3);
        level_failed_button.SetActive(true);
        Time.timeScale = 0;
    }

    /// <summary>
    /// is_routine_running tells HeadshotMedal that a medal timer is live and must be stopped first.
    /// </summary>
    IEnumerator ShowHeadshotMedal()
    {
        dataManager.AchivementSound();
        is_routine_running = true;
        headshot_medal.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        headshot_medal.SetActive(false);
        is_routine_running = false;
    }

    /// <summary>
    /// The count rises 10 per step, so with maxCoins 295 it shows 10 through 300 and then the last
    /// line corrects it to 295.
    /// </summary>
    IEnumerator CoinsCounter()
    {
        yield return new WaitForSeconds(0.5f);
        while (counter < maxCoins)
        {
            counter+= 10;
            coinSoundCounter++;

            if (coinSoundCounter >= 2)
            {
                audioSrc.PlayOneShot(coinCollect);
                coinSoundCounter = 0;
            }
            coins_text.text = counter.ToString(); //showing coins.
            yield return new WaitForSeconds(delayInCounter);
        }
        DataManager.instance.ShowAd(2);
        coins_text.text = maxCoins.ToString();
        level_complete_button.SetActive(true);
        yield return null;
    }

    /// <summary>
    /// One second after a hit, the side indicator for i is hidden if its attack flag is still set.
    /// </summary>
    IEnumerator CheckAttack(int i)
    {
        yield return new WaitForSeconds(1);
        if (i == 1 && right_attack)
        {
            playerHurtPanel.transform.GetChild(0).gameObject.SetActive(false);
            right_attack = false;
        }
        else if (i == 2 && left_attack)
        {
            playerHurtPanel.transform.GetChild(1).gameObject.SetActive(false);
            left_attack = false;
        }
        yield return new WaitForSeconds(1);
        if (!is_attacked)
        {
        }
    }

    /// <summary>
    /// The badge text is replaced on each call, and the badge hides after three seconds.
    /// </summary>
    IEnumerator ShowObjectiveCompleteBadge(string text)
    {
        dataManager.AchivementSound();
        objectiveCompleteBadge.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = text;
        objectiveCompleteBadge.SetActive(true);
        yield return new WaitForSeconds(3);
        objectiveCompleteBadge.SetActive(false);
    }

    IEnumerator UpdatePlayerDestination()
    {
        if (!destinationUpdated)
        {
            // The flag is set before the wait, so calls during the two seconds do not schedule a
            // second update.
            destinationUpdated = true;
            yield return new WaitForSeconds(2);
            DestinationController.instance.UpdateDestination();
        }
    }

    IEnumerator LoadLevel(int i)
    {
        // Audio stays muted during the load; the next scene's Start sets its own volume.
        AudioListener.volume = 0; 

        StartCoroutine(FadeIn(loading_panel));
        yield return new WaitForSeconds(1);
        DataManager.instance.ShowAd(5);
        async = SceneManager.LoadSceneAsync(i);
        // With activation held back, Unity stops progress at 0.9; activation is allowed once it
        // gets there so the scene can finish loading.
        async.allowSceneActivation = false;

        while (!async.isDone)
        {
            if (async.progress == 0.9f)
            {
                async.allowSceneActivation = true;
            }
            yield return null;
        }
        yield return null;
    }
}
