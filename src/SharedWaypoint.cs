/*
 * Asset that holds only an array of waypoint Transforms.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Enemy Behaviour", menuName = "Zombie/Shared Waypoint")]
public class SharedWaypoint : ScriptableObject
{
    public Transform[] waypoints;
}
