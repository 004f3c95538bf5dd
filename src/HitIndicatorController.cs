/*
 * Shows an on-screen arrow pointing from the player toward a target that lies outside a 30-degree
 * cone ahead, then fades it out. ShowHitIndicator works out the signed horizontal angle, turns
 * indicatorHolder to it and starts DeactivateIndicator. The handle kept in lastRoutine lets a new
 * hit cancel an unfinished fade and restart the arrow at full opacity.
 */
using System.Collections;
using UnityEngine;

public class HitIndicatorController : MonoBehaviour
{
    public static HitIndicatorController instance;
    public GameObject spawnPointerObject;
    public RectTransform indicatorHolder;
    Coroutine lastRoutine = null;
    GameObject playerObject;
    string spawnPointerTag = "SpawnPointer";
    public CanvasGroup canvasGroup;
    ObjectPooler objectPooler;
    GameObject spawnedObject;
    float zRotation;
    float lastZRotation;
    float fieldOfView = 30f;

    private void Start()
    {
        instance = this;
        objectPooler = ObjectPooler.SharedInstance;
        playerObject = GameObject.FindGameObjectWithTag("Player");
    }

    public void ShowHitIndicator(Transform target)
    {
        // The player is looked up again by tag if the lookup in Start found nothing or the object
        // has since gone.
        if (playerObject == null)
        {
            playerObject = GameObject.FindGameObjectWithTag("Player");
        }

        Vector3 direction = target.transform.position - playerObject.transform.position;
         // Vector3.Angle is unsigned, 0 to 180, so the side is taken from where the target stands
         // against the player's forward: the sign of their cross product, negative on the right.
         zRotation = Vector3.Angle(playerObject.transform.forward, direction);
        if (Vector3.Cross(playerObject.transform.forward, direction).y > 0)
        {
            zRotation *= -1;
        }

        // A target within 30 degrees either side of forward, such as 25 or -20, gets no indicator,
        // while -45 does.
        if (zRotation >= -30 && zRotation <= 30)
        {
            return;
        }

        print("zRotation = " + zRotation);
        if (lastRoutine != null)
        {
            StopCoroutine(lastRoutine);
            canvasGroup.alpha = 0;
        }
        canvasGroup.alpha = 1f;
        indicatorHolder.transform.eulerAngles = new Vector3(0, 0, zRotation);
        lastZRotation = zRotation;
        // This handle is what the stop above cancels; the coroutine clears it once its fade ends.
        lastRoutine = StartCoroutine("DeactivateIndicator");
    }

    /// <summary>
    /// Holds full opacity for 0.5 seconds, then lowers alpha by 0.1 every 0.02 seconds, about ten
    /// steps, and ends at exactly 0.
    /// </summary>
    IEnumerator DeactivateIndicator()
    {
        yield return new WaitForSeconds(0.5f);
        while ( canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
        canvasGroup.alpha = 0;
        if (lastRoutine != null)
        {
            lastRoutine = null;
        }
    }

    
}
