using System;
using System.Collections.Generic;
using Beldavik.Customization;
using Beldavik.Saving;
using UMA;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

//=================================================================================
/// <summary>
/// Player class is used to pass player data between unique scenes to make them work across each other.
/// </summary>
[Serializable]
public class PlayerClass
{
    #region Editor Fields
    /// <summary>
    /// FormerlySerializedAs keeps data saved under the old field names loading. Keep these
    /// attributes when renaming.
    /// </summary>
    [FormerlySerializedAs("type")]
	[SerializeField]
	private PlayerClassType m_type;
    
    [FormerlySerializedAs("gender")]
    [SerializeField]
    private PlayerGender m_gender;

    [FormerlySerializedAs("icon")]
	[SerializeField]
	private Sprite m_icon;  // Icon used in Player Info or Character Creator

    [FormerlySerializedAs("malePrefab")]
    [SerializeField]
    private GameObject m_malePrefab;

    [FormerlySerializedAs("femalePrefab")]
    [SerializeField]
    private GameObject m_femalePrefab;

    [FormerlySerializedAs("maleTemplate")]
    [SerializeField]
    private AvatarTemplate m_maleTemplate;

    [FormerlySerializedAs("femaleTemplate")]
    [SerializeField]
    private AvatarTemplate m_femaleTemplate;

	/// <summary>
	/// A percentage from 0 to 100.
	/// </summary>
	[Range(0, 100)]
	[SerializeField] 
	private int m_maxDamageReduction = 80; // Never reduce damage below this limit...

	[Range(0, 100)]
    [SerializeField]
	private int m_chanceForRandomBlock; // Chance to dodge a projectile at random.

	[FormerlySerializedAs("baseAnimatorController")]
    [SerializeField]
    private RuntimeAnimatorController m_defaultAnimatorController;

    [SerializeField]
    private int m_startHealth;  // Base value used to calculate this character health stat.

    [SerializeField]
    private int m_startEnergy;  // This default value used to calculate this character energy stat.

    [SerializeField]
    private int m_startCriticalDamage;  // Base value used to calculate this character critical damage stat.

	[Range(0, 100)]
	[SerializeField]
	private int m_startCriticalChance;  // Base value used to calculate this character critical chance stat.

	[SerializeField]
	private CharacterAttributes m_startAttributes; // Character attributes to start with...
    #endregion

    #region Public fields
    // Cached references
    [NonSerialized]
	public GameObject model;
	/// <summary>
	/// These are runtime references filled by PlayerAvatarUtils.GenerateAvatar on first avatar
	/// creation. NonSerialized keeps them out of the serialized data.
	/// </summary>
	[NonSerialized]
	public PlayerMotionController controller;
	[NonSerialized]
	public Transform[] weaponSockets; // Used to orient weapons relative to the character.
	[NonSerialized]
	public Transform[] aimTransforms; // Used for changing the camera target depending if crouching/falling...
	[NonSerialized]
	public Transform defaultAimTransform; // These will be used in places where we don't have transforms to rotate around...
	[NonSerialized]
	public Transform defaultAimTarget;
	[NonSerialized]
	public Vector3 defaultAimAxis = Vector3.zero;
	/// <summary>
	/// Null makes the next GenerateAvatar create a new avatar instead of updating this one.
	/// </summary>
	[NonSerialized]
	public UMADynamicAvatar umaDynamicAvatar;
    [NonSerialized]
    public AvatarPrefabSettings avatarProperties;
    /// <summary>
    /// Set by Initialize. GenerateAvatar reads it, so Initialize must run first.
    /// </summary>
    [NonSerialized]
    public PlayerCustomization customization;       // Customization settings/options for the model

