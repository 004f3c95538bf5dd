// The host's splash (0) and menu (1) scene layouts.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Layout;

public static class MenuScenes
{
    public static void Splash()
    {
        var data = Obj("DataManager", null, typeof(AudioSource));
        var dm = data.AddComponent<DataManager>();
        dm.clickSound = new AudioClip("click");
        dm.unlockSound = new AudioClip("unlock");
        dm.achivementSound = new AudioClip("achievement");
        dm.electricExplosionSound = new AudioClip("electric_explosion");
        var canvas = Obj("Canvas", null, typeof(RectTransform));
        var swaper = Obj("SplashImage", canvas.transform, typeof(RectTransform), typeof(Image)).AddComponent<ImageSwaper>();
        swaper._isSplash = true;
        Set(swaper, "sprites", Sprites("splash", 3));
    }

    /// <summary>The loading panel: an image rotation and a spinner.</summary>
    public static GameObject LoadingPanel(Transform canvas)
    {
        var loading = Panel("LoadingPanel", canvas, false);
        Obj("LoadingImage", loading.transform, typeof(RectTransform), typeof(Image));
        Set(loading.transform.GetChild(0).gameObject.AddComponent<ImageSwaper>(), "sprites", Sprites("loading", 3));
        Obj("Spinner", loading.transform, typeof(RectTransform), typeof(Image)).AddComponent<UIRotation>();
        return loading;
    }

