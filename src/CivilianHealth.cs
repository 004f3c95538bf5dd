using UnityEngine;

/// <summary>
/// A civilian of a boss level. It has no members: BossController and EnemyController only hold a
/// field of this type.
/// </summary>
public class CivilianHealth : MonoBehaviour
{
}
