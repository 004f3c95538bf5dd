/*
 * Drives a panel of six achievement rewards. CheckRewardStatus reads progress from DataManager
 * and, for each unclaimed reward whose condition holds, shows its claim button; claimed rewards
 * get their card dimmed. Each button's handler marks its reward claimed, hides the button, passes
 * a fixed amount to SelectionUIManager.OnRewardClaimed, dims the card and saves. Some handlers
 * also subtract the counted headshots or kills from the running totals.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerRewardScript : MonoBehaviour
{
    /// <summary>
    /// These are parallel arrays of six: index i is the same reward for the button, the card and
    /// the id passed to DataManager's reward status calls.
    /// </summary>
    [SerializeField] Button[] claimButtons;
    [SerializeField] GameObject[] rewards;
    LevelManager levelManager;
    DataManager dataManager;
    SelectionUIManager selectionUIManager;
    /// <summary>
    /// Both flags are only ever set to true in this class, by CheckRewardStatus; nothing here
    /// clears them.
    /// </summary>
    [HideInInspector] public bool isRewardAvailable;
    [HideInInspector] public bool allRewardsClaimed;
    private void Start()
    {
        levelManager = LevelManager.instance;
        dataManager = DataManager.instance;
        selectionUIManager = SelectionUIManager.instance;
        // Listener order fixes which index each reward uses, matching the checks in
        // CheckRewardStatus.
        claimButtons[0].onClick.AddListener(OnTutorialComplete);
        claimButtons[1].onClick.AddListener(Get30Headshots);
        claimButtons[2].onClick.AddListener(Get150Kills);
        claimButtons[3].onClick.AddListener(UnlockG36);
        claimButtons[4].onClick.AddListener(UnlockM9);
        claimButtons[5].onClick.AddListener(Get100Headshots);
        CheckRewardStatus();
    }

    // Reward for completing tutorial
    void OnTutorialComplete()
    {
        // Every handler follows the same steps, with status first and save last, so the claimed
        // flag and any changed totals are written together.
        dataManager.ClickSound();
        dataManager.SetRewardAchievedStatus(0);
        claimButtons[0].gameObject.SetActive(false);
        selectionUIManager.OnRewardClaimed(100);
        // A claimed card is dimmed to half alpha and made non-interactive; CheckRewardStatus
        // repeats this for rewards claimed earlier.
        rewards[0].GetComponent<CanvasGroup>().interactable = false;
        rewards[0].GetComponent<CanvasGroup>().alpha = 0.5f;
        dataManager.SaveData();
    }

    // Reward for getting 30 headshots
    void Get30Headshots()
    {
        dataManager.ClickSound();
        dataManager.SetRewardAchievedStatus(1);
        claimButtons[1].gameObject.SetActive(false);
        selectionUIManager.OnRewardClaimed(150);
        // Claiming spends the 30 headshots: with 120 headshots the total drops to 90, below what
        // the 100-headshot reward needs.
        dataManager.TotalHeadshot -= 30;
        rewards[1].GetComponent<CanvasGroup>().interactable = false;
        rewards[1].GetComponent<CanvasGroup>().alpha = 0.5f;
        dataManager.SaveData();
    }

    // Reward for getting 150 kills
    void Get150Kills()
    {
        dataManager.ClickSound();
        dataManager.SetRewardAchievedStatus(2);
        claimButtons[2].gameObject.SetActive(false);
        selectionUIManager.OnRewardClaimed(300);
        // Spends the 150 counted kills from the total, so 170 becomes 20.
        dataManager.TotalKill -= 150;
        rewards[2].GetComponent<CanvasGroup>().interactable = false;
        rewards[2].GetComponent<CanvasGroup>().alpha = 0.5f;
        dataManager.SaveData();
    }

    // Reward for unlocking G36
    void UnlockG36()
    {
        dataManager.ClickSound();
        dataManager.SetRewardAchievedStatus(3);
        claimButtons[3].gameObject.SetActive(false);
        selectionUIManager.OnRewardClaimed(350);
        rewards[3].GetComponent<CanvasGroup>().interactable = false;
        rewards[3].GetComponent<CanvasGroup>().alpha = 0.5f;
        dataManager.SaveData();
    }

    // Reward for unlocking M9
    void UnlockM9()
    {
        dataManager.ClickSound();
        dataManager.SetRewardAchievedStatus(4);
        claimButtons[4].gameObject.SetActive(false);
        selectionUIManager.OnRewardClaimed(450);
        rewards[4].GetComponent<CanvasGroup>().interactable = false;
        rewards[4].GetComponent<CanvasGroup>().alpha = 0.5f;
        dataManager.SaveData();
    }

    // Reward for getting 100 headshots
    void Get100Headshots()
    {
        dataManager.ClickSound();
        dataManager.SetRewardAchievedStatus(5);
        claimButtons[5].gameObject.SetActive(false);
        selectionUIManager.OnRewardClaimed(500);
        // Spends 100 headshots, so earning both headshot rewards takes 130 headshots when the
        // 30-headshot one is claimed first.
        dataManager.TotalHeadshot -= 100;
        rewards[5].GetComponent<CanvasGroup>().interactable = false;
        rewards[5].GetComponent<CanvasGroup>().alpha = 0.5f;
        dataManager.SaveData();
    }

    public void CheckRewardStatus()
    {
        bool allRewardsAchieved = true;
        // This method is public and may run before Start, so DataManager is fetched here if still
        // missing.
        if (dataManager == null)
        {
            dataManager = DataManager.instance;
        }

        // Reward for completing tutorial
        if (!dataManager.GetRewardAchievedStatus(0))
        {
            // Any unclaimed reward clears allRewardsAchieved, whether or not its button can be
            // shown yet.
            allRewardsAchieved = false;
            // The tutorial reward becomes claimable once TutorialLevel is above 1.
            if (dataManager.TutorialLevel > 1)
            {
                // Buttons are only switched on here; one whose condition does not hold keeps
                // whatever state it already had.
                claimButtons[0].gameObject.SetActive(true);
                isRewardAvailable = true;
            }
        }
        else
        {
            rewards[0].GetComponent<CanvasGroup>().interactable = false;
            rewards[0].GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        // Reward for getting 30 headshots
        if (!dataManager.GetRewardAchievedStatus(1))
        {
            allRewardsAchieved = false;
            if (dataManager.TotalHeadshot >= 30)
            {
                claimButtons[1].gameObject.SetActive(true);
                isRewardAvailable = true;
            }
        }
        else
        {
            rewards[1].GetComponent<CanvasGroup>().interactable = false;
            rewards[1].GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        // Reward for getting 150 kills
        if (!dataManager.GetRewardAchievedStatus(2))
        {
            allRewardsAchieved = false;
            if (dataManager.TotalKill >= 150)
            {
                claimButtons[2].gameObject.SetActive(true);
                isRewardAvailable = true;
            }
        }
        else
        {
            rewards[2].GetComponent<CanvasGroup>().interactable = false;
            rewards[2].GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        // Reward for unlocking G36
        if (!dataManager.GetRewardAchievedStatus(3))
        {
            allRewardsAchieved = false;
            if (dataManager.IsGunUnlocked(1))
            {
                claimButtons[3].gameObject.SetActive(true);
                isRewardAvailable = true;
            }
        }
        else
        {
            rewards[3].GetComponent<CanvasGroup>().interactable = false;
            rewards[3].GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        // Reward for M9
        if (!dataManager.GetRewardAchievedStatus(4))
        {
            allRewardsAchieved = false;
            if (dataManager.IsGunUnlocked(2))
            {
                claimButtons[4].gameObject.SetActive(true);
                isRewardAvailable = true;
            }
        }
        else
        {
            rewards[4].GetComponent<CanvasGroup>().interactable = false;
            rewards[4].GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        // Reward for 100 headshots
        if (!dataManager.GetRewardAchievedStatus(5))
        {
            allRewardsAchieved = false;
            if (dataManager.TotalHeadshot >= 100)
            {
                claimButtons[5].gameObject.SetActive(true);
                isRewardAvailable = true;
            }
        }
        else
        {
            rewards[5].GetComponent<CanvasGroup>().interactable = false;
            rewards[5].GetComponent<CanvasGroup>().alpha = 0.5f;
        }

        // allRewardsClaimed becomes true only when all six rewards are already claimed.
        if (allRewardsAchieved)
        {
            allRewardsClaimed = true;
        }
    }
}
