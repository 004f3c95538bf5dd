/*
 * Stores the TargetScript that owns this body part, set by a controller's SetJointParent and read
 * back through Parent.
 */
using UnityEngine;

public class EnemyBone : MonoBehaviour
{
    TargetScript myParent;

    public void SetParent(TargetScript parent)
    {
        myParent = parent;
    }

    public TargetScript Parent()
    {
        return myParent;
    }
}
