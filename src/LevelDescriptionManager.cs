/*
 * Fills the mission briefing panel each time it is enabled, from the current level in DataManager
 * and the mission chosen in SelectionUIManager. SetPanel writes the texts, shows only the matching
 * environment and zombie model children, and starts TypeText. TypeText reveals the description and
 * only then shows the begin button, which is hidden again on every enable.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class LevelDescriptionManager : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI missionNameText, levelNumberText, zombieNumberText, levelDescriptionText, levelRewardText;
    [SerializeField] GameObject beginBtn, zombieModelHolder, environmentHolder;
    string[] missionNameString = { "Zombie Station", "Deadly parking", "dark tunnel", "Lost park" ,"The Last alley" };
    string[] zombieNameString = { "KEEJACK COPPA","STORIE SUZAN","GOGEYA MACE","SUKI MOORE","JACQUE HANK","SLAYER FISCHER","UGLY EGORIAN", "ZOMBIE GAINT", "ZOMBIE HOUNT" };
    public string[] levelDescriptionString;
    public int[] zombieModelNumber;
    DataManager dataManager;
    AudioSource audioSource;
    float letterPause = 0.000001f;
    private void OnEnable()
    {
        if (dataManager == null)
        {
            dataManager = DataManager.instance;
        }

        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        beginBtn.SetActive(false);
        SetPanel();
    }

    void SetPanel()
    {
        int level = dataManager.CurrentLevel;
        int missionNumber = SelectionUIManager.instance.SelectedMission;
        // The shown mission number is the count of unlocked levels plus one, so 2 unlocked shows
        // Mission 3.
        levelNumberText.text = "Mission " +(dataManager.GetUnlockedLevels(missionNumber) + 1);
        // zombieModelNumber maps a level to one index used for both the zombie name and the child
        // of zombieModelHolder, so those two must share an order.
        zombieNumberText.text = zombieNameString[zombieModelNumber[level]];
        missionNameText.text = missionNameString[missionNumber];
        levelRewardText.text = dataManager.GetLevelReward(level).ToString();
        missionNameText.text = missionNameString[missionNumber];
        SetEnvironmentHolder(missionNumber);
        StartCoroutine(TypeText(levelDescriptionString[missionNumber]));
        for (int i = 0; i < zombieModelHolder.transform.childCount; i++)
        {
            zombieModelHolder.transform.GetChild(i).gameObject.SetActive(false);
        }
        zombieModelHolder.transform.GetChild(zombieModelNumber[level]).gameObject.SetActive(true);
    }

    /// <summary>
    /// index is the mission number, so the environment children must follow the order of
    /// missionNameString.
    /// </summary>
    void SetEnvironmentHolder(int index)
    {
        for (int i = 0; i < environmentHolder.transform.childCount; i++)
        {
            environmentHolder.transform.GetChild(i).gameObject.SetActive(false);
        }
        environmentHolder.transform.GetChild(index).gameObject.SetActive(true);
    }

    IEnumerator TypeText(string message)
    {
        levelDescriptionText.text = string.Empty;

        // Adds two characters per frame; Mathf.Min trims the last chunk of an odd-length text, so
        // five letters arrive as two, two, one.
        for (int i = 0; i < message.ToCharArray().Length; i=i+2)
        {
            levelDescriptionText.text += message.Substring(i, Mathf.Min(2, message.Length - i));
            yield return null;
        }

        beginBtn.SetActive(true);
    }
}
