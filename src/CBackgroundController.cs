using UnityEngine;

public class CBackgroundController : MonoBehaviour
{
    /// <summary>
    /// Filled in Start from the first PlayerController found; indexing [0] throws if the scene
    /// holds none.
    /// </summary>
    private PlayerController m_Player;

    /// <summary>
    /// Start is called before the first frame update
    /// </summary>
    void Start()
    {
        // znajd� gracza i przypisz do atrybutu.
        m_Player = FindObjectsByType<PlayerController>(FindObjectsSortMode.InstanceID)[0];
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update()
    {
    }
}
