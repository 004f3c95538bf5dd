// The host's level scene (2 and 3) layout, the level prefabs (one per CurrentLevel) and the pooled prefabs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.FirstPerson;
using static Layout;

public static class LevelScenes
{
    const int Goals = 3;
    const float GoalSpacing = 10, SpawnAhead = 12;
    static readonly string[] ZombieTags = { "MaleZombie", "FemaleZombie", "MaleZombie_02", "FemaleZombie_02", "WorkerZombie_01", "WorkerZombie_02" };
    static readonly string[] BossTags = { "Boomer", "Spitter", "ZombieDog" };

    public static void Level()
    {
        var manager = Obj("GameManager", null, typeof(AudioSource));
        manager.GetComponent<AudioSource>().Play();
        var game = manager.AddComponent<GameManager>();
        Set(game, "levels", Many(25, l => GameObject.Prefab("Level" + (l + 1), "Untagged", go => BuildLevel(go, l))));
        var pooler = manager.AddComponent<ObjectPooler>();
        var pools = new List<ObjectPoolItem>();
        foreach (var tag in ZombieTags) pools.Add(Pool(GameObject.Prefab(tag, tag, Zombie), 4));
        for (int b = 0; b < 3; b++) { int type = b; pools.Add(Pool(GameObject.Prefab(BossTags[b], BossTags[b], go => Boss(go, type)), 1)); }
        pools.Add(Pool(GameObject.Prefab("TracerParticle", "TracerParticle", Effect), 5));
        pools.Add(Pool(GameObject.Prefab("BloodEffect", "BloodEffect", Effect), 5));
        pools.Add(Pool(GameObject.Prefab("Decal_Zombie", "Decal_Zombie", Effect), 5));
        pools.Add(Pool(GameObject.Prefab("LightningParticleEffect", "LightningParticleEffect", Effect), 1));
        pools.Add(Pool(GameObject.Prefab("FloatingText", "FloatingText", FloatingText), 3));
        Set(pooler, "itemsToPool", pools);
        var ui = manager.AddComponent<GameUIManager>();
        Hud(ui);

        var indicator = Obj("HitIndicator", null).AddComponent<HitIndicatorController>();
        indicator.spawnPointerObject = Obj("SpawnPointer", indicator.transform);
        indicator.indicatorHolder = (RectTransform)Obj("IndicatorHolder", indicator.transform, typeof(RectTransform)).transform;
        indicator.canvasGroup = indicator.indicatorHolder.gameObject.AddComponent<CanvasGroup>();
        indicator.canvasGroup.alpha = 0;
        var blood = Obj("HitBloodEffect", null).AddComponent<HitBloodEffect>();
        blood.bloodEffect = Obj("BloodParticles", blood.transform, typeof(ParticleSystem));
    }

    static ObjectPoolItem Pool(GameObject prefab, int amount) =>
        new ObjectPoolItem { objectToPool = prefab, amountToPool = amount, shouldExpand = true };

    static void Effect(GameObject go) => go.AddComponent<ParticleSystem>();

    static void FloatingText(GameObject go)
    {
        string[] texts = { "NICE SHOT", "HEADSHOT", "ZAPPED" };
        for (int i = 0; i < 3; i++) Text("Text" + i, go.transform, texts[i]);
    }

