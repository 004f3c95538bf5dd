/*
 * Sends level events to Unity Analytics through static helpers. Each public level method clears
 * one shared dictionary, stores the level under level_index, or new_level_index for LevelUp, and
 * fires a fixed event name with it; because the dictionary is reused, its contents last only until
 * the next call.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class MyAnalytics : MonoBehaviour {
    static Dictionary<string, object> dict = new Dictionary<string, object>();

    /// <summary>
    /// Sends an event named after the level with no parameters, so level 7 gives Level7.
    /// </summary>
    static public void SetLevelFunnel(int level)
    {
		_SetLevelFunnel ("Level" + level.ToString ());
    }

    static public void LevelStart(int level)
    {
        dict.Clear();
        dict["level_index"] = level;
        _LevelStart();
    }

    static public void LevelFail(int level)
    {
        dict.Clear();
        dict["level_index"] = level;
        _LevelFail();
    }

    static public void LevelComplete(int level)
    {
        dict.Clear();
        dict["level_index"] = level;
        _LevelComplete();
    }

    static public void LevelQuit(int level)
    {
        dict.Clear();
        dict["level_index"] = level;
        _LevelQuit();
    }

    static public void LevelUp(int level)
    {
        dict.Clear();
        dict["new_level_index"] = level;
        _LevelUp();
    }

    static public void GameOver()
    {
        _GameOver();
    }

    static void _LevelStart()
    {
        Analytics.CustomEvent("level_start", dict);
    }

    static void _LevelFail()
    {
        Analytics.CustomEvent("level_fail", dict);
    }

    static void _LevelComplete()
    {
        Analytics.CustomEvent("level_complete", dict);
    }

    static void _LevelQuit()
    {
        Analytics.CustomEvent("level_quit", dict);
    }

    static void _LevelUp()
    {
        Analytics.CustomEvent("level_up", dict);
    }

    /// <summary>
    /// Sends game_over with no parameters.
    /// </summary>
    static void _GameOver()
    {
        Analytics.CustomEvent("game_over");
    }

	static void _SetLevelFunnel(string level)
	{
		Analytics.CustomEvent(
			level
		);
	}
}
