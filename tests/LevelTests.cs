/*
 * Plays the level scenes through a Session, which sends commands such as "press", "wait" and
 * "scroll" and returns the console output. Checks read the scene's objects, the managers'
 * singletons and the saved data. Played seeds a save that is past the tutorial, so the player
 * moves at once, while a new Session starts on the aim/shoot tutorial. Several checks place
 * zombies by hand or empty the pool to test one rule at a time. Analytics lines in the output show
 * whether a level was started, completed, failed or quit.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The level jobs L1-L11 and the rules they rest on, from the start command's scenes.</summary>
public class LevelTests
{
    /// <summary>
    /// Every movement check reads the player's z, because the route runs along the z axis between
    /// goals at 10 and 20.
    /// </summary>
    static Vector3 PlayerAt => GameManager.instance.Player.transform.position;
    /// <summary>
    /// TutorialLevel 1 in the save skips the level tutorial, so the pause button shows and the
    /// route starts without a tap.
    /// </summary>
    static Session Played() => Session.WithSave(d => d.TutorialLevel = 1);

    [Fact]
    public void TheLevelStartsWithItsPrefabGunHudObjectivesAndTheAimShootTutorial()
    {
        using var game = new Session().ToLevel(0);
        Assert.True(Active("Level1(Clone)"));
        Assert.True(Active("M9"));
        Assert.False(Active("G36"));
        Assert.Equal("12", Session.Text("Ammo"));
        Assert.Equal("100%", Session.Text("Health"));
        Assert.Equal("1", Session.Text("RageArtLeft"));
        Assert.True(Active("WeaponImage0"));
        Assert.Equal("Kill 6 zombies.", GameUIManager.instance.levelObjectives_bg[0].transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.True(Active("AimTutorial"));
        Assert.False(Active("PauseButton"));
        // Three seconds pass and the player still stands at z 0, because movement is held until
        // the tutorial is finished.
        game.Run("wait 3");
        Assert.Equal(0, PlayerAt.z);                               // waits for the tutorial
        game.Run("press AimTutorial");
        Assert.True(Active("ShootTutorial"));
        // Holding shoot for 1.2 s and then releasing it ends the tutorial and hides its panel,
        // after which the route begins.
        game.Run("press ShootButton", "wait 1.2", "press OnShootUp");
        Assert.False(Active("TutorialPanel"));
        game.Run("wait 2.5");
        Assert.True(PlayerAt.z > 0);
    }

    [Fact]
    public void TheRouteWalksGoalToGoalAndEachWaveSpawnsClearsAndMovesOn()
    {
        using var game = Played().ToLevel(0);
        Assert.True(Active("PauseButton"));
        Assert.True(Active("DialoguePanel"));
        game.Run("wait 5");
        // After 5 s the player has reached the first goal at z 10, and that goal's wave of 2
        // targets is marked Spawned.
        Assert.Equal(10, PlayerAt.z);
        Assert.Equal(2, LevelManager.instance.ActiveTargets);
        Assert.Equal(WaveStatus.Spawned, LevelManager.instance.CurrentWaveStatus);
        game.Run("wait 2.5");
        var wave = Session.Zombies();
        Assert.Equal(2, wave.Count);
        // Each zombie is killed outright with 100 damage, so the wave's clearing delay starts from
        // this moment.
        foreach (var z in wave) z.TakeDamage(100, 0);
        game.Run("wait 1.5");
        Assert.Equal(10, PlayerAt.z);                              // the wave clears 2 s after the last kill
        game.Run("wait 0.6");
        // 1.5 s after the kills the player is still at 10, and by 2.1 s it has moved, which puts
        // the clearing delay at about 2 s.
        Assert.True(PlayerAt.z > 10);
        game.Run("wait 3");
        // The next goal is at z 20 and again holds 2 targets. The level status stays Start, since
        // more waves remain.
        Assert.Equal(20, PlayerAt.z);
        Assert.Equal(2, LevelManager.instance.ActiveTargets);
        Assert.Equal(LevelStatus.Start, LevelManager.instance.CurrentLevelStatus);
    }

    [Fact]
    public void ZombiesThePoolCannotGiveAreDroppedAndTheLevelStillEnds()
    {
        using var game = Played().ToLevel(0);
        // Emptying both pool lists means no zombie can be fetched. The run must then skip each
        // spawn instead of waiting on it forever.
        Layout.Set(ObjectPooler.SharedInstance, "pooledObjects", new List<GameObject>());
        Layout.Set(ObjectPooler.SharedInstance, "itemsToPool", new List<ObjectPoolItem>());
        var output = game.Run("wait 40");
        Assert.Contains("[Analytics] level_complete level_index=1", output);
        // The level still completes within 40 s, and no target is counted down, because none was
        // ever spawned.
        Assert.Equal(0, LevelManager.instance.TargetDownCount);
    }

    [Fact]
    public void ZombiesApproachAttackHurtThePlayerAndDieBackIntoThePool()
    {
        using var game = Played().ToLevel(0);
        game.Run("wait 7");
        var zombie = Session.Zombies().First();
        // The first zombie appears more than 5 units away and then walks up to its 3-unit attack
        // range. The 0.01 allows for float error.
        Assert.True((zombie.transform.position - PlayerAt).magnitude > 5);
        Assert.True(game.WaitUntil(() => (zombie.transform.position - PlayerAt).magnitude <= 3.01f, 30));
        Assert.True(game.WaitUntil(() => PlayerHealth.instance.CurrentPlayerHealth < 100, 5));
        // The health text must follow the health value, shown as that number with a percent sign.
        Assert.Equal(PlayerHealth.instance.CurrentPlayerHealth + "%", Session.Text("Health"));
        zombie.TakeDamage(100, 0);
        Assert.True(zombie.isDead);
        Assert.Equal(1, LevelManager.instance.TargetDownCount);
        game.Run("wait 2.1");
        Assert.False(zombie.gameObject.activeSelf);
        // 2.1 s after death the zombie is inactive, and the pooler hands back that same object for
        // its tag, so dead zombies are reused.
        Assert.Same(zombie.gameObject, ObjectPooler.SharedInstance.GetPooledObject(zombie.tag));
    }

    [Fact]
    public void ShootingHitsBodyAndHeadCountsHeadshotsAndReloads()
    {
        using var game = new Session().ToLevel(0);
        var body = Session.Place("MaleZombie", new Vector3(0, 0, 6));
        game.Run("wait 0.1", "press ShootButton", "wait 0.1", "press OnShootUp", "wait 0.3");
        // The zombie's health falls from 10 to 5, so a body shot from the starting gun does 5
        // damage and uses 1 of its 12 rounds.
        Assert.Equal(5, body.health);                              // one body shot of 10
        Assert.Equal("11", Session.Text("Ammo"));
        Assert.True(Session.Find("CrosshairOnEnemy").GetComponent<Image>().enabled);
        body.gameObject.SetActive(false);
        // Placing the target 0.2 lower puts the crosshair on its head. The earlier zombie is
        // hidden so that it cannot take the shot.
        var head = Session.Place("FemaleZombie", new Vector3(0, -0.2f, 6));
        game.Run("wait 0.1", "press ShootButton", "wait 0.1", "press OnShootUp");
        Assert.True(head.isDead);                                  // doubled damage in the head
        Assert.Equal(1, GunScript.instance.TotalHeadshot);
        Assert.True(Active("HeadshotMedal"));
        Assert.Contains(Session.Objects(), o => o.name == "Text1" && o.transform.parent.gameObject.name == "FloatingText(Clone)");
        // Half a second into the reload the gun still reports reloading. After 1.6 s more the clip
        // is back to 12.
        game.Run("press ReloadButton", "wait 0.5");
        Assert.True(GunScript.instance.IsReloading);
        game.Run("wait 1.6");
        Assert.Equal("12", Session.Text("Ammo"));
        game.Run("press AutoFireButton");
        // Auto-fire hides the manual shoot button and switches the toggle's sprite. A zombie
        // placed in front then dies within a second with no press.
        Assert.False(Active("ShootButton"));
        Assert.Equal("auto_fire1", Session.Find("AutoFireButton").GetComponent<Image>().sprite.name);
        var next = Session.Place("MaleZombie_02", new Vector3(0, 0, 6));
        game.Run("wait 1");
        Assert.True(next.isDead);
        Session.Place("FemaleZombie_02", new Vector3(0, 0, 6));
        game.Run("wait 0.1", "press AutoFireButton");              // auto-fire off while firing
        var ammo = Session.Text("Ammo");
        game.Run("wait 1");
        // Turning auto-fire off mid-burst must stop the shooting, so the ammo text stays the same
        // for the next second.
        Assert.Equal(ammo, Session.Text("Ammo"));
    }

    [Fact]
    public void HeadshotsCountOnlyWhenTheShotCanKill()
    {
        using var game = new Session().ToLevel(5);
        var zombie = Session.Place("MaleZombie", new Vector3(0, -0.2f, 6));
        // On level index 5 a zombie starts with 25 health instead of the 10 seen on level 0.
        Assert.Equal(25, zombie.health);
        game.Run("wait 0.1", "press ShootButton", "wait 0.1", "press OnShootUp", "wait 0.3");
        // A head shot takes the zombie from 25 to 5, which is 20 damage. The zombie survives, so
        // no headshot is counted.
        Assert.Equal(5, zombie.health);
        Assert.Equal(0, GunScript.instance.TotalHeadshot);
        game.Run("press ShootButton", "wait 0.1", "press OnShootUp");
        Assert.True(zombie.isDead);
        // The second head shot kills, and only this one is counted, so a headshot counts only on a
        // shot that kills.
        Assert.Equal(1, GunScript.instance.TotalHeadshot);
    }

    [Fact]
    public void ABossLevelBringsTheBoomerSpitterAndDogOnItsLastWaypoint()
    {
        using var game = Played().ToLevel(4);
        // With auto-fire on, 80 s is enough to reach the last waypoint, where all three boss types
        // 0, 1 and 2 spawn. The check looks for the log text exactly as the code writes it.
        var output = game.Run("press AutoFireButton", "wait 80");
        Assert.Contains("spawning boos of type = 0", output);
        Assert.Contains("spawning boos of type = 1", output);
        Assert.Contains("spawning boos of type = 2", output);
        Assert.Contains("[Analytics] level_complete level_index=5", output);
        // The level ends with 9 targets down, bosses included.
        Assert.Equal(9, LevelManager.instance.TargetDownCount);
    }

    [Fact]
    public void BossesHurtThePlayerEachInItsWay()
    {
        using var game = new Session().ToLevel(4);                  // the player waits for the tutorial
        var boomer = Session.Place("Boomer", new Vector3(0, 0, 6));
        game.Run("wait 4");
        // 100 falls to 85, so the Boomer's blast does 15. The Boomer is gone 2 s later and counts
        // as one target down.
        Assert.Equal(85, PlayerHealth.instance.CurrentPlayerHealth);  // the blast
        game.Run("wait 2");
        Assert.False(boomer.gameObject.activeSelf);
        Assert.Equal(1, LevelManager.instance.TargetDownCount);
        var spitter = Session.Place("Spitter", new Vector3(0, 0, 6));
        game.Run("wait 3.5");
        // 85 falls to 70, so one spit does 15.
        Assert.Equal(70, PlayerHealth.instance.CurrentPlayerHealth);  // one spit
        spitter.TakeDamage(1000, 0);
        var dog = Session.Place("ZombieDog", new Vector3(0, 0, 6));
        // 70 falls to 65, so one dog bite does 5. A bite also shows one of the two side hurt
        // images.
        Assert.True(game.WaitUntil(() => PlayerHealth.instance.CurrentPlayerHealth == 65, 3));   // one bite
        Assert.True(Active("PlayerHurtPanel/HurtRight") || Active("PlayerHurtPanel/HurtLeft"));
        dog.TakeDamage(1000, 0);
        var walking = Session.Place("Spitter", new Vector3(0, 0, 20));
        game.Run("wait 0.5");
        walking.TakeDamage(1000, 0);                                 // one shot while it walks up
        game.Run("wait 2.1");
        // The spitter killed while walking is back in the pool after 2.1 s, so placing a Spitter
        // returns that same object. It must then attack again as usual and not keep its old state.
        Assert.Same(walking, Session.Place("Spitter", new Vector3(0, 0, 6)));
        Assert.True(game.WaitUntil(() => PlayerHealth.instance.CurrentPlayerHealth < 65, 5));   // back from the pool, it spits
    }

    [Fact]
    public void RageArtWaitsItsCooldownKillsTheZombiesAndRunsOut()
    {
        using var game = Played().ToLevel(0);
        // The rage-art button starts disabled and only becomes usable once its cooldown image has
        // filled.
        Assert.False(Session.Find("RageArtButton").GetComponent<Button>().interactable);
        game.Run("wait 7");
        Assert.InRange(Session.Find("RageArt").GetComponent<Image>().fillAmount, 0.4f, 0.5f);   // 20 s to reload
        game.Run("wait 12");
        Assert.True(Session.Find("RageArtButton").GetComponent<Button>().interactable);
        var wave = Session.Zombies();
        Assert.NotEmpty(wave);
        game.Run("press RageArtButton");
        // Pressing it spawns the lightning effect. Within 0.6 s every zombie alive at that moment
        // is dead and the "Text2" floating text appears.
        Assert.True(Active("LightningParticleEffect(Clone)"));
        game.Run("wait 0.6");
        Assert.All(wave, z => Assert.True(z.isDead));
        Assert.Contains(Session.Objects(), o => o.name == "Text2");
        // The level allows one use, so the count drops from 1 to 0.
        Assert.Equal("0", Session.Text("RageArtLeft"));
        game.Run("wait 25");
        Assert.False(Session.Find("RageArtButton").GetComponent<Button>().interactable);
        // After 25 s the button stays disabled and the fill stays at 0, because no uses are left
        // to reload.
        Assert.Equal(0, Session.Find("RageArt").GetComponent<Image>().fillAmount);
    }

    [Fact]
    public void AWonLevelCountsStarsAndCoinsSavesAndOpensTheNextLevel()
    {
        using var game = new Session().ToLevel(0);
        // This plays level 0 from a new save, tutorial included, and lets auto-fire finish the six
        // kills the objective asks for.
        var output = game.Run("press AimTutorial", "press ShootButton", "wait 1.5", "press OnShootUp", "press AutoFireButton", "wait 70");
        Assert.Contains("[Analytics] level_complete level_index=1", output);
        Assert.True(Active("ContinueButton"));
        Assert.Equal(game.Data.TotalCoins.ToString(), Session.Text("LevelCompletePanel/Coins"));
        // The coin total is at least 180: 100, plus 6 kills at 5 each, plus 50.
        Assert.True(game.Data.TotalCoins >= 100 + 6 * 5 + 50);
        Assert.True(Active("Stars/Star1") && Active("Stars/ObjectivesBadge1"));
        Assert.Equal(6, game.Data.TotalKill);
        Assert.Equal(1, game.Data.TutorialLevel);
        Assert.Equal(1, game.Data.GetUnlockedLevels(0));
        // The save file must already hold the new unlocked count, written as the first entry of
        // unlockedLevels, before Continue is pressed.
        Assert.Contains("\"unlockedLevels\":[1,", File.ReadAllText(Path.Combine(game.SaveFolder, "playerData.json")));
        game.Run("press ContinueButton", "wait 3");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Continue loads build index 1, the menu, where chapter 1's badge now shows 2 missions.
        Assert.Equal("2", Session.Text("Chapter1/MissionBadge/Missions"));
    }

    [Fact]
    public void StarsAndCoinsFollowHeadshotsHealthAndKills()
    {
        using var game = new Session().ToLevel(0);
        GameUIManager.instance.ShowLevelCompletePanel(30, 6);       // objectives: 1 headshot, 40 health
        // 180 coins is 100 + 6 × 5 + 50. With health 30 and no headshot, only one star is earned.
        Assert.Equal(100 + 6 * 5 + 50, game.Data.TotalCoins);
        Assert.Equal(1, game.Data.GetLevelStars(0));
        GameUIManager.instance.HeadshotMedal();
        GameUIManager.instance.ShowLevelCompletePanel(100, 2);
        // After the medal and with full health, the second call adds 100 + 2 × 5 + 10 + 50 = 170
        // to the earlier 180. All three star images are shown and the stored stars rise to 3.
        Assert.Equal(180 + 100 + 2 * 5 + 10 + 50, game.Data.TotalCoins);
        Assert.Equal(3, game.Data.GetLevelStars(0));
        Assert.True(GameUIManager.instance.stars_images.All(s => s.enabled));
    }

    [Fact]
    public void ALostLevelPlaysItsSoundsAndShowsTheFailedPanel()
    {
        using var game = Played().ToLevel(0);
        // With no shooting, 60 s of zombie attacks kills the player, and a level_fail line is
        // logged.
        var output = game.Run("wait 60");
        Assert.Contains("[Analytics] level_fail level_index=1", output);
        Assert.True(PlayerHealth.instance.IsDead);
        Assert.Equal("0%", Session.Text("Health"));
        Assert.True(Active("LevelFailedPanel") && Active("FailedButtons"));
        // The failed panel's canvas group has faded fully in, to alpha 1 within 3 decimals.
        Assert.Equal(1, Session.Find("LevelFailedPanel").GetComponent<CanvasGroup>().alpha, 3);   // zombies hit on
        var music = GameManager.instance.GetComponent<AudioSource>();
        Assert.False(music.enabled);
        var sound = LevelManager.instance.GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Assert.Equal("failure", sound.clip.name);
        // A failed level pays no coins. Retry reloads the level with the health text back at 100%.
        Assert.Equal(0, game.Data.TotalCoins);
        game.Run("press RetryButton", "wait 3");
        Assert.Equal("100%", Session.Text("Health"));
    }

    [Fact]
    public void PauseResumeRestartBackToMenuAndQuitLevel()
    {
        using var game = Played().ToLevel(0);
        game.Run("press PauseButton", "wait 0.5");
        Assert.True(Active("PausePanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("objective_complete", Session.Find("Objective3").GetComponent<Image>().sprite.name);
        var z = PlayerAt.z;
        game.Run("wait 2");
        // With the time scale at 0, the player's z does not change over 2 s of waiting.
        Assert.Equal(z, PlayerAt.z);
        game.Run("press ResumeButton", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Active("PausePanel"));
        var output = game.Run("press PauseButton", "wait 0.5", "press RestartButton", "wait 3");
        Assert.Contains("[Analytics] level_start level_index=1", output);
        // Restart reloads build index 2, the level scene, and logs a new level_start.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        output = game.Run("press PauseButton", "wait 0.1", "press RestartButton", "wait 3");
        Assert.Contains("[Analytics] level_start level_index=1", output);   // left before the fade ended
        output = game.Run("press PauseButton", "wait 0.5", "press MenuButton", "wait 3");
        Assert.Contains("[Analytics] level_quit level_index=1", output);
        // Menu logs level_quit and loads build index 1. The LevelQuit button then does the same
        // from a freshly loaded level.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        game.ToLevel(0);
        output = game.Run("press LevelQuit", "wait 3");
        Assert.Contains("[Analytics] level_quit level_index=1", output);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void TheScrollWheelSwitchesGunsAndWraps()
    {
        using var game = Session.WithSave(d => d.SelectedWeapon = 1).ToLevel(0);
        game.Run("wait 1");
        Assert.True(Active("G36"));                                // the equipped gun stays in hand
        Assert.False(Active("M9"));
        // G36 is gun 1. Scrolling up moves to M4, and scrolling up again wraps to M9.
        game.Run("scroll 1", "wait 0.5", "scroll 1", "wait 0.5");
        Assert.True(Active("M9"));                                 // up from the last gun wraps to the first
        // Scrolling down from M9 wraps back to M4. A shot must then spend M4 rounds, so the ammo
        // text moves off its full 30.
        game.Run("scroll -1", "wait 0.5", "press ShootButton", "wait 0.5", "press OnShootUp");
        Assert.True(Active("M4"));
        Assert.False(Active("M9") || Active("G36"));
        Assert.NotEqual("30", Session.Text("Ammo"));               // the gun in hand fires
    }

    [Fact]
    public void HitIndicatorImageHiderBloodEffectMeshHiderAndCiviliansSilenced()
    {
        using var game = new Session().ToLevel(4);
        // Every mesh renderer under InvisibleWalls is disabled when the level starts.
        Assert.All(Session.Find("InvisibleWalls").transform.GetComponentsInChildren<MeshRenderer>(), r => Assert.False(r.enabled));
        var indicator = HitIndicatorController.instance.canvasGroup;
        HitIndicatorController.instance.ShowHitIndicator(Session.Place("MaleZombie", new Vector3(0, 0, 5)).transform);
        // A zombie ahead at z 5 leaves the indicator hidden. One at x 5, to the side, shows it at
        // alpha 1.
        Assert.Equal(0, indicator.alpha);                          // ahead: no indicator
        HitIndicatorController.instance.ShowHitIndicator(Session.Place("MaleZombie", new Vector3(5, 0, 0)).transform);
        Assert.Equal(1, indicator.alpha);
        var holder = HitIndicatorController.instance.indicatorHolder;
        float right = holder.rotation.z;
        HitIndicatorController.instance.ShowHitIndicator(Session.Place("MaleZombie", new Vector3(-5, 0, 0)).transform);
        Assert.NotEqual(0, right);
        // Mirroring the zombie to x −5 flips the sign of the holder's z rotation, so left and
        // right hits point opposite ways.
        Assert.Equal(-right, holder.rotation.z, 3);                // left and right point opposite ways
        game.Run("wait 1");
        // After 1 s the indicator has faded back to 0.
        Assert.Equal(0, indicator.alpha);
        HitBloodEffect.instance.ShowHitBloodEffect(new Vector3(1, 2, 3));
        Assert.True(HitBloodEffect.instance.bloodEffect.GetComponent<ParticleSystem>().isPlaying);
        var civilians = Session.Find("Civilians").transform.GetComponentsInChildren<AudioSource>();
        Assert.All(civilians, c => Assert.True(c.isPlaying));
        PlayerHealth.instance.TakeDamage(100);
        // Civilian audio plays during the level and stops once the player is killed by 100 damage.
        Assert.All(civilians, c => Assert.False(c.isPlaying));
        Assert.True(Active("BloodEffectImage"));
        game.Run("wait 1.5");
        Assert.False(Active("BloodEffectImage"));                  // the image hider fades it out
    }
}
