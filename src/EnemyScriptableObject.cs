/*
 * Asset holding one zombie type's groan, death, hurt and attack clips, plus its range, approach
 * speed and damage.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Enemy Behaviour", menuName = "Zombie/Enemy Behaviour")]
public class EnemyScriptableObject : ScriptableObject
{
    public AudioClip idleGroan;
    public AudioClip deathSound;
    public AudioClip zombieHurt;

    public AudioClip attackSound;

    public float range;
    public float approachSpeed;

    public float damage;
}