    // Equipment slots
    [NonSerialized]
	public EquipableItem weapon;
	[NonSerialized]
	public EquipableItem quickSwapWeapon;
	/// <summary>
	/// Torso, helmet, trousers, boots, gloves and shoulders also decide which meshes the avatar
	/// shows.
	/// </summary>
	[NonSerialized]
	public EquipableItem torso;
	[NonSerialized]
	public EquipableItem helmet;
	[NonSerialized]
	public EquipableItem trousers;
	[NonSerialized]
	public EquipableItem boots;
	[NonSerialized]
	public EquipableItem gloves;
	[NonSerialized]
	public EquipableItem shoulders;
	[NonSerialized]
	public EquipableItem shield;
	[NonSerialized]
	public EquipableItem quiver;
	[NonSerialized]
	public EquipableItem necklace;
	[NonSerialized]
	public EquipableItem ring;

	// Usable slots
	[NonSerialized]
	public UsableItem mount;
	[NonSerialized]
	public UsableItem primaryUsable;
	[NonSerialized]
	public UsableItem secondaryUsable;

	// Skills
	[NonSerialized]
	public Skill[] skills;
	[NonSerialized]
	public Skill castingSkill;
	[NonSerialized]
	public SkillInstance castingSkillInstance;

	// Weapon projectiles
	[NonSerialized]
	public CombatProjectile weaponProjectile;
	[NonSerialized]
	public CombatProjectile quickSwapWeaponProjectile;
	[NonSerialized]
	public CombatProjectile quiverProjectile;
	[NonSerialized]
	public CombatProjectile overrideProjectile;
	[NonSerialized]
	public Transform shieldModel;
	[NonSerialized]
	public Transform quiverModel;
	[NonSerialized]
	public List<Transform> weaponModels;
	[NonSerialized]
	public List<Transform> quickSwapWeaponModels;
    #endregion

    #region Private fields
    /// <summary>
    /// Stats and buffs are null until Initialize. Health, Energy, BuffCount and the buff methods
    /// throw before then.
    /// </summary>
    private CharacterAttributes m_attributes;
	private CharacterStats m_stats;
	private int m_health;
	private int m_energy;
	private List<Buff> m_buffs;
    #endregion

    #region Events
    public event UnityAction<PlayerClass> BuffsChanged;
    public event UnityAction<PlayerClass> HealthChanged;
    public event UnityAction<PlayerClass> EnergyChanged;
	#endregion

	#region Properties
	/// <summary>
	/// Returns all character attributes.
	/// </summary>
	/// <value>The attributes.</value>
	public CharacterAttributes Attributes
	{
		get
		{
			return m_attributes;
		}
        set
        {
            m_attributes = value;
        }
	}

	/// <summary>
	/// Returns all character stats.
	/// </summary>
	/// <value>The stats.</value>
	public ICharacterStats Stats
	{
		get
		{
			return m_stats;
		}
	}

	/// <summary>
	/// Returns the current amount of attribute points available.
	/// </summary>
	/// <value>The attribute points.</value>
	public int AttributePoints{ get; set; }

	/// <summary>
	/// Returns the character's current number of active buffs.
	/// </summary>
	/// <value>The buff count.</value>
	public int BuffCount 
	{ 
		get 
		{ 
			return m_buffs.Count; 
		} 
	}

	/// <summary>
	/// Never reduce damage below this limit.
	/// </summary>
	/// <value>The max damage reduction.</value>
	public int MaxDamageReduction
	{
		get
		{
			return m_maxDamageReduction;
		}
	}

	/// <summary>
	/// Chance for a randomly block.
	/// </summary>
	/// <value>The chance for random block.</value>
	public int ChanceForRandomBlock
	{
		get
		{
			return m_chanceForRandomBlock;
		}
	}

	/// <summary>
	/// Indicates if the character is dead.
	/// </summary>
	/// <value><c>true</c> if this instance is dead; otherwise, <c>false</c>.</value>
	public bool IsDead
	{
		get 
		{
			// Health is clamped to zero or more, so this is true only at exactly zero.
			return Health <= 0;
		}
	}

