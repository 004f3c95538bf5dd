/*
 * Sets up a level when the scene loads and shares scene objects through a static instance. Awake
 * spawns the prefab for the saved level, then finds the player, its holder and the gun parent by
 * tag. PlayerDead later switches on the holder's Animator.
 */
using UnityEngine;

public class GameManager : MonoBehaviour { 
    public static GameManager instance;
    [HideInInspector]
    public DestinationController playerDestinationController;
    [SerializeField]
    GameObject[] levels;
    GunScript currentGunScript;
    DataManager dataManager;
    ObjectPooler objectPooler;

    GameObject player;
    GameObject playerHolder;

    public GameObject Player{
        get{ return player; }
    }

    public ObjectPooler PoolManager{
        get{ return objectPooler; }
    }

    void Awake () {
        instance = this;
        dataManager = DataManager.instance;
        // Analytics gets a one-based level number, while the same saved value is used as a
        // zero-based index into levels below.
        MyAnalytics.LevelStart(dataManager.CurrentLevel + 1);
        Instantiate(levels[dataManager.CurrentLevel], Vector3.zero, Quaternion.identity);
        playerHolder = GameObject.FindGameObjectWithTag("PlayerHolder");
        player = GameObject.FindGameObjectWithTag("Player");
        playerDestinationController = playerHolder.GetComponent<DestinationController>();
        objectPooler = GetComponent<ObjectPooler>();
        GameObject.FindGameObjectWithTag("GunsParent").transform.GetChild(dataManager.SelectedWeapon).gameObject.SetActive(true);
    }

    public void PlayerDead(){
        playerHolder.GetComponent<Animator>().enabled = true;
    }
}
