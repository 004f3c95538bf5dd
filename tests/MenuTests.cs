/*
 * Drives the menu scene through a Session as a player would, with commands such as "press", "wait"
 * and "slider", and reads the UI text and the DataManager behind it. Session.WithSave seeds
 * progress through DataManager calls before the menu opens. Opening a second Session on the same
 * SaveFolder checks that each change was written to disk. Checks cover mission selection, chapter
 * locks, the gun shop and upgrades, settings, rewards, the first-run tutorial, links and the
 * rotating splash and loading images.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The menu jobs M2-M9, driven as a player does from the start.</summary>
public class MenuTests
{
    [Fact]
    public void ChoosingAMissionTypesItsBriefingAndLoadsItsLevel()
    {
        using var game = new Session().ToMenu();
        game.Run("press Chapter2", "wait 0.5");
        // Chapter2 selects chapter index 1, whose first level is 5, since each chapter holds five
        // levels.
        Assert.Equal(5, game.Data.CurrentLevel);
        Assert.Equal("Deadly Parking", Session.Text("ChapterName"));
        game.Run("press OnLevelClick 7", "press PlayButton", "wait 0.1");
        Assert.False(Active("BeginButton"));                       // still typing
        game.Run("wait 2");
        Assert.Equal("Deadly parking", Session.Text("MissionName"));
        Assert.StartsWith("The parking lot", Session.Text("Description"));
        Assert.Equal("150", Session.Text("MissionBriefing/Reward"));
        // Level 7 is the third of chapter 1 (7 − 5 + 1 = 3), so the briefing reads MISSION-3 with
        // a 150 reward.
        Assert.Equal("MISSION-3", Session.Text("MissionNumber"));
        game.Run("press BackButton", "wait 1");
        // Back closes the briefing. Play must retype it before Begin can load the level.
        Assert.False(Active("MissionBriefing"));
        game.Run("press PlayButton", "wait 2", "press BeginButton", "wait 3");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // Beginning level 7 loads build index 2 and keeps CurrentLevel at 7.
        Assert.Equal(7, game.Data.CurrentLevel);
    }

    [Fact]
    public void ChapterClicksFollowLockAndCompletion()
    {
        // The first win, on level 9, comes before that level is open. The next five wins, on
        // levels 5 to 9, complete chapter 1 and open chapter 2.
        using var game = Session.WithSave(d => { d.CurrentLevel = 9; d.UpdatePlayerData(1, 0, true); for (int l = 5; l < 10; l++) { d.CurrentLevel = l; d.UpdatePlayerData(1, 0, true); } });
        game.ToMenu();
        game.Run("press OnChapterClicked 3");                      // locked: nothing changes
        Assert.Equal("Zombie Station", Session.Text("ChapterName"));
        // A click on the locked chapter 3 leaves both the chapter name and SelectedChapter
        // unchanged.
        Assert.Equal(0, game.Data.SelectedChapter);
        for (int i = 0; i < 10; i++)
        {
            game.Run("press OnChapterClicked 1", "press OnChapterClicked 0");
            // Chapter 0 is not complete, so clicking it always selects its first open level, 0.
            Assert.InRange(game.Data.CurrentLevel, 0, 0);
            game.Run("press OnChapterClicked 1");
            // Over ten rounds, every level picked for the completed chapter 1 stays within its
            // levels 5 to 9.
            Assert.InRange(game.Data.CurrentLevel, 5, 9);          // a level of the completed chapter
        }
        game.Run("press OnChapterClicked 2", "wait 1");
        // Chapter 2 is open but unplayed, so it starts at its first level, 10.
        Assert.Equal(10, game.Data.CurrentLevel);
        game.Run("press OnChapterClicked 2");                      // the same chapter again clears it
        Assert.False(Active("PlayButton"));
        game.Run("press OnChapterClicked 2", "press OnLevelClick 12", "press PlayButton", "wait 2", "press BeginButton", "wait 3");
        // Clicking chapter 2 once more selects it again. Level 12 loads build index 3.
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheShopSellsAGunOnlyForEnoughCoinsAndEquipsIt()
    {
        using var game = new Session().ToMenu();
        game.Run("press WeaponsButton", "wait 1", "press Gun1");
        // Gun1's price of 1500 is shown on the buy button, and its lock image is shown.
        Assert.Equal("1500", Session.Text("BuyButton/Label"));
        Assert.True(Session.Find("Lock").GetComponent<Image>().enabled);
        game.Run("press BuyButton");
        Assert.Equal("You do not have enough coins to buy this weapon.", Session.Text("Message"));
        Assert.False(game.Data.IsGunUnlocked(1));
        game.Data.TotalCoins = 2000;
        // With 2000 coins the purchase goes through. The message confirms it, the top bar drops to
        // 500 and the gun's name is shown.
        game.Run("press DialogueOk", "press BuyButton", "wait 2");
        Assert.Equal("Your new weapon is successfully unlocked.", Session.Text("Message"));
        Assert.True(game.Data.IsGunUnlocked(1));
        Assert.Equal("500", Session.Text("TopBar/Coins"));
        Assert.Equal("G36", Session.Text("GunName"));
        game.Run("press DialogueOk", "press Gun0", "press EquipButton");
        Assert.Equal(0, game.Data.SelectedWeapon);
        Assert.True(Active("SideWeapon0"));
        Assert.False(Active("SideWeapon1"));
        // A new Session on the same folder reads the equipped gun back from the save.
        using var again = new Session(game.SaveFolder).ToMenu();
        Assert.Equal(0, again.Data.SelectedWeapon);                // the equipped gun is saved
    }

    [Fact]
    public void UpgradesSpendCoinsRaiseTheStatAndPowerAndStopAtTheLastStep()
    {
        // Unlocking gun 1 requires it to be selected, so the save selects it, unlocks it, and then
        // reselects gun 0.
        using var game = Session.WithSave(d => { d.SelectedWeapon = 1; d.GunUnlocked(); d.SelectedWeapon = 0; });
        game.ToMenu();
        // Viewing Gun1 does not change the equipped gun, so the clip-size upgrade applies to gun
        // 0, the M9.
        game.Run("press WeaponsButton", "wait 1", "press Gun1", "press ClipSize");   // the M9 stays equipped
        Assert.Equal("+0.2", Session.Text("ReloadTime/Gain"));     // the reload time falls by 0.2 a step
        Assert.Equal("100", Session.Text("UpgradeButton/Label"));
        Assert.False(Session.Find("UpgradeButton").GetComponent<Button>().interactable);   // too few coins
        // Pressing a disabled button logs that it is not interactable and does nothing.
        Assert.Contains("UpgradeButton is not interactable", game.Run("press UpgradeButton"));
        game.Data.TotalCoins = 2000;
        game.Run("press ClipSize", "press UpgradeButton", "wait 1");
        Assert.Equal("1900", Session.Text("TopBar/Coins"));
        // One step takes the clip from 12 to 14 rounds, and the next step costs 200.
        Assert.Equal("14 RND", Session.Text("ClipSize/Value"));
        Assert.Equal("200", Session.Text("ClipSize/Cost"));
        Assert.True(Session.Find("ClipSize/Pips/Pip0").GetComponent<Image>().enabled);
        Assert.Equal("54", Session.Text("GunCurrentPower"));
        Assert.Equal(0.525f, Session.Find("GunPowerBar0").GetComponent<Image>().fillAmount, 3);
        // The power text, the bar fill and the stored power of gun 0 must all agree after the
        // rise.
        Assert.Equal(0.525f, game.Data.GetWeaponPower(0), 3);      // the power of the gun whose stat rose
        for (int i = 0; i < 4; i++) game.Run("press UpgradeButton", "wait 1");
        Assert.Equal("", Session.Text("ClipSize/Cost"));
        Assert.Equal(0f, Session.Find("UpgradeButton").GetComponent<CanvasGroup>().alpha);  // -1 hides it
        // Five steps cost 1500 in all, leaving 500 of the 2000.
        Assert.Equal(2000 - 1500, game.Data.TotalCoins);
        // After five steps of 2 rounds each, the clip stat (index 3) reaches 12 + 10 = 22. With no
        // step left the cost text is empty.
        Assert.Equal(22, game.Data.GetCurrentWeaponStatsValue()[3]);
        game.Run("press Gun1", "press EquipButton");
        // Equipping Gun1 shows the G36's own upgrades, and its clip pips are off.
        Assert.False(Session.Find("ClipSize/Pips/Pip0").GetComponent<Image>().enabled);   // the G36's clip is not upgraded
    }

    [Fact]
    public void SettingsChangeVolumeAndSensitivityAndAreSavedOnClose()
    {
        using var game = new Session().ToMenu();
        game.Run("press SettingsButton", "wait 1");
        Assert.Equal("100%", Session.Text("Volume"));
        game.Run("slider VolumeSlider 0.4", "slider SensitivitySlider 0.8");
        // The slider values 0.4 and 0.8 show as 40% and 80%, and the volume reaches AudioListener
        // at once.
        Assert.Equal("40%", Session.Text("Volume"));
        Assert.Equal("80%", Session.Text("Sensitivity"));
        Assert.Equal(0.4f, AudioListener.volume);
        game.Run("press SettingsCloseButton", "wait 1");
        Assert.False(Active("SettingsPanel"));
        using var again = new Session(game.SaveFolder).ToMenu();
        // Closing the panel saves both values, so a new Session on the same folder reads 0.4 and
        // 0.8.
        Assert.Equal(0.4f, again.Data.VolumeValue);
        Assert.Equal(0.8f, again.Data.SensitivityValue);
    }

    [Fact]
    public void RewardsShowWhenMetPayOnClaimAndStayGreyed()
    {
        // Owning gun 2 (the M4) meets the M4 reward, while gun 1 stays locked, so the G36 reward's
        // claim button stays hidden.
        using var game = Session.WithSave(d => { d.TutorialLevel = 3; d.TotalHeadshot = 130; d.TotalKill = 160; d.SelectedWeapon = 2; d.GunUnlocked(); d.SelectedWeapon = 0; });
        game.ToMenu();
        Assert.True(Active("RewardPanel"));                       // opened by itself
        Assert.True(Active("TutorialReward/Claim") && Active("Headshots30Reward/Claim") && Active("Kills150Reward/Claim")
            && Active("M4Reward/Claim") && Active("Headshots100Reward/Claim"));
        Assert.False(Active("G36Reward/Claim"));
        game.Run("press Headshots100Reward/Claim", "wait 1", "press Kills150Reward/Claim", "wait 1");
        // The two claims pay 800 coins and subtract their thresholds from the counts: 130 − 100 =
        // 30 headshots and 160 − 150 = 10 kills.
        Assert.Equal(800, game.Data.TotalCoins);
        Assert.Equal(30, game.Data.TotalHeadshot);
        Assert.Equal(10, game.Data.TotalKill);
        // A claimed reward is greyed to alpha 0.5 and its claim button is hidden. Both stay that
        // way after a restart.
        Assert.Equal(0.5f, Session.Find("Kills150Reward").GetComponent<CanvasGroup>().alpha);
        Assert.False(Active("Kills150Reward/Claim"));
        using var again = new Session(game.SaveFolder).ToMenu();
        Assert.False(Active("Kills150Reward/Claim"));
        Assert.Equal(0.5f, Session.Find("Headshots100Reward").GetComponent<CanvasGroup>().alpha);
        // With 30 headshots left, the 30-headshot reward can still be claimed.
        Assert.True(Active("Headshots30Reward/Claim"));
        Assert.Equal("800", Session.Text("TopBar/Coins"));
    }

    [Fact]
    public void TheFirstRunTutorialWalksElevenStepsAndLoadsTheLevel()
    {
        using var game = Session.WithSave(d => { d.TutorialLevel = 1; d.TotalCoins = 150; });
        // A save at TutorialLevel 1 opens the menu tutorial by itself. Each Next press moves one
        // step.
        var output = game.Run("wait 1", "press WeaponIntroductionBlockPanel/Next", "press WeaponSelectionIntroductionBlockPanel/Next", "wait 1");
        Assert.True(Active("WeaponPanel") && !Active("MissionPanel"));   // steps 3 to 7 show the weapon panel
        output += game.Run("press SelectWeaponIntroductionBlockPanel/Next", "press WeaponUpgradeBlockPanel/Next",
            "press WeaponUpgradeButtonBlockPanel/Next", "wait 1", "press EquipButtonIntroductionPanel/Next");
        Assert.True(Active("WeaponPanel"));
        Assert.Equal(2, game.Data.TutorialLevel);
        // The weapon part spends 100 of the 150 coins on an upgrade and raises TutorialLevel to 2.
        Assert.Equal(50, game.Data.TotalCoins);
        output += game.Run("press MissionSelectionIntroductionBlockPanel/Next", "wait 1", "press ChapterSelectionIntroductionBlockPanel/Next",
            "press DeactivateLevelIntroductionTutorial", "press PlayButtonIntroductionBlockPanel/Next", "wait 3");
        // Carriage returns are removed so that each logged step line can be matched with a plain
        // newline on any platform.
        for (int step = 1; step <= 11; step++) Assert.Contains("tutorial step : " + step + "\n", output.Replace("\r", ""));
        Assert.Equal(3, game.Data.TutorialLevel);
        Assert.Equal(1, game.Data.CurrentLevel);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // The finished tutorial sets TutorialLevel to 3 and selects level 1. The save on disk
        // already holds the 3 when the level scene loads.
        Assert.Contains("\"tutorialLevel\":3", File.ReadAllText(Path.Combine(game.SaveFolder, "playerData.json")));
    }

    [Fact]
    public void LinksOpenAndExitQuits()
    {
        using var game = new Session().ToMenu();
        var output = game.Run("press RateButton", "press MoreGamesButton", "press PrivacyButton");
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.example.zombie.shooter", output);
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/developer?id=Example+Studio", output);
        Assert.Contains("[OpenURL] https://www.example.com/privacy-policy", output);
        // The exit press returns false, and quitRequested is set.
        Assert.False(Host.Execute("press ExitButton"));
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void SplashAndLoadingImagesRotateAndTheSpinnerTurns()
    {
        using var game = new Session().ToMenu();
        // The first start shows splash image 1. A later start advances it to 2.
        Assert.Equal(1, game.Data.splashImageIndex);
        game.Run("press Chapter1", "press Chapter1", "press PlayButton", "wait 2", "press BeginButton", "wait 0.5");
        // The first level load shows loading image 0. After one load the saved loading index is 1.
        Assert.Equal("loading0", Session.Find("LoadingImage").GetComponent<Image>().sprite.name);
        var spinner = Session.Find("Spinner").transform.rotation;
        game.Run("wait 0.2");
        // The spinner's rotation changes within 0.2 s while the level loads.
        Assert.NotEqual(spinner.z, Session.Find("Spinner").transform.rotation.z);
        game.Run("wait 3");
        game.Data.SaveData();
        using var again = new Session(game.SaveFolder).ToMenu();
        Assert.Equal(2, again.Data.splashImageIndex);
        Assert.Equal(1, again.Data.loadingImageIndex);
    }
}