    public static void Menu()
    {
        var manager = Obj("MenuManager", null, typeof(AudioSource));
        var sel = manager.AddComponent<SelectionUIManager>();
        var rewards = manager.AddComponent<PlayerRewardScript>();
        var notices = Obj("NotificationManager", null).AddComponent<NotificationManager>();
        notices.appID = 1;
        if (Host.FeedAddress != null) Set(notices, "feedAddress", Host.FeedAddress);
        sel.privacyPolicyLink = "https://www.example.com/privacy-policy";
        var canvas = Obj("Canvas", null, typeof(RectTransform)).transform;

        // Top bar: coins, rewards, settings, exit.
        var top = Obj("TopBar", canvas, typeof(RectTransform), typeof(CanvasGroup));
        Set(sel, "topBar", top);
        Set(sel, "coin_text", Text("Coins", top.transform));
        Set(sel, "rewardButton", Btn("RewardButton", top.transform));
        Btn("SettingsButton", top.transform, sel.OnSettingsClicked);
        Btn("ExitButton", top.transform, sel.OnExitGame);

        // Side panel: missions (child 1) and weapons (child 3), the equipped weapon and its power.
        var side = Obj("SidePanel", canvas, typeof(RectTransform), typeof(CanvasGroup));
        Set(sel, "side_panel", side);
        Set(sel, "sidePanel_weaponName_text", Text("WeaponName", side.transform));
        Btn("MissionsButton", side.transform, sel.OnMissionClicked);
        Set(sel, "totalPower_text", Text("TotalPower", side.transform));
        Btn("WeaponsButton", side.transform, sel.OnWeaponsSelectionClicked);
        Set(sel, "currentPower_text", Text("CurrentPower", side.transform));
        Set(sel, "weapons_Image", Many(3, i => Obj("SideWeapon" + i, side.transform, typeof(RectTransform))));
        Set(sel, "sidepanel_weapon_bar_Images", Many(2, i => Img("SidePowerBar" + i, side.transform)));
        Set(sel, "sidePanelBlock1", Inactive(Obj("SidePanelBlock", side.transform, typeof(RectTransform))));

        // Mission panel: chapters and the selected chapter and mission.
        var mission = Panel("MissionPanel", canvas, true);
        Set(sel, "mission_panel", mission);
        Set(sel, "missionScrollRect", Obj("ChapterScroll", mission.transform, typeof(RectTransform), typeof(ScrollRect)).GetComponent<ScrollRect>());
        Set(sel, "chapterName_text", Text("ChapterName", mission.transform));
        var levelNumber = Text("MissionNumber", mission.transform);
        levelNumber.gameObject.AddComponent<Animator>();
        Set(sel, "levelNumber_text", levelNumber);
        Set(sel, "chapter_buttons", Many(5, c =>
        {
            var b = Btn("Chapter" + (c + 1), mission.transform, () => sel.OnChapterClicked(c));
            b.interactable = false;
            Obj("Frame", b.transform, typeof(RectTransform));
            Inactive(Obj("Border", b.transform, typeof(RectTransform)));
            Obj("Picture", b.transform, typeof(RectTransform));
            Obj("Name", b.transform, typeof(RectTransform));
            Text("Missions", Inactive(Obj("MissionBadge", b.transform, typeof(RectTransform))).transform);
            return b.gameObject;
        }));
        Set(sel, "chapter_buttons_sprites", Sprites("chapter", 5));

        // Bottom bar: play (child 0), rate, more games, privacy.
        var bottom = Obj("BottomBar", canvas, typeof(RectTransform), typeof(CanvasGroup));
        Set(sel, "bottomBar", bottom);
        Set(sel, "play_button", Inactive(Btn("PlayButton", bottom.transform, sel.OnPlayButton).gameObject));
        Btn("RateButton", bottom.transform, sel.OnRateUs);
        Btn("MoreGamesButton", bottom.transform, sel.OnMoreFun);
        Btn("PrivacyButton", bottom.transform, sel.OnPrivacyPolicy);

        // Weapon panel: the three guns, stats rows (value, gain, cost, five pips), buy, equip, upgrade.
        var weapon = Panel("WeaponPanel", canvas, false);
        Set(sel, "weapon_panel", weapon);
        Set(sel, "weapons_list", Many(3, i => Btn("Gun" + i, weapon.transform, () => sel.OnWeaponClick(i)).gameObject));
        Set(sel, "weapons_images", Many(3, i => Img("GunImage" + i, weapon.transform)));
        Set(sel, "lock_image", Img("Lock", weapon.transform, false));
        Set(sel, "weaponName_text", Text("GunName", weapon.transform));
        Set(sel, "weaponNumber_text", Text("GunNumber", weapon.transform));
        Set(sel, "weaponTotalPower_text", Text("GunTotalPower", weapon.transform));
        Set(sel, "weaponCurrentPower_text", Text("GunCurrentPower", weapon.transform));
        Set(sel, "weapon_bar_Images", Many(2, i => Img("GunPowerBar" + i, weapon.transform)));
        var statsPanel = Obj("StatsPanel", weapon.transform, typeof(RectTransform), typeof(CanvasGroup));
        Set(sel, "weapon_stats_panel", statsPanel);
        string[] statNames = { "Damage", "FireRate", "ReloadTime", "ClipSize" };
        var stats = Obj("Stats", statsPanel.transform, typeof(RectTransform));
        Set(sel, "weapon_stats_obj", stats);
        for (int s = 0; s < 4; s++)
        {
            int stat = s;
            var row = Btn(statNames[s], stats.transform, () => sel.OnUpdateBarClicked(stat));
            Text("Name", row.transform, statNames[s]);
            var pips = Obj("Pips", row.transform, typeof(RectTransform));
            for (int p = 0; p < 5; p++) Img("Pip" + p, pips.transform, false);
            Text("Gain", row.transform);
            Text("Value", row.transform);
            Text("Cost", row.transform);
        }
        var upgrade = Btn("UpgradeButton", statsPanel.transform, sel.OnUpgradeClick, "");
        upgrade.gameObject.AddComponent<CanvasGroup>();
        Set(sel, "upgrade_button", upgrade.gameObject);
        Set(sel, "equip_button", Inactive(Btn("EquipButton", weapon.transform, sel.OnEquip).gameObject));
        Set(sel, "buy_button", Inactive(Btn("BuyButton", weapon.transform, sel.OnBuyWeapon, "").gameObject));
        Set(sel, "update_bar_sprite", Sprites("stat_bar", 2));
        Set(sel, "update_progress_bar_sprite", Sprites("stat_pip", 2));
        Set(sel, "mission_button_sprite", Sprites("missions_button", 2));
        Set(sel, "weapon_button_sprite", Sprites("weapons_button", 2));

        // Settings panel.
        var settings = Panel("SettingsPanel", canvas, false);
        Set(sel, "setting_panel", settings);
        var volume = Obj("VolumeSlider", settings.transform, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        volume.onValueChanged.AddListener(v => sel.OnVolumeValueChange());
        Set(sel, "volume_slider", volume);
        var sensitivity = Obj("SensitivitySlider", settings.transform, typeof(RectTransform), typeof(Slider)).GetComponent<Slider>();
        sensitivity.onValueChanged.AddListener(v => sel.OnSensitivityValueChange());
        Set(sel, "sensitivity_slider", sensitivity);
        Set(sel, "volume_slider_text", Text("Volume", settings.transform));
        Set(sel, "sensitivity_slider_text", Text("Sensitivity", settings.transform));
        Set(sel, "settingsCloseButton", Inactive(Btn("SettingsCloseButton", canvas, sel.OnSettingsClicked).gameObject).GetComponent<Button>());

        // Reward panel: six rewards, each with its claim button.
        var reward = Panel("RewardPanel", canvas, false);
        Set(sel, "reward_panel", reward);
        Set(sel, "rewardCloseButton", Inactive(Btn("RewardCloseButton", canvas).gameObject).GetComponent<Button>());
        string[] rewardNames = { "TutorialReward", "Headshots30Reward", "Kills150Reward", "G36Reward", "M4Reward", "Headshots100Reward" };
        var rewardObjects = Many(6, i => Obj(rewardNames[i], reward.transform, typeof(RectTransform), typeof(CanvasGroup)));
        Set(rewards, "rewards", rewardObjects);
        Set(rewards, "claimButtons", Many(6, i => Inactive(Btn("Claim", rewardObjects[i].transform).gameObject).GetComponent<Button>()));

        // Mission briefing, typed by LevelDescriptionManager; begin loads the level.
        var briefing = Panel("MissionBriefing", canvas, false);
        briefing.AddComponent<AudioSource>();
        var description = briefing.AddComponent<LevelDescriptionManager>();
        Set(sel, "mission_objective_panel", briefing);
        Set(description, "missionNameText", Text("MissionName", briefing.transform));
        Set(description, "levelNumberText", Text("LevelNumber", briefing.transform));
        Set(description, "zombieNumberText", Text("ZombieName", briefing.transform));
        Set(description, "levelDescriptionText", Text("Description", briefing.transform));
        Set(description, "levelRewardText", Text("Reward", briefing.transform));
        Set(description, "beginBtn", Btn("BeginButton", briefing.transform, sel.LoadSelectedLevel).gameObject);
        Btn("BackButton", briefing.transform, sel.OnBackFromMissionOjective);
        var models = Obj("ZombieModels", briefing.transform, typeof(RectTransform));
        for (int i = 0; i < 9; i++) Obj("ZombieModel" + i, models.transform);
        Set(description, "zombieModelHolder", models);
        var environments = Obj("Environments", briefing.transform, typeof(RectTransform));
        for (int i = 0; i < 5; i++) Obj("Environment" + i, environments.transform);
        Set(description, "environmentHolder", environments);
        description.levelDescriptionString = new[]
        {
            "The station is overrun. Clear the platforms and find a way out.",
            "The parking lot is full of the dead. Move car by car and keep your head.",
            "No light in the tunnel, only footsteps. Keep moving and keep firing.",
            "The park is quiet no more. Clear the paths before night falls.",
            "The last alley stands between you and the safe zone. End it here.",
        };
        description.zombieModelNumber = Many(25, l => l % 5 == 4 ? 7 + l / 5 % 2 : (l + l / 5) % 7);

        // Dialogue shown after a purchase.
        var dialogue = Inactive(Obj("DialoguePanel", canvas, typeof(RectTransform)));
        Set(sel, "dialouge_panel", dialogue);
        Text("Message", Obj("Box", dialogue.transform, typeof(RectTransform)).transform);
        Btn("DialogueOk", dialogue.transform, () => dialogue.SetActive(false));

        // First-run tutorial: each block panel's button takes the next step; it stands on the button it points at.
        (string field, Action step)[] blocks =
        {
            ("weaponIntroductionBlockPanel", sel.DeactivateWeaponIntroductionTutorial),
            ("weaponSelectionIntroductionBlockPanel", () => { sel.OnWeaponsSelectionClicked(); sel.DeactivateWeaponselectionIntroductionTutorial(); }),
            ("selectWeaponIntroductionBlockPanel", sel.ActivateWeaponUpgradeBarTutorial),
            ("weaponUpgradeBlockPanel", sel.DeactivateWeaponUpgradeBarTutorial),
            ("weaponUpgradeButtonBlockPanel", sel.DeactivateWeaponUpgradeButtonTutorial),
            ("equipButtonIntroductionPanel", sel.DeactivateWeaponEquipButtonTutorial),
            ("missionSelectionIntroductionBlockPanel", sel.DeactivateMissionIntroductionTutorial),
            ("chapterSelectionIntroductionBlockPanel", sel.DeactivateChapterIntroductionTutorial),
            ("levelSelectionIntroductionBlockPanel", sel.DeactivateLevelIntroductionTutorial),
            ("playButtonIntroductionBlockPanel", sel.DeactivatePlayButtonIntroductionTutorial),
        };
        foreach (var (field, step) in blocks)
        {
            var block = Inactive(Obj(char.ToUpper(field[0]) + field.Substring(1), canvas, typeof(RectTransform)));
            Btn("Next", block.transform, () => step());
            Set(sel, field, block);
        }

        Set(sel, "loadingPanel", LoadingPanel(canvas));
    }
}
