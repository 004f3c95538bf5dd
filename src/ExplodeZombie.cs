/*
 * Scatters a pre-split zombie body. Each enable plays the blood effect, pushes every child
 * Rigidbody left or right at random with an impulse of power, then deactivates the object after
 * two seconds. Disabling snaps each part back to its local origin and makes it kinematic again, so
 * the next enable starts from the assembled pose.
 */
using UnityEngine;

public class ExplodeZombie : MonoBehaviour
{
    [SerializeField]
    ParticleSystem bloodPS;

    public float radius = 5f;
    [Range(10.0f, 100.0f)]
    public float power = 10f;

    System.Random random = new System.Random();

    int randomNumber = 0;

    Rigidbody[] rigidbodies;
    private void OnEnable()
    {
        rigidbodies = GetComponentsInChildren<Rigidbody>();

        Explode();
    }

    void Explode()
    {
        bloodPS.Play();

        foreach (var rb in rigidbodies)
        {
            randomNumber = random.Next(0, 2);

            rb.isKinematic = false;
            
            // Next(0, 2) yields 0 or 1, choosing left or right along each part's own x axis.
            if(randomNumber==0)
                rb.AddForce(-rb.transform.right * power, ForceMode.Impulse);
            else
                rb.AddForce(rb.transform.right * power, ForceMode.Impulse);

        }

        Invoke("DeactivateParts", 2f);
    }

    void DeactivateParts()
    {
        this.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        ReAssemble();
    }

    void ReAssemble()
    {
        if (rigidbodies == null)
        {
            return;
        }

        foreach (var rb in rigidbodies)
        {
            rb.transform.localPosition = Vector3.zero;
            rb.transform.localRotation = Quaternion.identity;
            rb.isKinematic = true;
        }
    }
}