	public PlayerClassType Type
	{
		get 
		{
			return m_type; 
		}
	}

    public PlayerGender Gender
    {
        get
        {
            return m_gender;
        }
    }

	/// <summary>
	/// Player class icon.
	/// </summary>
	/// <value>The icon.</value>
	public Sprite Icon
	{
		get 
		{
			return m_icon; 
		}
	}

	/// <summary>
	/// Player class prefab.
	/// </summary>
	/// <value>The male prefab.</value>
	public GameObject MalePrefab
	{
		get 
		{
			return m_malePrefab; 
		}
    }

    public GameObject FemalePrefab
    {
        get
        {
            return m_femalePrefab;
        }
    }

    public AvatarTemplate MaleTemplate
    {
        get
        {
            return m_maleTemplate;
        }
    }

    public AvatarTemplate FemaleTemplate
    {
        get
        {
            return m_femaleTemplate;
        }
    }

    public RuntimeAnimatorController DefaultAnimatorController
    {
        get
        {
            return m_defaultAnimatorController;
        }
    }

	/// <summary>
	/// Character's health.
	/// </summary>
	/// <value>The health.</value>
	public int Health
	{
		get
		{
			return m_health;
		}
		set
		{
			// Compares the unclamped value. Setting 120 at full health with MaxHealth 100 leaves
			// health at 100, yet still raises HealthChanged.
			if ( value != m_health )
			{
				m_health = Mathf.Clamp( value, 0, m_stats.MaxHealth );
				if ( HealthChanged != null )
				{
					HealthChanged( this );
				}
			}
		}
	}

