using UnityEngine;

/// <summary>
/// Has empty Start and Update and does nothing.
/// </summary>
public class kysScript : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
