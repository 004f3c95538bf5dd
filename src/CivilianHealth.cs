using UnityEngine;

/// <summary>
/// Marks a civilian of a boss level; its sounds are stopped by LevelManager when the level ends.
/// </summary>
public class CivilianHealth : MonoBehaviour
{
}
