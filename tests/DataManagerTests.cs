using System.IO;
using UnityEngine;
using Xunit;

/// <summary>DataManager's rules through the real class, woken as the splash scene wakes it.</summary>
public class DataManagerTests
{
    static DataManager Fresh(string folder = null)
    {
        Engine.Reset();
        Application.persistentDataPath = folder ?? Directory.CreateTempSubdirectory().FullName;
        return new GameObject("DataManager", typeof(AudioSource)).AddComponent<DataManager>();
    }

    [Fact]
    public void WinningTheNewestLevelOpensTheNextAndTheFifthCompletesTheChapter()
    {
        var dm = Fresh();
        Assert.Equal(2, dm.UnlockedChapters);
        dm.CurrentLevel = 1;
        dm.UpdatePlayerData(3, 100, true);
        Assert.Equal(0, dm.GetUnlockedLevels(0));   // level 1 was not open yet: nothing opens
        Assert.Equal(3, dm.GetLevelStars(1));
        for (int level = 0; level < 5; level++)
        {
            dm.CurrentLevel = level;
            dm.UpdatePlayerData(1, 10, true);
        }
        Assert.Equal(4, dm.GetUnlockedLevels(0));
        Assert.True(dm.IsMissionComplete(0));
        Assert.Equal(3, dm.GetLevelStars(1));         // the best stars stay
        Assert.Equal(150, dm.TotalCoins);
        for (int level = 5; level < 10; level++)
        {
            dm.CurrentLevel = level;
            dm.UpdatePlayerData(1, 0, true);
        }
        Assert.True(dm.IsMissionComplete(1));
        Assert.Equal(3, dm.UnlockedChapters);
        dm.CurrentLevel = 10;
        dm.UpdatePlayerData(1, 0, false);
        Assert.Equal(0, dm.GetUnlockedLevels(2));
    }

    [Fact]
    public void WeaponStatsRiseStepByStepUntilTheLastThenCostMinusOne()
    {
        var dm = Fresh();
        Assert.True(dm.IsGunUnlocked(0));
        Assert.False(dm.IsGunUnlocked(1));
        Assert.Equal(new float[] { 10, 5, 2, 12 }, dm.GetCurrentWeaponStatsValue());
        Assert.Equal(new[] { 100, 100, 100, 100 }, dm.GetWeaponUpdateCost());
        for (int step = 0; step < 5; step++)
        {
            dm.SetWeaponUpdateStats(3);
            dm.SetWeaponPower(0);
        }
        Assert.Equal(22, dm.GetCurrentWeaponStatsValue()[3]);
        Assert.Equal(new[] { 100, 100, 100, -1 }, dm.GetWeaponUpdateCost());
        Assert.Equal(0.625f, dm.GetWeaponPower(0), 3);
        Assert.Equal(62, dm.GetWeaponStats().currentPower);   // 62.5 rounds to even
        Assert.Equal(1500, dm.GetWeaponCost(0));
        dm.SelectedWeapon = 2;
        dm.GunUnlocked();
        Assert.True(dm.IsGunUnlocked(2));
        Assert.Equal(new[] { 300, 300, 300, 300 }, dm.GetWeaponUpdateCost());
    }

    [Fact]
    public void WhatIsSavedIsThereAtTheNextStart()
    {
        string folder = Directory.CreateTempSubdirectory().FullName;
        var dm = Fresh(folder);
        Assert.Equal(1, dm.VolumeValue);
        dm.TotalCoins = 420;
        dm.VolumeValue = 0.3f;
        dm.TutorialLevel = 2;
        dm.splashImageIndex = 2;
        dm.SetRewardAchievedStatus(4);
        dm.SaveData();
        dm = Fresh(folder);
        Assert.Equal(420, dm.TotalCoins);
        Assert.Equal(0.3f, dm.VolumeValue);
        Assert.Equal(2, dm.TutorialLevel);
        Assert.Equal(2, dm.splashImageIndex);
        Assert.True(dm.GetRewardAchievedStatus(4));
        Assert.False(dm.GetRewardAchievedStatus(3));
    }
}