    static void Hud(GameUIManager ui)
    {
        var canvas = Obj("Canvas", null, typeof(RectTransform));
        ui.canvas = canvas;
        var c = canvas.transform;
        ui.coinCollect = new AudioClip("coin");
        ui.starCollect = new AudioClip("star");
        ui.headShotSound = new AudioClip("headshot");
        ui.tutorialPanel = Inactive(Obj("TutorialPanel", c, typeof(RectTransform)));
        Inactive(Btn("AimTutorial", ui.tutorialPanel.transform, ui.DisableAimAnimation, "Aim at the zombies").gameObject);
        Text("Shoot tutorial: press the shoot button", Inactive(Obj("ShootTutorial", ui.tutorialPanel.transform, typeof(RectTransform))).transform);
        ui.pauseButton = Btn("PauseButton", c, ui.Pause).gameObject;
        var dialogue = Panel("DialoguePanel", c, false);
        Set(ui, "dialougePanel", dialogue);
        Set(ui, "dialougeText", Text("DialogueText", dialogue.transform));
        var badge = Inactive(Obj("ObjectiveCompleteBadge", c, typeof(RectTransform)));
        Text("Text", badge.transform);
        Set(ui, "objectiveCompleteBadge", badge);
        var rage = Img("RageArt", c);
        var rageButton = Btn("RageArtButton", rage.transform, ui.OnRageArt);
        rageButton.interactable = false;
        Set(ui, "rageArtObject", rage.gameObject);
        Set(ui, "rageArtValue", Text("RageArtLeft", c));
        var shoot = Btn("ShootButton", c, ui.OnShootDown);
        Set(ui, "shootButton", shoot.gameObject);
        Set(ui, "autoFireButton", Btn("AutoFireButton", c, ui.OnAutoFire));
        Btn("ReloadButton", c, ui.Reload);
        ui.playerHurtPanel = Panel("PlayerHurtPanel", c, false);
        Inactive(Obj("HurtRight", ui.playerHurtPanel.transform, typeof(RectTransform)));
        Inactive(Obj("HurtLeft", ui.playerHurtPanel.transform, typeof(RectTransform)));
        ui.crosshair = new[] { Img("Crosshair", c), Img("CrosshairOnEnemy", c, false), Img("CrosshairShooting", c, false) };
        ui.txt_health_percentage = Text("Health", c, "100%");
        ui.weapon_images = Many(3, i => Inactive(Obj("WeaponImage" + i, c, typeof(RectTransform))));
        ui.txt_clip_size = Text("Ammo", c);
        ui.headshot_medal = Inactive(Obj("HeadshotMedal", c, typeof(RectTransform)));

        ui.pause_panel = Panel("PausePanel", c, false);
        ui.levelObjectives_bg = Many(3, i => { var bg = Img("Objective" + (i + 1), ui.pause_panel.transform); Text("Text", bg.transform); return bg; });
        Btn("ResumeButton", ui.pause_panel.transform, ui.Resume);
        Btn("RestartButton", ui.pause_panel.transform, ui.Restart);
        Btn("MenuButton", ui.pause_panel.transform, ui.SelectionScene);
        Btn("QuitLevelButton", ui.pause_panel.transform, ui.LevelQuit);

        ui.level_complete_panel = Panel("LevelCompletePanel", c, false);
        ui.coins_text = Text("Coins", ui.level_complete_panel.transform, "0");
        var starRow = Obj("Stars", ui.level_complete_panel.transform, typeof(RectTransform));
        string[] starParts = { "ObjectivesBadge1", "Star1", "ObjectivesBadge2", "Star2", "ObjectivesBadge3", "Star3" };
        foreach (var part in starParts) Inactive(Obj(part, starRow.transform, typeof(RectTransform)));
        ui.stars_images = Many(3, i => Img("StarImage" + (i + 1), ui.level_complete_panel.transform, false));
        ui.level_complete_button = Inactive(Btn("ContinueButton", ui.level_complete_panel.transform, ui.SelectionScene).gameObject);

        ui.level_failed_panel = Panel("LevelFailedPanel", c, false);
        ui.level_failed_button = Inactive(Obj("FailedButtons", ui.level_failed_panel.transform, typeof(RectTransform)));
        Btn("RetryButton", ui.level_failed_button.transform, ui.Restart);
        Btn("FailedMenuButton", ui.level_failed_button.transform, ui.SelectionScene);
        ui.blood_effect_image = Inactive(Obj("BloodEffectImage", c, typeof(RectTransform), typeof(Image), typeof(CanvasGroup)));
        ui.blood_effect_image.AddComponent<ImageHider>().canvasGroup = ui.blood_effect_image.GetComponent<CanvasGroup>();
        ui.loading_panel = MenuScenes.LoadingPanel(c);

        Set(ui, "objectiveComplete_sprite", new Sprite("objective_complete"));
        Set(ui, "objectivePending_sprite", new Sprite("objective_pending"));
        Set(ui, "rageButtonSprites", Sprites("rage_button", 2));
        Set(ui, "rageArtSprites", Sprites("rage_art", 2));
        Set(ui, "autoFireSprites", Sprites("auto_fire", 2));
    }

