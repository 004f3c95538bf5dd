/*
 * Checks DataManager's progress and shop rules by calling the component directly, with no scene
 * driving it. Fresh builds each instance on its own save folder, so counts from one check cannot
 * leak into another. The first check traces wins across chapters 0 to 2. The second reads a gun's
 * price and the upgrade costs of the selected gun.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>DataManager's rules through the real class, woken as the splash scene wakes it.</summary>
public class DataManagerTests
{
    /// <summary>
    /// The engine reset and the save path are set before AddComponent, so the new component reads
    /// this folder when it wakes. Passing a folder lets a caller reopen an existing save.
    /// </summary>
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
        // Winning levels 0 to 4 in order completes chapter 0. Each win opens the next level, so
        // the chapter ends with 4 unlocked levels.
        for (int level = 0; level < 5; level++)
        {
            dm.CurrentLevel = level;
            dm.UpdatePlayerData(1, 10, true);
        }
        Assert.Equal(4, dm.GetUnlockedLevels(0));
        Assert.True(dm.IsMissionComplete(0));
        Assert.Equal(3, dm.GetLevelStars(1));         // the best stars stay
        // 150 coins is the 100 from the first win plus five wins of 10 each.
        Assert.Equal(150, dm.TotalCoins);
        for (int level = 5; level < 10; level++)
        {
            dm.CurrentLevel = level;
            dm.UpdatePlayerData(1, 0, true);
        }
        Assert.True(dm.IsMissionComplete(1));
        // Once chapters 0 and 1 are both complete, the unlocked chapter count rises from 2 to 3. A
        // loss on level 10 then leaves chapter 2 at 0 unlocked levels.
        Assert.Equal(3, dm.UnlockedChapters);
        dm.CurrentLevel = 10;
        dm.UpdatePlayerData(1, 0, false);
        Assert.Equal(0, dm.GetUnlockedLevels(2));
    }

    [Fact]
    public void EachGunHasItsPriceAndItsUpgradeCosts()
    {
        var dm = Fresh();
        Assert.Equal(3000, dm.GetWeaponCost(1));
        dm.SelectedWeapon = 2;
        Assert.Equal(new[] { 300, 300, 300, 300 }, dm.GetWeaponUpdateCost());
    }
}
