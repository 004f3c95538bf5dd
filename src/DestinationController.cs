/*
 * Moves the player along a route of goal points with a NavMeshAgent, one leg per cleared wave.
 * UpdateDestination sends the agent to the next goal and activates that area's targets, and its
 * first call lets Update run. Each frame MovementCheck switches between arrived and walking,
 * toggling look control, head bob, footsteps and the gun's running pose. CheckForNextStop starts
 * the next leg once the player has arrived, the wave is clear and the level is not complete.
 */
using UnityEngine;
using UnityEngine.AI;

using UnityStandardAssets.Characters.FirstPerson;

public class DestinationController : MonoBehaviour {

    public static DestinationController instance;
	
    /// <summary>
    /// Route points in travel order; lookAt needs an entry at every goal index, because the leg to
    /// goal[i] faces lookAt[i].
    /// </summary>
    public Transform[] goal;
    public Transform[] lookAt;

    public FirstPersonController fpsController;

    /// <summary>
    /// Count of legs issued so far, so the current leg's index is currentDestination - 1; once it
    /// equals goal.Length, UpdateDestination does nothing more.
    /// </summary>
    private int currentDestination=0;
    float verticalInput;

    LevelManager levelManager;
    GunScript gunScript;
    public float speed = 0.1f;
    float movementRate = 0.25f;
    float delayInMovement;

    GameObject cameraHolder;


    private NavMeshAgent agent;
    bool isDead = false;
    bool reachedDestination = false;

    bool running = false;
    public bool IsReached
    {
        get
        {
            return reachedDestination;
        }
    }

    bool canStart=false;
    public bool IsDead
    {
        get
        {
            return isDead;
        }
        set
        {
            isDead = value;
        }
    }

    void Start () {

        instance = this;
        levelManager = LevelManager.instance;
        cameraHolder = transform.GetChild(0).transform.GetChild(0).gameObject;
        agent = GetComponent<NavMeshAgent>();
        gunScript = GunScript.instance;

        AudioListener.volume = DataManager.instance.VolumeValue;
    }

    void DeactivateGoals()
    {
        foreach (Transform trans in goal)
        {
            trans.gameObject.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update () {


        // canStart stays false until UpdateDestination first runs, which keeps MovementCheck from
        // reading lookAt at index -1.
        if (canStart)
        {
            if (isDead == false)
            {
                CheckForNextStop();
                MovementCheck();
            }
        }
    }

  

    void CheckForNextStop()
    {

        if (reachedDestination == false)
            return;

        if (levelManager.CurrentWaveStatus== WaveStatus.Clear && levelManager.CurrentLevelStatus!=LevelStatus.Complete)
        {           
            levelManager.CurrentWaveStatus = WaveStatus.Clear;

            UpdateDestination();
        }

    }

    void MovementCheck()
    {
        if (agent.remainingDistance <= agent.stoppingDistance)
        {
            // Arrival needs the agent within stopping distance and also pathless or essentially
            // still, so passing through range while still moving doesn't count.
            if (!agent.hasPath || Mathf.Abs(agent.velocity.sqrMagnitude) < float.Epsilon)
            {
                //The Player has Reached
                reachedDestination = true;
                fpsController.CanLook(true);

                gunScript.PlayerRunning(false);
                running = false;
            }
        }
        else
        {
            //The Player is not Reached
            fpsController.DoHeadBob();
            fpsController.PlayFootstepAudio();

            FaceTarget(lookAt[currentDestination-1].position);
            gunScript.PlayerRunning(true);
            fpsController.CanLook(false);

            reachedDestination = false;
            running = true;
        }
    }
    void FaceTarget(Vector3 destination)
    {
        Vector3 lookPos = destination - transform.position;
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        // Yaw-only turn that closes a fraction of the gap each frame: at 60 fps the factor is 4 ×
        // 0.0167 ≈ 0.067, about 7% of the remaining angle per frame.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 4);           

    }
    public void UpdateDestination()
    {

        if (canStart == false)
        {
            canStart = true;
        }
        if (currentDestination < goal.Length)
        {
            agent.destination = goal[currentDestination].position;


            levelManager.ActivateAreaTargets(currentDestination);
            currentDestination++;
        }
      

    }
}