	/// <summary>
	/// Character's energy.
	/// </summary>
	/// <value>The energy.</value>
	public int Energy
	{
		get
		{
			return m_energy;
		}
		set
		{
			if ( value != m_energy )
			{
				// Clamped to 0..MaxEnergy. As with Health, the event can fire even when the stored
				// value does not change.
				m_energy = Mathf.Clamp( value, 0, m_stats.MaxEnergy );
				if ( EnergyChanged != null )
				{
					EnergyChanged( this );
				}
			}
		}
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Initialize the player class and make to calculate the player class stats.
	/// </summary>
	/// <param name="character">Character providing the player's current level.</param>
	public void Initialize( ILeveledCharacter character )
	{
		// Create a list of graphics objects on which we need to update their material...
		weaponModels = new List<Transform>();
		quickSwapWeaponModels = new List<Transform>();

        m_attributes = new CharacterAttributes( m_startAttributes );
		m_stats = new CharacterStats();
		m_buffs = new List<Buff>();
		AttributePoints = 0;
		// Stats must be calculated before Health and Energy are set, or the clamps use empty
		// maxima. The buff list must exist first because it is passed in.
		CalculateStats( character );
		Health = Stats.MaxHealth;
		Energy = Stats.MaxEnergy;

        // Load player's customization if there's a saved customization present...
        LoadCustomizaton();
	}

	/// <summary>
	/// Revive a dead character back to life.
	/// </summary>
	public void Revive()
	{
		if ( IsDead )
		{
			// Only a dead character is revived, to a quarter of max health, truncated. MaxHealth
			// 250 gives 62.
			Health = (int)(Stats.MaxHealth * 0.25f);
		}
	}

	/// <summary>
	/// Add a buff to the character.
	/// </summary>
	/// <param name="buff">Buff to add.</param>
	public void AddBuff( Buff buff )
	{
		// Adding the same buff twice is a no-op, so its effect is applied once.
		if ( !m_buffs.Contains( buff ) )
		{
			m_buffs.Add( buff );
			buff.Apply( m_stats );
			RaiseBuffsChangedEvent();
		}
	}

	/// <summary>
	/// Remove a specific buff from the character.
	/// </summary>
	/// <param name="buff">Buff to remove.</param>
	public void RemoveBuff( Buff buff )
	{
		if ( m_buffs.Remove( buff ) )
		{
			buff.Remove( m_stats );
			RaiseBuffsChangedEvent();
		}
	}

	/// <summary>
	/// Remove a buff from the character at a specific index.
	/// </summary>
	/// <param name="index">Index of buff to remove.</param>
	public void RemoveBuff( int index )
	{
		if ( index >= 0 && index < m_buffs.Count )
		{
			// The buff's effect is removed from the stats before the buff leaves the list.
			m_buffs[index].Remove( m_stats );
			m_buffs.RemoveAt( index );
			RaiseBuffsChangedEvent();
		}
	}

	/// <summary>
	/// Clears all buffs from the character.
	/// </summary>
	public void ClearBuffs()
	{
		// Raises BuffsChanged even when there were no buffs.
		for ( int i = 0; i < m_buffs.Count; ++i )
		{
			m_buffs[i].Remove( m_stats );
		}
		m_buffs.Clear();
		RaiseBuffsChangedEvent();
	}

	/// <summary>
	/// Get a buff at a specific index.
	/// </summary>
	/// <returns>The buff.</returns>
	/// <param name="index">Index.</param>
	public Buff GetBuff( int index )
	{
		// An out-of-range index throws.
		return m_buffs[index];
	}

	/// <summary>
	/// Get the first buff of type in the character.
	/// </summary>
	/// <returns>The buff.</returns>
	/// <typeparam name="T">Type of buff.</typeparam>
	public T GetBuff<T>()
		where T : Buff
	{
		// Exact type match only. Subclasses of T are not found, and the result is null when none
		// match.
		return m_buffs.Find( ( Buff buff ) => buff.GetType() == typeof(T) ) as T;
	}

	/// <summary>
	/// Method should be called when starting a new turn on the server.
	/// This method will make the character update the duration of all it's
	/// buffs and remove those that have ran out of duration
	/// </summary>
	public void UpdateBuffs()
	{
		int currentBuffCount = m_buffs.Count;
		for ( int i = 0; i < m_buffs.Count; ++i )
		{
			// A true result means the buff has expired. i-- keeps the loop on the element that
			// shifts into this index after RemoveAt.
			if ( m_buffs[i].Update() )
			{
				m_buffs[i].Remove( m_stats );
				m_buffs.RemoveAt( i-- );
			}
		}

		// If some buffs where removed...
		if ( m_buffs.Count != currentBuffCount )
		{
			// Raised once per call, and only when at least one buff expired.
			RaiseBuffsChangedEvent();
		}
	}

	/// <summary>
	/// Calculates the stats.
	/// </summary>
	/// <param name="character">Character providing the level.</param>
	public void CalculateStats( ILeveledCharacter character )
	{
		// Empty slots are passed as null. The quick-swap weapon and usable items are not part of
		// the stat calculation.
		RPGUtils.CalculateStats( m_stats, m_attributes, character.Level, m_startHealth, m_startEnergy, m_startCriticalChance, m_startCriticalDamage, m_buffs, new EquipableItem[] { weapon, torso, trousers, gloves, boots, helmet, shoulders, shield, quiver, necklace, ring } );
	}

    /// <summary>
    /// Gets the equippable item for the specified equip-slot.
    /// </summary>
    /// <returns>Equippable item - returns default if the item does not exist.</returns>
    /// <param name="equipSlot">Equip slot.</param>
    public EquipableItem GetEquippedItem( PlayerEquipSlotType equipSlot )
	{
		switch (equipSlot)
		{
			case PlayerEquipSlotType.Weapon: return weapon;
			case PlayerEquipSlotType.QuickSwapWeapon: return quickSwapWeapon;
			case PlayerEquipSlotType.Torso: return torso;
			case PlayerEquipSlotType.Helmet: return helmet;
			case PlayerEquipSlotType.Trousers: return trousers;
			case PlayerEquipSlotType.Boots: return boots;
			case PlayerEquipSlotType.Gloves: return gloves;
			case PlayerEquipSlotType.Shoulders: return shoulders;
			case PlayerEquipSlotType.Shield: return shield;
			case PlayerEquipSlotType.Quiver: return quiver;
			case PlayerEquipSlotType.Neckless: return necklace;
			case PlayerEquipSlotType.Ring: return ring;
        }

        // Usable-item slot types land here and return null. Use GetEquippedUsableItem for them.
        return null;
    }

	/// <summary>
	/// Gets the usable item for the specified equip-slot.
	/// </summary>
	/// <returns>The equipped usable item.</returns>
	/// <param name="equipSlot">Equip slot.</param>
	public UsableItem GetEquippedUsableItem( PlayerEquipSlotType equipSlot )
	{
		switch (equipSlot)
		{
			case PlayerEquipSlotType.PrimaryUsable: return primaryUsable;
			case PlayerEquipSlotType.SecondaryUsable: return secondaryUsable;
			case PlayerEquipSlotType.Mount: return mount;
		}

		return null;
	}

    /// <summary>
    /// Sets the equippable item for the specified equip-slot.
    /// </summary>
    /// <returns><c>true</c>, if item was set, <c>false</c> otherwise.</returns>
    /// <param name="item">Item.</param>
    /// <param name="equipSlot">Equip slot.</param>
    public bool SetEquippedItem( EquipableItem item, PlayerEquipSlotType equipSlot )
	{
		// Null is rejected. Use ClearEquippedItem to empty a slot. Usable-item slot types return
		// false.
		if (item == null)
		{
			return false;
		}

		bool equiped = false;
		switch (equipSlot)
		{
			case PlayerEquipSlotType.Weapon:
			{
				weapon = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.QuickSwapWeapon:
			{
				quickSwapWeapon = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Torso:
			{
				torso = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Helmet:
			{
				helmet = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Trousers:
			{
				trousers = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Boots:
			{
				boots = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Gloves:
			{
				gloves = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Shoulders:
			{
				shoulders = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Shield:
			{
				shield = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Quiver:
			{
				quiver = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Neckless:
			{
				necklace = item; 
				equiped = true; 
				break;
			}
			case PlayerEquipSlotType.Ring:
			{
				ring = item; 
				equiped = true; 
				break;
			}
		}

		PlayerItemModels.Refresh( this, equipSlot );
		return equiped;
	}

	/// <summary>
	/// Sets the equipped usable item for the specified equip-slot.
	/// </summary>
	/// <returns><c>true</c>, if equipped usable item was set, <c>false</c> otherwise.</returns>
	/// <param name="item">Item.</param>
	/// <param name="equipSlot">Equip slot.</param>
	public bool SetEquippedUsableItem( UsableItem item, PlayerEquipSlotType equipSlot )
	{
		if (item == null)
		{
			return false;
		}

		bool equiped = false;
		switch (equipSlot)
		{
			case PlayerEquipSlotType.PrimaryUsable:
				{
					primaryUsable = item; 
					equiped = true; 
					break;
				}
			case PlayerEquipSlotType.SecondaryUsable:
				{
					secondaryUsable = item; 
					equiped = true; 
					break;
				}
			case PlayerEquipSlotType.Mount:
				{
					mount = item; 
					equiped = true; 
					break;
				}
		}

		return equiped;
	}

    /// <summary>
    /// Clears the equipped item at the specified equip-slot.
    /// </summary>
    /// <param name="equipSlot">Equip slot.</param>
    public void ClearEquippedItem( PlayerEquipSlotType equipSlot )
	{
		switch (equipSlot)
        {
            case PlayerEquipSlotType.Weapon: weapon = null; break;
			case PlayerEquipSlotType.QuickSwapWeapon: quickSwapWeapon = null; break;
			case PlayerEquipSlotType.Torso: torso = null; break;
            case PlayerEquipSlotType.Helmet: helmet = null; break;
            case PlayerEquipSlotType.Trousers: trousers = null; break;
            case PlayerEquipSlotType.Boots: boots = null; break;
            case PlayerEquipSlotType.Gloves: gloves = null; break;
            case PlayerEquipSlotType.Shoulders: shoulders = null; break;
            case PlayerEquipSlotType.Shield: shield = null; break;
            case PlayerEquipSlotType.Quiver: quiver = null; break;
            case PlayerEquipSlotType.Neckless: necklace = null; break;
            case PlayerEquipSlotType.Ring: ring = null; break;
        }
        PlayerItemModels.Refresh( this, equipSlot );
    }

	/// <summary>
	/// Clears the equipped usable item.
	/// </summary>
	/// <param name="equipSlot">Equip slot.</param>
	public void ClearEquippedUsableItem( PlayerEquipSlotType equipSlot )
	{
		switch (equipSlot)
		{
			case PlayerEquipSlotType.PrimaryUsable: primaryUsable = null; break;
			case PlayerEquipSlotType.SecondaryUsable: secondaryUsable = null; break;
			case PlayerEquipSlotType.Mount: mount = null; break;
		}
	}

	/// <summary>
	/// Finds a weapon socket in the character having the specified name.
	/// </summary>
	/// <returns>The weapon socket.</returns>
	/// <param name="name">Name.</param>
	public Transform FindWeaponSocket(string name)
	{
		// Exact, case-sensitive name match. The first socket with that name wins.
		if (string.IsNullOrEmpty( name ) || weaponSockets == null || weaponSockets.Length == 0)
		{
			return null;
		}

		for (int i = 0; i < weaponSockets.Length; ++i)
		{
			if ( weaponSockets[i].name == name )
			{
				return weaponSockets[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Finds an aim transform in the character having the specified name.
	/// </summary>
	/// <returns>The aim transform.</returns>
	/// <param name="name">Name.</param>
	public Transform FindAimTransform(string name)
	{
		if ( string.IsNullOrEmpty( name ) || aimTransforms == null || aimTransforms.Length == 0)
		{
			return null;
		}

		for (int i = 0; i < aimTransforms.Length; ++i)
		{
			if ( aimTransforms[i].name == name )
			{
				return aimTransforms[i];
			}
		}

		return null;
	}

    /// <summary>
    /// Load the player's customization if the player has saved a customization before.
    /// </summary>
    private void LoadCustomizaton()
    {
        // The session must exist. A saved customization also overrides the serialized gender.
        var session = SaveSystem.Session;
        var customizationSaveData = session.GetCustomization( m_type );
        if (customizationSaveData != null)
        {
            // Changing gender here switches which prefab and template later avatar generation
            // picks.
            m_gender = customizationSaveData.gender;
            customization = new PlayerCustomization( customizationSaveData );
        }
        else
        {
            // No save found - use default settings.
            customization = GetDefaultCustomization();
        }
    }

    private PlayerCustomization GetDefaultCustomization()
    {
        var customization = new PlayerCustomization();
        // Defaults come from the template DNA. Any gender other than Female uses the male
        // template.
        var umaDNA = ( m_gender == PlayerGender.Female ) ? m_femaleTemplate.dna.humanoidDNA : m_maleTemplate.dna.humanoidDNA;

        customization.breastSize = umaDNA.breastSize;
        customization.upperWeight = umaDNA.upperWeight;
        customization.lowerWeight = umaDNA.lowerWeight;
        customization.waist = umaDNA.waist;
        customization.noseSize = umaDNA.noseSize;
        customization.noseInclination = umaDNA.noseInclination;
        customization.jawSize = umaDNA.jawsSize;
        customization.mouthSize = umaDNA.mouthSize;
        customization.height = umaDNA.height;

        return customization;
    }

	private void RaiseBuffsChangedEvent()
	{
		if ( BuffsChanged != null )
		{
			BuffsChanged( this );
		}
	}
	#endregion
}
