/*
 * Caches the first BoxCollider2D found on this object or its children.
 */
using UnityEngine;

public class CameraPointController : MonoBehaviour
{
    bool lockedOn;
    BoxCollider2D coll;
    void Start()
    {
        coll = GetComponentInChildren<BoxCollider2D>();
    }
}
