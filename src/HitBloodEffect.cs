/*
 * Moves one shared blood particle system to a hit point and replays it; callers reach it through
 * the static instance set in Awake.
 */
using UnityEngine;

public class HitBloodEffect : MonoBehaviour
{
    public static HitBloodEffect instance;
    public GameObject bloodEffect;

    ParticleSystem ps;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ps = bloodEffect.GetComponent<ParticleSystem>();
    }

    public void ShowHitBloodEffect(Vector3 v)
    {
        bloodEffect.transform.position = v;
        ps.Play();
    }
}
