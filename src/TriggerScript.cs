/*
 * Trigger volume that, the first time the Player enters it, asks LevelManager to activate the
 * targets for its waypoint index and then disables its own sphere collider.
 */
using UnityEngine;

public class TriggerScript : MonoBehaviour
{

    public int waypoint = 0;

    LevelManager levelManager;
    GameObject player;

    bool isActive = false;
    void Start()
    {
        player = GameManager.instance.Player;
        levelManager = LevelManager.instance;

    }

    void OnTriggerEnter(Collider other)
    {
     

        if (isActive)
            return;


        if (other.gameObject == player)
        {
            levelManager.ActivateTargets(waypoint);
            GetComponent<SphereCollider>().enabled = false;

            isActive = true;
        }
    }

}
