/*
 * Drives the pre-game menu: chapter and mission choice, weapon preview, buying, upgrading and
 * equipping, the settings sliders, a reward panel and a scripted first-run tutorial. Lasting state
 * such as coins, the equipped weapon, the chosen chapter, the current level and tutorial progress
 * lives in DataManager, which the handlers read, change and then save. This component keeps only
 * UI state, such as which tab, chapter or stat row is selected. UI buttons call the public
 * handlers, which swap sprites, toggle children found by fixed child index, and start coroutines
 * for fades, coin counts and async scene loading.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Child objects are reached by fixed child index throughout, so reordering children in the scene
/// hierarchy changes which object each line touches.
/// </summary>
public class SelectionUIManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the component that woke most recently, so other scripts can reach the menu
    /// without holding a reference.
    /// </summary>
    public static SelectionUIManager instance;

    public string privacyPolicyLink = string.Empty;
    [SerializeField]
    private GameObject mission_objective_panel;
    [SerializeField]
    private GameObject dialouge_panel;
    [SerializeField]
    private TextMeshProUGUI
        coin_text;

    [Header("Reward Panel")]
    [SerializeField]
    private GameObject reward_panel;
    [SerializeField]
    private Button rewardButton;
    [SerializeField]
    private Button rewardCloseButton;

    [Header("Side Panel")]
    [SerializeField]
    private GameObject side_panel;
    [SerializeField]
    private TextMeshProUGUI
        sidePanel_weaponName_text;
    [SerializeField]
    private TextMeshProUGUI
        totalPower_text;
    [SerializeField]
    private TextMeshProUGUI
        currentPower_text;
    [SerializeField]
    private GameObject[]
        weapons_Image;
    [SerializeField]
    private Image[]
        sidepanel_weapon_bar_Images;

    [Header("Mission Panel")]
    [SerializeField]
    private GameObject mission_panel;
    [SerializeField]
    private ScrollRect missionScrollRect;
    [SerializeField]
    private RectTransform missionContent;
    [SerializeField]
    private Image
        chapter_detail;
    [SerializeField]
    private TextMeshProUGUI
        levelNumber_text;
    [SerializeField]
    private TextMeshProUGUI
        chapterName_text;
    [SerializeField]
    private Image[]
        star_image;
    [SerializeField]
    private GameObject
        play_button;
    [SerializeField]
    private GameObject[]
        chapter_buttons;
    [SerializeField]
    private GameObject[]
        chapter_missions;

    [Header("Weapon Panel")]
    [SerializeField]
    private GameObject weapon_panel;
    [SerializeField]
    private GameObject weapon_stats_panel;
    [SerializeField]
    private GameObject weapon_stats_obj;
    [SerializeField]
    private GameObject upgrade_button;
    [SerializeField]
    private GameObject equip_button;
    [SerializeField]
    private GameObject buy_button;
    [SerializeField]
    private Image
        lock_image;
    [SerializeField]
    private Image[]
        weapons_images;
    [SerializeField]
    private TextMeshProUGUI
        weaponName_text;
    [SerializeField]
    private TextMeshProUGUI
        weaponNumber_text;
    [SerializeField]
    private TextMeshProUGUI
        weaponTotalPower_text;
    [SerializeField]
    private TextMeshProUGUI
        weaponCurrentPower_text;
    [SerializeField]
    private Image[]
        weapon_bar_Images;
    [SerializeField]
    private GameObject[]
        weapons_list;

    [Header("Settings Panel")]
    [SerializeField]
    private GameObject setting_panel;
    [SerializeField]
    private Slider
        volume_slider;
    [SerializeField]
    private Slider
        sensitivity_slider;
    [SerializeField]
    private TextMeshProUGUI
        volume_slider_text;
    [SerializeField]
    private TextMeshProUGUI
        sensitivity_slider_text;
    [SerializeField]
    private Button settingsCloseButton;

    [Header("Sprites")]
    [SerializeField]
    private Sprite[]
    chapter_buttons_sprites;
    [SerializeField]
    private Sprite[]
        levels_sprites;
    [SerializeField]
    private Sprite[]
        update_bar_sprite;
    [SerializeField]
    private Sprite[]
        update_progress_bar_sprite;
    [SerializeField]
    private Sprite[]
        mission_button_sprite;
    [SerializeField]
    private Sprite[]
        weapon_button_sprite;
    [SerializeField]
    private Sprite mission_unlock_sprite;
    [SerializeField]
    private Sprite mission_complete_sprite;

    [Header("Tutorial Block Panel")]
    [SerializeField]
    private GameObject sidePanelBlock;
    [SerializeField]
    private GameObject sidePanelBlock1;
    [SerializeField]
    private GameObject weaponIntroductionBlockPanel;
    [SerializeField]
    private GameObject weaponSelectionIntroductionBlockPanel;
    [SerializeField]
    private GameObject missionSelectionIntroductionBlockPanel;
    [SerializeField]
    private GameObject chapterSelectionIntroductionBlockPanel;
    [SerializeField]
    private GameObject levelSelectionIntroductionBlockPanel;
    [SerializeField]
    private GameObject playButtonIntroductionBlockPanel;
    [SerializeField]
    private GameObject selectWeaponIntroductionBlockPanel;
    [SerializeField]
    private GameObject equipButtonIntroductionPanel;

    [SerializeField]
    private GameObject bottomBar;
    [SerializeField]
    private GameObject topBar;

    [SerializeField]
    private GameObject weaponButtonBlockPanel;
    [SerializeField]
    private GameObject weaponUpgradeBlockPanel;
    [SerializeField]
    private GameObject weaponUpgradeButtonBlockPanel;

    [SerializeField]
    private GameObject loadingPanel;

    /// <summary>
    /// The weapon last clicked in the list. It becomes DataManager.SelectedWeapon only on equip or
    /// purchase.
    /// </summary>
    private int selectedWeapon = 0;
    private int unlockedChapters = 1;
    private int unlockedLevels = 1;
    private int levelStars = 0;
    /// <summary>
    /// Index 0 to 3 of the stat row, labelled DMG, BLT, SEC or RND, whose upgrade button is
    /// currently shown.
    /// </summary>
    private int selectedUpdateBar = 0;

    /// <summary>
    /// Copied from weaponStatsUpdateCost for the selected row. OnUpgradeClick charges this amount.
    /// </summary>
    private int upgradeCost = 0;
    /// <summary>
    /// Price of the locked weapon last clicked, which OnBuyWeapon compares against TotalCoins.
    /// </summary>
    private int weaponCost = 0;

    private float volumeValue;
    private float sensitivityValue;
    private float fillAmount = 0f;

    private bool isSettingPanelActive = false;
    private bool isMissionPanelActive = false;
    private bool isWeaponPanelActive = false;
    /// <summary>
    /// Lets OnMissionClicked bring back the play button when the player returns from the weapon tab
    /// with a chapter still chosen.
    /// </summary>
    private bool isChapterSelected = false;
    /// <summary>
    /// True while the reward panel is open. OnRewardButton flips it, and OnSettingsClicked reads it
    /// to close that panel first.
    /// </summary>
    private bool rewardButtonState = false;

    private float[] weaponUpdateValue;
    private float[] currentWeaponStatsValue;
    /// <summary>
    /// Per-row upgrade costs from DataManager, refreshed by SetWeaponSelectionPanel. A value of -1
    /// blanks the row texts and hides the upgrade button.
    /// </summary>
    private int[] weaponStatsUpdateCost;

    /// <summary>
    /// Stats of DataManager's selected weapon. SetWeaponUpgradeBars reads its power values, so it
    /// must be fetched before that call.
    /// </summary>
    private WeaponStats ws;
    private DataManager dataManager;

    private string privacyPolicyURL = string.Empty;
    private PlayerRewardScript playerRewardScript;
    /// <summary>
    /// Indexed by chapter 0 to 4. SetLandingScreen caps unlocked chapters at 5 so indexing stays
    /// inside this array.
    /// </summary>
    private string[] chapterNames = new string[] { "Zombie Station", "Deadly Parking", "Dark Tunnel", "Lost Park", "The Last Alley" };

    /// <summary>
    /// -1 means no chapter is selected. OnChapterClicked treats a click on the chapter equal to
    /// this value as a deselect, so callers reset it to -1 when they need a forced selection.
    /// </summary>
    private int selectedChapter = -1;
    private int selectedLevel = -1;
    private int currentLevel = 1;
    /// <summary>
    /// Stays -1 until a row has been highlighted, which tells SetSelectedUpdateBar that there is no
    /// previous row to restore.
    /// </summary>
    private int lastSelectedUpdateBar = -1;

    /// <summary>
    /// Hold the CanvasGroup of the panel that is fading in or out. Each fade coroutine writes its
    /// field when it starts.
    /// </summary>
    private CanvasGroup fadeInGroup;
    private CanvasGroup fadeOutGroup;
    private AsyncOperation async;

    /// <summary>
    /// Seconds between coin-counter steps of 20. A 200-coin change takes ten steps, roughly 0.1 s
    /// plus frame rounding.
    /// </summary>
    private float delayInCounter = 0.01f;

    System.Random random = new System.Random();

    /// <summary>
    /// Exposes selectedChapter, so it returns -1 while no chapter is selected.
    /// </summary>
    public int SelectedMission
    {
        get { return selectedChapter; }
    }

    void Awake()
    {
        instance = this;
        // WaitForSeconds runs on scaled time, so a time scale left at 0 by a paused scene would
        // stall every fade, counter and load coroutine in this menu.
        if (Time.timeScale == 0)
            Time.timeScale = 1.0f;
    }

    // Use this for initialization
    void Start()
    {
        // Start reads DataManager.instance, so that singleton must already be set when this runs.
        dataManager = DataManager.instance;

        playerRewardScript = GetComponent<PlayerRewardScript>();
        isMissionPanelActive = true;

        // Both the open and the close button call OnRewardButton, which toggles the panel
        // according to rewardButtonState.
        rewardButton.onClick.AddListener(OnRewardButton);
        rewardCloseButton.onClick.AddListener(OnRewardButton);

        // Level 1 is the first-run weapon tutorial. Reward checks happen only above it, so a
        // player at level 1 never sees the reward panel open on arrival.
        if (dataManager.TutorialLevel == 1)
        {
            ActivateWeaponIntroductionTutorial();
        }
        if (dataManager.TutorialLevel > 1)
        {
            playerRewardScript.CheckRewardStatus();
            if (playerRewardScript.isRewardAvailable)
            {
                OnRewardButton();
            }
        }

        // This lifts a volume of 0 to 1. SetLandingScreen then applies the stored VolumeValue, and
        // that stored value is the one that holds.
        if (AudioListener.volume == 0)
            AudioListener.volume = 1;

        // SetLandingScreen overwrites this from DataManager.SelectedChapter before it uses the
        // value.
        selectedChapter = -1;
        SetLandingScreen();
        dataManager.ShowAd(0, 1f);
    }

    public void OnRewardClaimed(int amount)
    {
        // TotalCoins changes only when the count-up finishes, not at the moment of this call.
        StartCoroutine(PositiveCoinsCounter(amount));
    }

    public void OnWeaponsSelectionClicked()
    {
        dataManager.ShowAd(1, 1f);
        dataManager.ClickSound();
        levelNumber_text.text = "select mission";

        if (!isWeaponPanelActive)
        {
            // Side panel child 1 is the mission tab and child 3 is the weapon tab. Sprite index 0
            // marks the active tab and index 1 the inactive one, as OnMissionClicked mirrors.
            side_panel.transform.GetChild(3).GetComponent<Image>().sprite = weapon_button_sprite[0];
            side_panel.transform.GetChild(1).GetComponent<Image>().sprite = mission_button_sprite[1];
            isWeaponPanelActive = true;
            isMissionPanelActive = false;
        }

        // The play button and the lock stay hidden while the weapon tab is up. OnMissionClicked
        // restores the play button only if a chapter is still selected.
        play_button.SetActive(false);
        lock_image.enabled = false;

        PanelFadeOut(mission_panel);
        PanelFadeIn(weapon_panel);
        SetWeaponSelectionPanel();
    }

    public void OnMissionClicked()
    {
        dataManager.ClickSound();

        if (!isMissionPanelActive)
        {
            side_panel.transform.GetChild(1).GetComponent<Image>().sprite = mission_button_sprite[0];
            side_panel.transform.GetChild(3).GetComponent<Image>().sprite = weapon_button_sprite[1];
            isMissionPanelActive = true;
            isWeaponPanelActive = false;
            if (isChapterSelected)
            {
                play_button.SetActive(true);
            }
        }

        // Shows the equipped weapon's preview again, undoing any preview left behind by clicking
        // other weapons in the list.
        EnableWeaponImage(dataManager.SelectedWeapon);

        PanelFadeOut(weapon_panel);
        PanelFadeIn(mission_panel);
    }

    public void OnSettingsClicked()
    {
        dataManager.ClickSound();
        // The reward panel closes first so the two panels do not stay open together. Closing
        // settings saves DataManager, which writes the slider values set by the change handlers.
        if (rewardButtonState)
        {
            OnRewardButton();
        }
        if (isSettingPanelActive)
        {
            settingsCloseButton.gameObject.SetActive(false);
            isSettingPanelActive = false;
            PanelFadeOut(setting_panel);
            dataManager.SaveData();
        }
        else
        {
            settingsCloseButton.gameObject.SetActive(true);
            isSettingPanelActive = true;
            PanelFadeIn(setting_panel);
        }
    }

    public void OnRateUs()
    {
        dataManager.ClickSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.zombie.shooter");
    }

    public void OnMoreFun()
    {
        dataManager.ClickSound();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void OnPrivacyPolicy()
    {
        dataManager.ClickSound();
        Application.OpenURL(privacyPolicyLink);
    }

    public void OnExitGame()
    {
        dataManager.ClickSound();
        // Application.Quit has no effect when running inside the editor.
        Application.Quit();
    }

    /// <summary>
    /// i is a weapon index from 0 to 2. A click previews the weapon but does not equip it.
    /// </summary>
    public void OnWeaponClick(int i)
    {
        dataManager.ClickSound();
        play_button.SetActive(false);
        selectedWeapon = i;
        EnableWeaponImage(i);

        // An owned weapon gets the equip button and a rebuilt stats panel. SetWeaponSelectionPanel
        // reads DataManager.SelectedWeapon, so the rows show the equipped weapon's stats until
        // OnEquip runs.
        if (dataManager.IsGunUnlocked(i))
        {
            if (!equip_button.activeSelf)
            {
                equip_button.SetActive(true);
            }
            lock_image.enabled = false;
            SetWeaponSelectionPanel();
            equip_button.SetActive(true);
            buy_button.SetActive(false);
            weapon_stats_panel.GetComponent<CanvasGroup>().interactable = true;
        }
        else
        {
            lock_image.enabled = true;
            equip_button.SetActive(false);
            buy_button.SetActive(true);

            // The price lookup takes the weapon index minus one, so weapon 2 reads cost entry 1
            // and weapon 1 reads entry 0.
            weaponCost = dataManager.GetWeaponCost(i - 1);
            buy_button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = weaponCost.ToString();
            // A non-interactive stats panel blocks the upgrade rows for a weapon the player does
            // not own yet.
            weapon_stats_panel.GetComponent<CanvasGroup>().interactable = false;
        }
    }

    /// <summary>
    /// Clicking a locked chapter does nothing. Clicking the selected chapter again clears the
    /// selection. Clicking a new chapter selects it and sets CurrentLevel: for an unfinished
    /// chapter it is the chapter's unlocked level plus i times 5, so chapter 2 with 3 unlocked
    /// levels gives 13. For a completed chapter it is a random level of that chapter, i times 5 plus
    /// 0 to 4.
    /// </summary>
    public void OnChapterClicked(int i)
    {
        dataManager.ClickSound();

        // With 2 unlocked chapters, any i of 2 or more returns here, after the click sound but
        // before any state changes.
        if (i + 1 > unlockedChapters)
        {
            return;
        }

        dataManager.ClickSound();
        // This is stored before the toggle branch, so DataManager keeps i even when the click
        // deselects the chapter.
        dataManager.SelectedChapter = i;

        chapterName_text.text = chapterNames[i];

        if (i != selectedChapter)
        {
            levelNumber_text.text = "select mission";
            isChapterSelected = true;
            SetChapterBorder(i);
            missionScrollRect.horizontal = true;

            selectedChapter = i;

            int unlockedLevel = dataManager.GetUnlockedLevels(i);
            if (!dataManager.IsMissionComplete(i))
                dataManager.CurrentLevel = unlockedLevel + i * 5;
            else
            {
                print("chapter complete");
                dataManager.CurrentLevel = i * 5 + random.Next(0, 5);
            }


            play_button.SetActive(true);
        }
        else
        {
            levelNumber_text.text = "select mission";
            play_button.SetActive(false);
            isChapterSelected = false;
            // A deselect hides only this chapter's border (child 1). SetChapterBorder clears the
            // other borders when a new chapter is selected.
            chapter_buttons[i].transform.GetChild(1).gameObject.SetActive(false);
            selectedChapter = -1;
        }
    }

    /// <summary>
    /// i is a level index across all chapters. Clicking the same level again skips the text
    /// animation but still shows the play button.
    /// </summary>
    public void OnLevelClick(int i)
    {
        print("i = " + i + ", selected level = " + selectedLevel);
        if (i != selectedLevel)
        {
            dataManager.CurrentLevel = (i);
            // Indexes above 4 belong to later chapters, so the chapter's first index is subtracted
            // to give a 1-based number within it. For example, chapter 2 with i = 12 gives 12 + 1
            // - 10, shown as MISSION-3, while i = 1 shows MISSION-2.
            if (i > 4)
            {
                StartCoroutine(MissionTextAnimation(i + 1 - (selectedChapter * 5)));
            }
            else
            {
                StartCoroutine(MissionTextAnimation(i + 1));
            }
            selectedLevel = i;
        }
        play_button.SetActive(true);
    }

    public void OnPlayButton()
    {
        dataManager.ClickSound();
        // Play only opens the objective panel. The scene loads later through LoadSelectedLevel.
        PanelFadeIn(mission_objective_panel);
    }

    public void LoadSelectedLevel()
    {
        dataManager.ClickSound();
        StartCoroutine(LoadLevel());
    }

    public void OnBackFromMissionOjective()
    {
        dataManager.ClickSound();
        PanelFadeOut(mission_objective_panel);
    }

    /// <summary>
    /// i is a stat row from 0 to 3. With 300 coins, a cost of 250 leaves the button clickable, a
    /// cost of 400 shows it but disables it, and a cost of -1 makes it invisible.
    /// </summary>
    public void OnUpdateBarClicked(int i)
    {
        dataManager.ClickSound();
        selectedUpdateBar = i;
        upgradeCost = weaponStatsUpdateCost[i];
        if (upgradeCost == -1)
        {
            upgrade_button.GetComponent<CanvasGroup>().alpha = 0f;
            upgrade_button.GetComponent<Button>().interactable = false;
        }
        else
        {
            upgrade_button.GetComponent<CanvasGroup>().alpha = 1f;
            upgrade_button.GetComponent<Button>().interactable = true;
            upgrade_button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = upgradeCost.ToString();
            if(dataManager.TotalCoins >= upgradeCost)
            {
                upgrade_button.GetComponent<Button>().interactable = true;
            }
            else
            {
                upgrade_button.GetComponent<Button>().interactable = false;
            }
        }
        // The chosen row is highlighted after the button state has been set.
        SetSelectedUpdateBar();
    }

    public void OnEquip()
    {
        dataManager.UnlockSound();
        // The previewed weapon is copied into DataManager and saved before the refresh, because
        // the panel and the bars read DataManager.SelectedWeapon.
        dataManager.SelectedWeapon = selectedWeapon;
        dataManager.SaveData();

        // Of the three weapon models, only the equipped one stays active.
        for (int j = 0; j < 3; j++)
        {
            if (j == selectedWeapon)
            {
                weapons_Image[j].SetActive(true);
            }
            else
            {
                weapons_Image[j].SetActive(false);
            }
        }

        // SetWeaponSelectionPanel only turns segments on, so the old weapon's segments are cleared
        // first. Without this, higher levels from the previous weapon would stay lit.
        ResetWeaponUpdateBars();
        SetWeaponSelectionPanel();
        equip_button.SetActive(false);
    }

    public void OnUpgradeClick()
    {
        dataManager.ClickSound();
        // StartCoroutine runs CoinsCounter up to its first yield, so TotalCoins is already reduced
        // when SetWeaponSelectionPanel re-checks affordability below. After that the stat is
        // upgraded, the panel is rebuilt with new costs, power is recomputed, the bars are redrawn
        // and the data is saved.
        StartCoroutine(CoinsCounter(upgradeCost));
        dataManager.SetWeaponUpdateStats(selectedUpdateBar);
        SetWeaponSelectionPanel();
        dataManager.SetWeaponPower(dataManager.SelectedWeapon);
        SetWeaponUpgradeBars();
        dataManager.SaveData();
    }

    public void OnVolumeValueChange()
    {
        // A slider value of 0.456 shows as 46%. The value goes to DataManager and to the live
        // AudioListener, and the next SaveData call stores it.
        volumeValue = volume_slider.value;
        volume_slider_text.text = Mathf.RoundToInt(volumeValue * 100) + "%";
        dataManager.VolumeValue = volumeValue;
        AudioListener.volume = volumeValue;
    }

    public void OnSensitivityValueChange()
    {
        sensitivityValue = sensitivity_slider.value;
        sensitivity_slider_text.text = Mathf.RoundToInt(sensitivityValue * 100) + "%";
        dataManager.SensitivityValue = sensitivityValue;
    }

    public void OnBuyWeapon()
    {
        dataManager.UnlockSound();
        // A cost equal to the balance is allowed: 500 coins buys a 500-coin weapon and leaves 0. A
        // purchase also equips the weapon, because SelectedWeapon is set before the panel rebuild
        // that reads it.
        if (weaponCost <= dataManager.TotalCoins)
        {
            dialouge_panel.transform.GetChild(0).transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Your new weapon is successfully unlocked.";
            lock_image.enabled = false;
            StartCoroutine(CoinsCounter(weaponCost));
            equip_button.SetActive(true);
            buy_button.SetActive(false);
            weapon_stats_panel.GetComponent<CanvasGroup>().interactable = true;
            dataManager.SelectedWeapon = selectedWeapon;
            dataManager.GunUnlocked();
            ResetWeaponUpdateBars();
            SetWeaponSelectionPanel();
            SetWeaponUpgradeBars();
            dataManager.SaveData();
        }
        else
        {
            dialouge_panel.transform.GetChild(0).transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "You do not have enough coins to buy this weapon.";
        }
        // The dialogue panel opens in both outcomes, carrying the matching message.
        dialouge_panel.SetActive(true);
    }

    public void Temp()
    {
    }

    /// <summary>
    /// Each tutorial handler checks TutorialLevel, so the buttons wired to it do nothing once that
    /// stage is over. Steps 1 to 7 run at level 1 and end by raising it to 2. Steps 8 to 11 run at
    /// level 2 and end at 3.
    /// </summary>
    public void DeactivateWeaponIntroductionTutorial()
    {
        if(dataManager.TutorialLevel == 1)
        {
            dataManager.ClickSound();
            print("tutorial step : 2");
            sidePanelBlock1.SetActive(true);
            weaponIntroductionBlockPanel.SetActive(false);
            weaponSelectionIntroductionBlockPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Weapon 0 is forced as DataManager's selection so that the upgrade walkthrough acts on it.
    /// </summary>
    public void DeactivateWeaponselectionIntroductionTutorial()
    {
        if (dataManager.TutorialLevel == 1)
        {
            dataManager.ClickSound();
            print("tutorial step : 3");
            weaponSelectionIntroductionBlockPanel.SetActive(false);
            sidePanelBlock1.SetActive(false);
            dataManager.SelectedWeapon = 0;
            SetWeaponSelectionPanel();
            ActivateWeaponUpgradeTutorial();
        }
    }

    /// <summary>
    /// OnWeaponClick shows the equip button for an owned weapon, so it is hidden again here until
    /// step 6.
    /// </summary>
    public void ActivateWeaponUpgradeBarTutorial()
    {
        if (dataManager.TutorialLevel == 1)
        {
            dataManager.ClickSound();
            print("tutorial step : 4");
            OnWeaponClick(0);
            equip_button.SetActive(false);
            selectWeaponIntroductionBlockPanel.SetActive(false);
            weaponUpgradeBlockPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Selecting stat row 0 gives step 6 a cost to pay.
    /// </summary>
    public void DeactivateWeaponUpgradeBarTutorial()
    {
        if (dataManager.TutorialLevel == 1)
        {
            dataManager.ClickSound();
            print("tutorial step : 5");
            OnUpdateBarClicked(0);
            weaponUpgradeBlockPanel.SetActive(false);
            weaponUpgradeButtonBlockPanel.SetActive(true);
        }
    }

    /// <summary>
    /// This performs a real upgrade through OnUpgradeClick, spending upgradeCost from TotalCoins.
    /// </summary>
    public void DeactivateWeaponUpgradeButtonTutorial()
    {
        if (dataManager.TutorialLevel == 1)
        {
            dataManager.ClickSound();

            print("tutorial step : 6");
            OnUpgradeClick();
            weaponUpgradeButtonBlockPanel.SetActive(false);
            equip_button.SetActive(true);
            equipButtonIntroductionPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Equips the weapon and moves the tutorial to level 2. Only the mission tab stays clickable on
    /// the side panel, and its sprite is marked active.
    /// </summary>
    public void DeactivateWeaponEquipButtonTutorial()
    {
        if (dataManager.TutorialLevel == 1)
        {
            dataManager.ClickSound();

            print("tutorial step : 7");
            equipButtonIntroductionPanel.SetActive(false);
            OnEquip();
            missionSelectionIntroductionBlockPanel.SetActive(true);
            dataManager.TutorialLevel++;
            side_panel.GetComponent<CanvasGroup>().alpha = 1;
            side_panel.transform.GetChild(1).GetComponent<Button>().interactable = true;
            side_panel.transform.GetChild(3).GetComponent<Button>().interactable = false;
            side_panel.transform.GetChild(3).GetComponent<Image>().sprite = weapon_button_sprite[1];
            side_panel.transform.GetChild(1).GetComponent<Image>().sprite = mission_button_sprite[0];
            side_panel.GetComponent<CanvasGroup>().interactable = true;

            
        }
    }

    /// <summary>
    /// Switches to the mission tab and locks the side panel until step 11.
    /// </summary>
    public void DeactivateMissionIntroductionTutorial()
    {
        if (dataManager.TutorialLevel == 2)
        {
            dataManager.ClickSound();

            print("tutorial step : 8");
            OnMissionClicked();
            missionSelectionIntroductionBlockPanel.SetActive(false);
            side_panel.GetComponent<CanvasGroup>().interactable = false;
            chapterSelectionIntroductionBlockPanel.SetActive(true);
        }
    }

    /// <summary>
    /// selectedChapter is reset so that OnChapterClicked(0) selects chapter 0 instead of toggling
    /// it off. The bottom bar then allows only its first button.
    /// </summary>
    public void DeactivateChapterIntroductionTutorial()
    {
        if (dataManager.TutorialLevel == 2)
        {
            dataManager.ClickSound();

            print("tutorial step : 9");
            selectedChapter = -1;
            OnChapterClicked(0);
            chapterSelectionIntroductionBlockPanel.SetActive(false);
            playButtonIntroductionBlockPanel.SetActive(true);

            bottomBar.GetComponent<CanvasGroup>().interactable = true;
            bottomBar.transform.GetChild(0).GetComponent<Button>().interactable = true;
            bottomBar.transform.GetChild(1).GetComponent<Button>().interactable = false;
            bottomBar.transform.GetChild(2).GetComponent<Button>().interactable = false;
            bottomBar.transform.GetChild(3).GetComponent<Button>().interactable = false;
        }
    }

    /// <summary>
    /// OnLevelClick(1) sets CurrentLevel to 1 and shows MISSION-2.
    /// </summary>
    public void DeactivateLevelIntroductionTutorial()
    {
        if (dataManager.TutorialLevel == 2)
        {
            dataManager.ClickSound();

            print("tutorial step : 10");
            OnLevelClick(1);
            levelSelectionIntroductionBlockPanel.SetActive(false);
            bottomBar.GetComponent<CanvasGroup>().interactable = true;
            bottomBar.transform.GetChild(1).GetComponent<Button>().interactable = false;
            bottomBar.transform.GetChild(2).GetComponent<Button>().interactable = false;
            bottomBar.transform.GetChild(3).GetComponent<Button>().interactable = false;
            playButtonIntroductionBlockPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Ends the tutorial at level 3 and restores the bars and buttons locked earlier. It then saves
    /// and loads the level directly, without passing through the objective panel.
    /// </summary>
    public void DeactivatePlayButtonIntroductionTutorial()
    {
        if (dataManager.TutorialLevel == 2)
        {
            dataManager.ClickSound();
            dataManager.TutorialLevel++;
            print("tutorial step : 11");
            playButtonIntroductionBlockPanel.SetActive(false);

            topBar.GetComponent<CanvasGroup>().interactable = true;
            side_panel.GetComponent<CanvasGroup>().interactable = true;

            bottomBar.transform.GetChild(1).GetComponent<Button>().interactable = true;
            bottomBar.transform.GetChild(2).GetComponent<Button>().interactable = true;
            bottomBar.transform.GetChild(3).GetComponent<Button>().interactable = true;

            dataManager.SaveData();
            StartCoroutine(LoadLevel());
        }
    }

    /// <summary>
    /// Toggles the reward panel, closing settings first. OnSettingsClicked does the reverse, so
    /// opening either panel closes the other. The close button is visible exactly while the reward
    /// panel is open.
    /// </summary>
    private void OnRewardButton()
    {
        dataManager.ClickSound();
        if(setting_panel.activeSelf)
        {
            OnSettingsClicked();
        }
        if (!rewardButtonState)
        {
            PanelFadeIn(reward_panel);
        }
        else
        {
            PanelFadeOut(reward_panel);
        }
        rewardButtonState = !rewardButtonState;
        rewardCloseButton.gameObject.SetActive(rewardButtonState);
    }

    /// <summary>
    /// Locks the side panel and both bars and hides the equip button, so only the weapon-selection
    /// prompt can be used.
    /// </summary>
    private void ActivateWeaponUpgradeTutorial()
    {
        if(dataManager.TutorialLevel == 1)
        {
            side_panel.GetComponent<CanvasGroup>().interactable = false;
            selectWeaponIntroductionBlockPanel.SetActive(true);
            topBar.GetComponent<CanvasGroup>().interactable = false;
            bottomBar.GetComponent<CanvasGroup>().interactable = false;
            equip_button.SetActive(false);
        }
    }

    /// <summary>
    /// Called from Start at level 1, before SetLandingScreen runs. It locks the top bar and the
    /// mission tab.
    /// </summary>
    private void ActivateWeaponIntroductionTutorial()
    {
        if (dataManager.TutorialLevel == 1)
        {
            print("tutorial step : 1");
            weapons_Image[0].SetActive(false);
            weapons_Image[2].SetActive(true);
            topBar.GetComponent<CanvasGroup>().interactable = false;
            side_panel.transform.GetChild(1).GetComponent<Button>().interactable = false;
            weaponIntroductionBlockPanel.SetActive(true);
        }
    }

    private void SetLevelBorder(int level)
    {
        for (int i = 0; i < 5; i++)
        {
            if (i == level)
            {
                chapter_missions[selectedChapter].transform.GetChild(i).transform.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                chapter_missions[selectedChapter].transform.GetChild(i).transform.GetChild(2).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Enables only weapons_images[index] among the three. An index outside 0 to 2 disables them
    /// all.
    /// </summary>
    private void EnableWeaponImage(int index)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i == index)
            {
                weapons_images[i].enabled = true;
            }
            else
            {
                weapons_images[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Weapon power is used directly as a fill amount, and the second image is drawn 0.025 further.
    /// The power text adds 2.5 percent of total power: totalPower 200 with currentPower 50 shows 55
    /// and /200.
    /// </summary>
    private void SetWeaponUpgradeBars()
    {
        fillAmount = dataManager.GetWeaponPower(dataManager.SelectedWeapon) / 1f;
        sidepanel_weapon_bar_Images[0].fillAmount = fillAmount;
        sidepanel_weapon_bar_Images[1].fillAmount = fillAmount + 0.025f;
        weapon_bar_Images[0].fillAmount = fillAmount;
        weapon_bar_Images[1].fillAmount = fillAmount + 0.025f;
        totalPower_text.text = "/" + ws.totalPower.ToString();
        currentPower_text.text = Mathf.RoundToInt(ws.totalPower * 0.025f + ws.currentPower).ToString();
        weaponTotalPower_text.text = "/" + ws.totalPower.ToString();
        weaponCurrentPower_text.text = Mathf.RoundToInt(ws.totalPower * 0.025f + ws.currentPower).ToString();
    }

    /// <summary>
    /// Each of the four stat rows keeps its five segment images under child 1, and all twenty are
    /// disabled here.
    /// </summary>
    private void ResetWeaponUpdateBars()
    {
        for (int i = 0; i < 5; i++)
        {
            weapon_stats_obj.transform.GetChild(0).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = false;
        }
        for (int i = 0; i < 5; i++)
        {
            weapon_stats_obj.transform.GetChild(1).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = false;
        }
        for (int i = 0; i < 5; i++)
        {
            weapon_stats_obj.transform.GetChild(2).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = false;
        }
        for (int i = 0; i < 5; i++)
        {
            weapon_stats_obj.transform.GetChild(3).transform.GetChild(1).transform.GetChild(i).GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Pushes the stored settings into the listener, the sliders and their labels. For example, a
    /// volume of 0.8 shows as 80%.
    /// </summary>
    private void SetSettingsValue()
    {
        sensitivityValue = dataManager.SensitivityValue;
        volumeValue = dataManager.VolumeValue;
        AudioListener.volume = volumeValue;
        volume_slider.value = volumeValue;
        volume_slider_text.text = Mathf.RoundToInt(volumeValue * 100) + "%";
        sensitivity_slider.value = sensitivityValue;
        sensitivity_slider_text.text = Mathf.RoundToInt(sensitivityValue * 100) + "%";

    }

    /// <summary>
    /// Child 1 of each chapter button is its selection border. All borders are hidden and then the
    /// chosen one is shown, so at most one is visible.
    /// </summary>
    private void SetChapterBorder(int index)
    {
        for (int i = 0; i < chapter_buttons.Length; i++)
        {
            chapter_buttons[i].transform.GetChild(1).gameObject.SetActive(false);
        }
        chapter_buttons[index].transform.GetChild(1).gameObject.SetActive(true);
    }

    private void HideChapterMissions(int i)
    {
        for (int j = 0; j < 5; j++)
        {
            chapter_missions[i].transform.GetChild(j).transform.GetChild(2).gameObject.SetActive(false);
        }
        chapter_missions[i].SetActive(false);
    }

    private void ShowChapterMissions(int index)
    {
        int unlockedLevels = dataManager.GetUnlockedLevels(index);
        LevelObjective lo;
        int levelStar;
        for (int i = 0; i <= unlockedLevels; i++)
        {

            lo = dataManager.GetLevelObjective(i);
            if (index > 0)
                levelStar = dataManager.GetLevelStars(index * 5 + i);
            else
                levelStar = dataManager.GetLevelStars(i);
            chapter_missions[index].transform.GetChild(i).transform.GetChild(0).transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = dataManager.GetLevelReward(index * 5 + i).ToString();
            for (int j = 0; j < levelStar; j++)
            {
                chapter_missions[index].transform.GetChild(i).transform.GetChild(0).transform.GetChild(0).transform.GetChild(3 + j).gameObject.SetActive(true);
            }
            if (levelStar <= 0)
            {
                chapter_missions[index].transform.GetChild(i).GetComponent<Image>().sprite = mission_unlock_sprite;
            }
            else
            {
                chapter_missions[index].transform.GetChild(i).GetComponent<Image>().sprite = mission_complete_sprite;
            }

            chapter_missions[index].transform.GetChild(i).GetComponent<Button>().interactable = true;
            chapter_missions[index].transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(true);
            chapter_missions[index].transform.GetChild(i).transform.GetChild(0).transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = lo.zombieCount.ToString();
            chapter_missions[index].transform.GetChild(i).transform.GetChild(0).transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = lo.headShot.ToString();
            chapter_missions[index].transform.GetChild(i).transform.GetChild(0).transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = lo.health.ToString();

        }
        chapter_missions[index].SetActive(true);

    }

    /// <summary>
    /// Rebuilds the weapon tab for DataManager.SelectedWeapon: name, number, lit segments, per-row
    /// values and costs. It then refreshes the upgrade button.
    /// </summary>
    private void SetWeaponSelectionPanel()
    {
        int weaponIndex = dataManager.SelectedWeapon;
        switch (weaponIndex)
        {
            case 0:
                weaponName_text.text = "M9";
                break;
            case 1:
                weaponName_text.text = "G36";
                break;
            case 2:
                weaponName_text.text = "M4";
                break;
        }

        // For example, weapon index 1 shows GUN - 2.
        weaponNumber_text.text = "GUN - " + (weaponIndex + 1);

        ws = dataManager.GetWeaponStats();

        // Segments are only enabled here, never disabled, which is why equip and buy call
        // ResetWeaponUpdateBars first. Fire power lights at most five segments.
        for (int j = 0; j < ws.firePowerLevel; j++)
        {
            if (j < 5)
            {
                weapon_stats_obj.transform.GetChild(0).transform.GetChild(1).transform.GetChild(j).GetComponent<Image>().enabled = true;
            }
        }

        for (int k = 0; k < ws.fireRateLevel; k++)
        {
            weapon_stats_obj.transform.GetChild(1).transform.GetChild(1).transform.GetChild(k).GetComponent<Image>().enabled = true;
        }
        for (int k = 0; k < ws.reloadTimeLevel; k++)
        {
            weapon_stats_obj.transform.GetChild(2).transform.GetChild(1).transform.GetChild(k).GetComponent<Image>().enabled = true;
        }
        for (int k = 0; k < ws.clipSizeLevel; k++)
        {
            weapon_stats_obj.transform.GetChild(3).transform.GetChild(1).transform.GetChild(k).GetComponent<Image>().enabled = true;
        }
        weaponUpdateValue = dataManager.GetWeaponUpdateValueChange();
        currentWeaponStatsValue = dataManager.GetCurrentWeaponStatsValue();
        weaponStatsUpdateCost = dataManager.GetWeaponUpdateCost();
        string stats = string.Empty;
        // In row i, child 2 shows the gain, child 3 the current value with its unit label, and
        // child 4 the cost. A row with cost -1 has all three texts cleared. For example, a value
        // of 1.5 on row 2 shows as "1.5 SEC".
        for (int i = 0; i < 4; i++)
        {
            if (weaponStatsUpdateCost[i] > -1)
            {
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = "+" + weaponUpdateValue[i];
                if (i == 0)
                {
                    stats = currentWeaponStatsValue[i] + " DMG";
                }
                else if (i == 1)
                {
                    stats = currentWeaponStatsValue[i] + " BLT";
                }
                else if (i == 2)
                {
                    stats = currentWeaponStatsValue[i] + " SEC";
                }
                else if (i == 3)
                {
                    stats = currentWeaponStatsValue[i] + " RND";
                }
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = stats;
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = weaponStatsUpdateCost[i].ToString();
            }
            else
            {
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = string.Empty;
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(3).GetComponent<TextMeshProUGUI>().text = string.Empty;
                weapon_stats_obj.transform.GetChild(i).transform.GetChild(4).GetComponent<TextMeshProUGUI>().text = string.Empty;
            }
        }
        // Running OnUpdateBarClicked again makes the upgrade button reflect the new costs and the
        // current balance.
        OnUpdateBarClicked(selectedUpdateBar);
    }
    /// <summary>
    /// Switches the selected row's background and its five segment sprites to index 1, and the
    /// previous row's back to 0. Reselecting the same row does nothing.
    /// </summary>
    private void SetSelectedUpdateBar()
    {
        if (lastSelectedUpdateBar != selectedUpdateBar)
        {
            weapon_stats_obj.transform.GetChild(selectedUpdateBar).GetComponent<Image>().sprite = update_bar_sprite[1];
            for (int j = 0; j < 5; j++)
            {
                weapon_stats_obj.transform.GetChild(selectedUpdateBar).transform.GetChild(1).transform.GetChild(j).GetComponent<Image>().sprite = update_progress_bar_sprite[1];
            }

            if (lastSelectedUpdateBar > -1)
            {
                weapon_stats_obj.transform.GetChild(lastSelectedUpdateBar).GetComponent<Image>().sprite = update_bar_sprite[0];

                for (int j = 0; j < 5; j++)
                {
                    weapon_stats_obj.transform.GetChild(lastSelectedUpdateBar).transform.GetChild(1).transform.GetChild(j).GetComponent<Image>().sprite = update_progress_bar_sprite[0];
                }
            }

            lastSelectedUpdateBar = selectedUpdateBar;
        }
    }
    private void SetLevelDetail()
    {
        if (selectedChapter * currentLevel > unlockedLevels)
        {
            lock_image.enabled = true;
            chapter_detail.sprite = levels_sprites[0];
        }
        else
        {
            lock_image.enabled = false;
            chapter_detail.sprite = levels_sprites[1];
        }
        levelNumber_text.text = "MISSION " + currentLevel;
        levelStars = dataManager.GetLevelStars(selectedChapter * currentLevel);
        for (int i = 0; i < levelStars; i++)
        {
            star_image[i].enabled = true;
        }
    }

    private void SetLandingScreen()
    {
        // Fills the menu from DataManager when the scene starts: settings, coins, the chapter and
        // weapon choice, chapter buttons and power bars.
        SetSettingsValue();

        coin_text.text = dataManager.TotalCoins.ToString();

        selectedChapter = dataManager.SelectedChapter;

        selectedWeapon = dataManager.SelectedWeapon;

        unlockedChapters = dataManager.UnlockedChapters;
        switch(dataManager.SelectedWeapon)
        {
            case 0:
                sidePanel_weaponName_text.text = "M9";
                break;
            case 1:
                sidePanel_weaponName_text.text = "G36";
                break;
            case 2:
                sidePanel_weaponName_text.text = "M4";
                break;
        }

        // A stored value of 7 becomes 5, so the loop enables buttons 0 to 4 and chapterNames is
        // never read past its end.
        if (unlockedChapters > 5)
            unlockedChapters = 5;
        for (int j = 0; j < unlockedChapters; j++)
        {
            chapter_buttons[j].GetComponent<Button>().interactable = true;
            chapter_buttons[j].GetComponent<Image>().sprite = chapter_buttons_sprites[j];
            chapter_buttons[j].transform.GetChild(4).gameObject.SetActive(true);
            // Child 4 is a badge that shows the unlocked level count plus one, so 2 unlocked
            // levels display as "3".
            chapter_buttons[j].transform.GetChild(4).transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = (dataManager.GetUnlockedLevels(j) + 1).ToString();
        }

        chapterName_text.text = chapterNames[selectedChapter];
        levelNumber_text.text = "select mission";
        EnableWeaponImage(selectedWeapon);
        for (int i = 0; i < 3; i++)
        {
            if (i == selectedWeapon)
            {
                weapons_Image[i].SetActive(true);
            }
            else
            {
                weapons_Image[i].SetActive(false);
            }
        }
        // ws is fetched here because SetWeaponUpgradeBars reads it on the next line.
        ws = dataManager.GetWeaponStats();
        SetWeaponUpgradeBars();
        if(dataManager.TutorialLevel > 1)
        {
            // After the tutorial, the last unlocked chapter is selected automatically. Resetting
            // selectedChapter first stops OnChapterClicked from treating it as a repeat click and
            // deselecting it. With 3 unlocked chapters this selects chapter 2.
            selectedChapter = -1;
            OnChapterClicked(unlockedChapters - 1);
        }
    }

    private void PanelFadeIn(GameObject obj)
    {
        StartCoroutine(FadeIn(obj));
    }

    private void PanelFadeOut(GameObject obj)
    {
        StartCoroutine(FadeOut(obj));
    }

    /// <summary>
    /// Fires the label's animator trigger and changes the label text 0.25 s later.
    /// </summary>
    private IEnumerator MissionTextAnimation(int mission)
    {
        levelNumber_text.GetComponent<Animator>().SetTrigger("animate");
        yield return new WaitForSeconds(0.25f);
        levelNumber_text.text = "MISSION-" + mission;
    }

    /// <summary>
    /// Stores the reduced balance at once, then counts the label down in steps of 20 and finishes
    /// on the exact target before saving. For example, 500 minus 100 shows 480, 460, 440, 420 and
    /// 400. A cost of 0 skips the loop.
    /// </summary>
    private IEnumerator CoinsCounter(int cost)
    {
        int counter = dataManager.TotalCoins;
        int target = counter - cost;

        dataManager.TotalCoins = target;

        while (counter > target)
        {
            counter -= 20;
            coin_text.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter);
        }
        coin_text.text = target.ToString();
        dataManager.SaveData();
        yield return null;
    }

    /// <summary>
    /// Counts up in steps of 20 and writes TotalCoins only at the end, unlike CoinsCounter. For
    /// example, 300 plus 60 shows 320, 340 and 360, then saves 360.
    /// </summary>
    private IEnumerator PositiveCoinsCounter(int cost)
    {
        int counter = dataManager.TotalCoins;
        int target = counter + cost;

        while (counter < target)
        {
            counter += 20;
            coin_text.text = counter.ToString();
            yield return new WaitForSeconds(delayInCounter);
        }
        coin_text.text = target.ToString();

        dataManager.TotalCoins = target;
        dataManager.SaveData();

        yield return null;
    }

    /// <summary>
    /// Activates the panel first so it can render, then adds 0.1 alpha every 0.02 s. From 0 it
    /// reaches 1 in about ten steps, roughly 0.2 s. A panel already at alpha 1 is only activated.
    /// The panel needs a CanvasGroup.
    /// </summary>
    private IEnumerator FadeIn(GameObject obj)
    {
        obj.SetActive(true);
        fadeInGroup = obj.GetComponent<CanvasGroup>();
        while (fadeInGroup.alpha < 1)
        {
            fadeInGroup.alpha += 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
    }

    /// <summary>
    /// Lowers alpha the same way and deactivates the panel only once it reaches 0, so activeSelf
    /// stays true while the fade runs.
    /// </summary>
    private IEnumerator FadeOut(GameObject obj)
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
    /// Shows the loading panel, waits one second and requests an ad. It then loads build index 2
    /// when CurrentLevel is below 12 and index 3 otherwise, so level 11 uses scene 2 and level 12
    /// uses scene 3.
    /// </summary>
    private IEnumerator LoadLevel()
    {
        StartCoroutine(FadeIn(loadingPanel));
        yield return new WaitForSeconds(1f);
        dataManager.ShowAd(6);
        if (dataManager.CurrentLevel < 12)
        {
            async = SceneManager.LoadSceneAsync(2);
        }
        else if (dataManager.CurrentLevel >= 12)
        {
            async = SceneManager.LoadSceneAsync(3);
        }
        // Activation is held back, and an async load held this way stops at 0.9 progress.
        // Activation is then allowed so the load can finish.
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            if (async.progress == 0.9f)
            {
                async.allowSceneActivation = true;
            }
            yield return null;
        }
        dataManager.SaveData();
        yield return null;
    }
}