    static EnemyScriptableObject Behaviour(float range, float speed) => new EnemyScriptableObject
    {
        idleGroan = new AudioClip("groan"), deathSound = new AudioClip("death"), zombieHurt = new AudioClip("hurt"),
        attackSound = new AudioClip("attack"), range = range, approachSpeed = speed, damage = 5,
    };

    /// <summary>Body and head hit spheres, each a bone that leads back to the TargetScript.</summary>
    static void Bones(Transform parent)
    {
        int layer = LayerMask.NameToLayer("Target");
        var body = Obj("Body", parent, new Vector3(0, 1, 0), typeof(SphereCollider), typeof(Rigidbody), typeof(EnemyBone), typeof(MeshRenderer));
        body.tag = "Target"; body.layer = layer;
        body.GetComponent<SphereCollider>().radius = 0.6f;
        var head = Obj("Head", parent, new Vector3(0, 1.7f, 0), typeof(SphereCollider), typeof(Rigidbody), typeof(EnemyBone));
        head.tag = "Head"; head.layer = layer;
        head.GetComponent<SphereCollider>().radius = 0.35f;
    }

    static void Zombie(GameObject go)
    {
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<TargetScript>();
        var enemy = go.AddComponent<EnemyController>();
        enemy.enemyObj = Behaviour(3, 1.5f);
        enemy.attackRate = 0.5f;
        Bones(go.transform);
    }

