/*
 * Hides every MeshRenderer on this object and its children once at Start, leaving the objects
 * active.
 */
using UnityEngine;

public class MeshRendererDisable : MonoBehaviour
{
    MeshRenderer[] mesh;
    // Use this for initialization
    void Start()
    {
        mesh = GetComponentsInChildren<MeshRenderer>();
        DisableRenderer();
    }

    void DisableRenderer()
    {
        foreach (var item in mesh)
        {
            item.enabled = false;
        }
    }
}
