/*
 * Starts a game in a fresh save folder, advances it from the splash scene to the menu, and checks
 * the menu's landing screen: coins, which chapter buttons can be pressed, the mission badge, the
 * chapter name and the weapon power readouts.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheStartGoesFromTheSplashToTheMenuLandingScreen()
    {
        // Disposing the session fails the test if the console output contains "Exception:".
        using var game = new Session();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        // Runs "wait 1", one game second of frames.
        game.ToMenu();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("0", Session.Text("Coins"));
        Assert.True(Session.Find("Chapter1").GetComponent<Button>().interactable);
        Assert.True(Session.Find("Chapter2").GetComponent<Button>().interactable);
        Assert.False(Session.Find("Chapter3").GetComponent<Button>().interactable);
        Assert.Equal("1", Session.Text("Chapter2/MissionBadge/Missions"));
        Assert.Equal("Zombie Station", Session.Text("ChapterName"));
        Assert.Equal("M9", Session.Text("SidePanel/WeaponName"));
        Assert.Equal(0.5f, Session.Find("SidePowerBar0").GetComponent<Image>().fillAmount);
        Assert.Equal("52", Session.Text("SidePanel/CurrentPower"));
    }
}
