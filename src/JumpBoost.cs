using UnityEngine;

/// <summary>
/// Holds a jump boost value; no use is made of it here.
/// </summary>
public class JumpBoost : MonoBehaviour
{
    public float jumpBoostVal;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
