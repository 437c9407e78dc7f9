/// <summary>
/// Rodzaj obrażeń: wręcz, upadek z mapy albo bubble.
/// </summary>
public enum DamageType
{
    DMG_MELEE,
    DMG_FALLOFF,
    DMG_BUBBLE
}

/// <summary>
/// Opis jednego trafienia: ile, jakiego rodzaju, kto komu i którym bubblem.
/// </summary>
public struct DamageInfo
{
    public int m_iDamage;
    public DamageType m_eDamageType;
    public CBaseCharacter m_Attacker;
    public CBaseCharacter m_Victim;
    public CBubbleProjectile m_BubbleProjectile;
}
