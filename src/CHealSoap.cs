using UnityEngine;

/// <summary>
/// Holds how much health is restored; no use is made of it here.
/// </summary>
public class CHealSoap : MonoBehaviour
{
    /// <summary>
    /// Ile zdrowia wyleczyc.
    /// </summary>
    public int m_iHealAmount = 50;
}
