/*
 * Holds six integer attributes in serialized private fields, each with a read-write property, so
 * they can be edited in the inspector and changed from code. The parameterless constructor leaves
 * all six at zero; the other one starts a set from an existing set.
 */
using System;
using UnityEngine;

/// <summary>
/// The six attributes a player class spends points on.
/// </summary>
[Serializable]
public class CharacterAttributes
{
    [SerializeField]
    private int m_strength;

    [SerializeField]
    private int m_magic;

    [SerializeField]
    private int m_dexterity;

    [SerializeField]
    private int m_defence;

    [SerializeField]
    private int m_vitality;

    [SerializeField]
    private int m_recovery;

    public CharacterAttributes()
    {
    }

    /// <summary>
    /// Copies another set of attributes. A null set (an unset serialized field) gives zeros.
    /// </summary>
    public CharacterAttributes(CharacterAttributes other)
    {
        if (other != null)
        {
            // Each field is an int copied by value, so later changes to either set leave the other
            // unchanged.
            m_strength = other.m_strength;
            m_magic = other.m_magic;
            m_dexterity = other.m_dexterity;
            m_defence = other.m_defence;
            m_vitality = other.m_vitality;
            m_recovery = other.m_recovery;
        }
    }

    /// <summary>
    /// The setters accept any value, negative ones included, with no checks.
    /// </summary>
    public int Strength
    {
        get { return m_strength; }
        set { m_strength = value; }
    }

    public int Magic
    {
        get { return m_magic; }
        set { m_magic = value; }
    }

    public int Dexterity
    {
        get { return m_dexterity; }
        set { m_dexterity = value; }
    }

    public int Defence
    {
        get { return m_defence; }
        set { m_defence = value; }
    }

    public int Vitality
    {
        get { return m_vitality; }
        set { m_vitality = value; }
    }

    public int Recovery
    {
        get { return m_recovery; }
        set { m_recovery = value; }
    }
}
