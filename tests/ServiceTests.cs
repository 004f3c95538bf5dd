/*
 * Checks notifications, analytics, ads and saves through the console output of a running Session.
 * Feed serves notification lists from a temporary folder over a local HTTP server on a free port,
 * and a Session given that address downloads from it at start. Tests that change the shared
 * notification cache move or rewrite it and restore it in a finally block, so later runs read the
 * same file.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>Notifications, analytics, ads and saves (S1-S4) from the start command.</summary>
public class ServiceTests
{
    const string Cache = "Assets/Resources/notification.json";

    /// <summary>
    /// A null list writes no "1.json" file, so the server has nothing to return for the app.
    /// </summary>
    static (HttpListener server, string address) Feed(string appOneList)
    {
        var lists = Directory.CreateTempSubdirectory().FullName;
        if (appOneList != null) File.WriteAllText(Path.Combine(lists, "1.json"), appOneList);
        // Binding to port 0 lets the system choose a free port. The probe is stopped so that the
        // server can bind that port next.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return (NoticeServer.Start(port, lists), "http://127.0.0.1:" + port);
    }

    [Fact]
    public void OfflineTheCacheIsReadAndEachEntryIsScheduledOnPauseAndClearedOnResume()
    {
        // Moving the cache away makes this start find no cached list. Nothing is then scheduled on
        // pause, and resume fetches again.
        File.Move(Cache, Cache + ".away");                        // a first start: no cache written yet
        try
        {
            using var fresh = new Session().ToMenu();
            Assert.DoesNotContain("[Notification] scheduled", fresh.Run("pause"));
            Assert.Contains("fetch notifications.", fresh.Run("resume", "wait 0.1"));
        }
        finally
        {
            File.Move(Cache + ".away", Cache);
        }
        using var game = new Session().ToMenu();
        Assert.Contains("Read Local JSON", game.Output);
        var output = game.Run("pause");
        // The cached entries' delays come out as 60 minutes, one day (1440 minutes) and three days
        // (4320 minutes), in milliseconds.
        Assert.Contains("[Notification] scheduled #1 in 3600000 ms: The dead are back", output);
        Assert.Contains("[Notification] scheduled #2 in 86400000 ms: Free coins waiting", output);
        Assert.Contains("[Notification] scheduled #3 in 259200000 ms", output);
        output = game.Run("resume");
        Assert.Contains("[Notification] cleared", output);
        Assert.DoesNotContain("fetch notifications.", output);     // a list was loaded already
    }

    [Fact]
    public void TheFeedIsDownloadedAndRewritesTheCacheAndAnUnknownAppIsRefused()
    {
        string cached = File.ReadAllText(Cache);
        string list = "{\"NotificationList\":[{\"ID\":7,\"title\":\"From the feed\",\"message\":\"Hello\",\"showAfterMinutes\":2}]}";
        var (server, address) = Feed(list);
        try
        {
            using (var game = new Session(feed: address).ToMenu())
            {
                Assert.Contains("fetched notifications.", game.Output);
                // A downloaded list replaces the cache word for word. Its entry, with
                // showAfterMinutes 2, is scheduled in 120000 ms under its own ID.
                Assert.Equal(list, File.ReadAllText(Cache).Trim());
                Assert.Contains("[Notification] scheduled #7 in 120000 ms: From the feed - Hello", game.Run("pause"));
            }
            server.Stop();
            (server, address) = Feed(null);
            using var unknown = new Session(feed: address).ToMenu();
            // The 404 leaves no list loaded, so pause schedules nothing and resume fetches again.
            Assert.Contains("ERROR: 404 Not Found", unknown.Output);
            Assert.DoesNotContain("[Notification] scheduled", unknown.Run("pause"));
            Assert.Contains("fetch notifications.", unknown.Run("resume", "wait 0.1"));   // nothing loaded: fetched again
        }
        finally
        {
            server.Stop();
            // Restores the cache text that the download overwrote.
            File.WriteAllText(Cache, cached);
        }
    }

    [Fact]
    public void OneTimeBigIconActionsRepeatingAndStopReachTheDevice()
    {
        using var game = new Session().ToMenu();
        var output = game.Run("press OneTime", "press OneTimeBigIcon", "press Repeating", "press Stop", "press OneTimeWithActions", "tap 1 foreground");
        // Carriage returns are removed so the match ends on a plain newline. The repeating case
        // adds its 60000 ms interval, and Stop cancels entry #1.
        Assert.Contains("[Notification] scheduled #1 in 5000 ms: Title - Long message text\n", output.Replace("\r", ""));
        Assert.Contains("Long message text with big icon [big icon app_icon]", output);
        Assert.Contains("[Notification] scheduled #1 in 5000 ms every 60000 ms", output);
        Assert.Contains("[Notification] cancelled #1", output);
        Assert.Contains("actions: background, foreground", output);
        Assert.Contains("Got action foreground", output);
        // Calling OneTime directly schedules the same 5000 ms notice as the button, under ID #1.
        NotificationManager.Instance.OneTime("Come back", "The zombies miss you");
        Assert.Contains("scheduled #1 in 5000 ms: Come back - The zombies miss you", game.Output);
    }

    [Fact]
    public void EveryAnalyticsEventReachesTheServiceWithItsKey()
    {
        using var game = new Session().ToMenu();
        MyAnalytics.SetLevelFunnel(3);
        MyAnalytics.LevelUp(4);
        MyAnalytics.GameOver();
        MyAnalytics.LevelStart(2);
        // Each analytics call logs its event name, with its index key where it has one.
        Assert.Contains("[Analytics] Level3\n", game.Output.Replace("\r", ""));
        Assert.Contains("[Analytics] level_up new_level_index=4", game.Output);
        Assert.Contains("[Analytics] game_over", game.Output);
        Assert.Contains("[Analytics] level_start level_index=2", game.Output);
    }

    [Fact]
    public void AdRequestsReachTheAdServiceAfterTheirDelay()
    {
        using var game = Session.WithSave(d => d.TutorialLevel = 1);
        game.Run("wait 0.1");
        Assert.DoesNotContain("[Ads]", game.Run("wait 0.9"));
        // The first ad request arrives between 1.0 and 1.2 s after the start, and so does the
        // weapon panel's request after it opens.
        Assert.Contains("[Ads] request slot0: no ad to show", game.Run("wait 0.2"));
        game.Run("press WeaponsButton");
        Assert.DoesNotContain("slot1", game.Run("wait 0.9"));
        Assert.Contains("[Ads] request slot1: no ad to show", game.Run("wait 0.2"));
        game.ToLevel(0).Run("press PauseButton", "wait 0.5");
        Assert.Equal(0, Time.timeScale);
        // Slot 4 is requested within 0.6 s of pausing while Time.timeScale is 0, so its delay
        // keeps counting during the pause.
        Assert.Contains("[Ads] request slot4: no ad to show", game.Run("wait 0.6"));   // while paused
    }

    [Fact]
    public void WhatARunChangedIsThereAfterTheNextStart()
    {
        string folder;
        using (var game = new Session().ToMenu())
        {
            folder = game.SaveFolder;
            game.Run("press SettingsButton", "wait 1", "slider VolumeSlider 0.25", "press SettingsCloseButton", "wait 1");
            game.ToLevel(0);
            GameUIManager.instance.ShowLevelCompletePanel(100, 6);
            game.Data.TotalCoins += 2000;
            game.Run("wait 5", "press ContinueButton", "wait 3", "press WeaponsButton", "wait 1", "press Gun1", "press BuyButton", "wait 3");
        }
        using var again = new Session(folder).ToMenu();
        // 680 coins is 100 + 30 + 50 from the win, plus the 2000 added, minus the 1500 gun.
        Assert.Equal(100 + 30 + 50 + 2000 - 1500, again.Data.TotalCoins);
        // With full health and six kills but no headshot, the win earns 2 stars.
        Assert.Equal(2, again.Data.GetLevelStars(0));
        Assert.Equal(1, again.Data.GetUnlockedLevels(0));
        Assert.True(again.Data.IsGunUnlocked(1));
        Assert.Equal(1, again.Data.SelectedWeapon);
        Assert.Equal(0.25f, again.Data.VolumeValue);
        Assert.Equal(1, again.Data.TutorialLevel);
        Assert.Equal("G36", Session.Text("SidePanel/WeaponName"));
    }
}
