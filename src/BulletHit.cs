/*
 * Caches the GameManager singleton in Start, then on each trigger entry compares the entering
 * object with that manager's Player.
 */
using UnityEngine;

public class BulletHit : MonoBehaviour
{
    private GameManager gameManager;
    void Start()
    {
        gameManager = GameManager.instance;
    }

    // Update is called once per frame
    void Update()
    {
      
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject==gameManager.Player)
        {
        }
    }
}