    /// <summary>Boss type 0 the boomer (explodes), 1 the spitter, 2 the dog; animation events as the clips carry them.</summary>
    static void Boss(GameObject go, int type)
    {
        go.AddComponent<NavMeshAgent>();
        var anim = go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<TargetScript>().isBoss = true;
        var boss = go.AddComponent<BossController>();
        boss.enemyObj = Behaviour(3, 1.5f);
        boss.isSpiter = type == 1;
        boss.isDog = type == 2;
        boss.bloodSpray = Obj("BloodSpray", go.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        boss.zombieMesh = Obj("Mesh", go.transform);
        Bones(boss.zombieMesh.transform);
        if (type == 0)
        {
            anim.BindEvent("explode", 1.5f, "ExplodeBoss");
            boss.zombieInParts = Inactive(Obj("Parts", go.transform));
            var parts = boss.zombieInParts.AddComponent<ExplodeZombie>();
            Set(parts, "bloodPS", Obj("BloodBurst", boss.zombieInParts.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
            for (int i = 0; i < 4; i++) Obj("Part" + i, boss.zombieInParts.transform, typeof(Rigidbody)).GetComponent<Rigidbody>().isKinematic = true;
        }
        else if (type == 1)
        {
            anim.BindEvent("spit", 0.3f, "SprayBlood", 0);
            anim.BindEvent("spit", 0.6f, "DamagePlayer");
            anim.BindEvent("spit", 1f, "SprayBlood", 1);
        }
    }

    /// <summary>
    /// A level: LevelManager with its spawn settings, the player, three goals along +z with their
    /// look-at points, triggers and area targets; the last level of each chapter adds the three
    /// bosses on the last waypoint and civilians.
    /// </summary>
    public static void BuildLevel(GameObject root, int level)
    {
        var t = root.transform;
        bool boss = level % 5 == 4;
        var objective = DataManager.instance.GetLevelObjective(level);
        int zombies = objective.zombieCount - (boss ? 3 : 0);

        var lm = Obj("LevelManager", t, typeof(AudioSource)).AddComponent<LevelManager>();
        lm.victory = new AudioClip("victory");
        lm.failure = new AudioClip("failure");
        var spawn = new SpawnManager { isBossLevel = boss, zombieType = new[] { level % 6, (level + 1) % 6, (level + 2) % 6, (level + 3) % 6 } };
        var points = new IndividualSpawnPoint[Goals];
        for (int g = 0; g < Goals; g++)
        {
            int count = zombies / Goals + (g < zombies % Goals ? 1 : 0);
            var left = Obj("Spawn" + g + "A", t, new Vector3(0, 0, (g + 1) * GoalSpacing + SpawnAhead)).transform;
            var right = Obj("Spawn" + g + "B", t, new Vector3(0, 0, (g + 1) * GoalSpacing + SpawnAhead + 2)).transform;
            points[g] = new IndividualSpawnPoint
            {
                spawnPoint = new[]
                {
                    new SpawnPoint { spawnTransform = left, numberOfObjects = (count + 1) / 2, minDelayInSpawning = 1, maxDelayInSpawning = 2 },
                    new SpawnPoint { spawnTransform = right, numberOfObjects = count / 2, minDelayInSpawning = 1, maxDelayInSpawning = 2 },
                }
            };
        }
        Set(spawn, "spawnPoints", points);
        var bossSpawn = Obj("BossSpawn", t, new Vector3(0, 0, Goals * GoalSpacing + SpawnAhead)).transform;
        Set(spawn, "zombiBossWave", !boss ? new ZombieBossWave[0] : Many(3, b => new ZombieBossWave
        {
            bossType = b, numberOfObjects = 1, spawnPoint = bossSpawn, minDelayInSpawning = 2 + 3 * b, maxDelayInSpawning = 2 + 3 * b,
        }));
        Set(lm, "spawnManager", spawn);
        Set(lm, "areaTargets", Many(Goals, g => Inactive(Obj("AreaTargets" + g, t))));
        if (boss)
        {
            var civilians = Obj("Civilians", t);
            for (int i = 0; i < 2; i++)
            {
                var civilian = Obj("Civilian" + (i + 1), civilians.transform, new Vector3(3 * (2 * i - 1), 0, 5), typeof(AudioSource), typeof(CivilianHealth));
                civilian.GetComponent<AudioSource>().Play();
            }
            Set(lm, "civillian", civilians);
        }

        var holder = Obj("PlayerHolder", t, typeof(NavMeshAgent), typeof(Animator), typeof(FirstPersonController));
        holder.tag = "PlayerHolder";
        holder.GetComponent<NavMeshAgent>().speed = 4;
        holder.GetComponent<Animator>().enabled = false;
        var dc = holder.AddComponent<DestinationController>();
        dc.fpsController = holder.GetComponent<FirstPersonController>();
        var player = Obj("Player", holder.transform, typeof(SphereCollider));
        player.tag = "Player";
        player.GetComponent<SphereCollider>().center = new Vector3(0, 1, 0);
        player.AddComponent<PlayerHealth>();
        var cam = Obj("CameraHolder", player.transform, new Vector3(0, 1.5f, 0), typeof(Camera));
        cam.tag = "MainCamera";
        var guns = Obj("GunsParent", cam.transform, typeof(Animator));
        guns.tag = "GunsParent";
        string[] gunNames = { "M9", "G36", "M4" };
        float[] fireRates = { 5, 10, 12 };
        for (int i = 0; i < 3; i++)
        {
            var gun = Inactive(Obj(gunNames[i], guns.transform, typeof(Animator), typeof(AudioSource)));
            var muzzle = Obj("MuzzleFlash", gun.transform, typeof(ParticleSystem));
            var gs = gun.AddComponent<GunScript>();
            gs.gunID = i;
            gs.isPistol = i == 0;
            gs.fireRate = fireRates[i];
            gs.shootSound = new AudioClip(gunNames[i] + "_shot");
            gs.reloadSound = new AudioClip(gunNames[i] + "_reload");
            gs.muzzleFlashPS = muzzle.GetComponent<ParticleSystem>();
            gs.pistolBulletTracer = gs.riffelBulletTracer = muzzle.transform;
        }
        guns.AddComponent<WeaponSwitcher>();

        dc.goal = new Transform[Goals];
        dc.lookAt = new Transform[Goals];
        for (int g = 0; g < Goals; g++)
        {
            float z = (g + 1) * GoalSpacing;
            dc.goal[g] = Obj("Goal" + (g + 1), t, new Vector3(0, 0, z)).transform;
            dc.lookAt[g] = Obj("LookAt" + (g + 1), t, new Vector3(0, 1.5f, z + GoalSpacing)).transform;
            var trigger = Obj("Trigger" + (g + 1), t, new Vector3(0, 0, z), typeof(SphereCollider));
            trigger.GetComponent<SphereCollider>().isTrigger = true;
            trigger.GetComponent<SphereCollider>().radius = 1;
            trigger.AddComponent<TriggerScript>().waypoint = g;
        }

        var walls = Obj("InvisibleWalls", t);
        for (int i = 0; i < 2; i++) Obj("Wall" + (i + 1), walls.transform, typeof(MeshRenderer));
        walls.AddComponent<MeshRendererDisable>();
    }
}
