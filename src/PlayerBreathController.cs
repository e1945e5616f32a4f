using System;
using Beldavik.UI;
using UnityEngine;

//=================================================================================
/// <summary>
/// This class is responsible for controlling the players air/breath when performing underwater-swim.
/// </summary>
public class PlayerBreathController : MonoBehaviour
{
	#region Public fields
	/// <summary>
	/// When the player is underwater, he is considered to be holding his breath.
	/// We compute when he will be out of breath and start taking damage from drowning.
	/// But, in special cases, we want this not to happen. For example, in the training area.
	/// <param>Indication whether the player should have infinite air.</param>
	/// </summary>
	public static bool InfiniteAir = false;
	#endregion

	#region Editor fields
	/// <summary>
	/// In seconds, since deltaTime is subtracted from it. Must be above zero, because the fill
	/// amount and GetAirSupply divide by it.
	/// </summary>
	[SerializeField]
	private float m_breathDuration; // How long can the player hold his breath.

	/// <summary>
	/// Per-second damage, truncated to int. With MaxHealth 250 and 10, the player takes 25; with
	/// MaxHealth 95 and 10, the player takes 9.
	/// </summary>
	[Tooltip("Damage as a percentage of max health.")]
	[Range(0, 100)]
	[SerializeField]
	private int m_drowningDamage; // The damage he receives when he is out of breath.
	#endregion

	#region Private fields
	private PlayerController m_playerController;
	private PlayerCharacter m_playerCharacter;
	/// <summary>
	/// Set by SetAirSupply and consumed at the next dive start. Null means the dive starts with
	/// full breath.
	/// </summary>
	private float? m_savedAirSupply;
	private float m_remainingBreath;
	private float m_damageElapsedTime;
	private bool m_isUnderWater;
	private bool m_isOutOfBreath;
	#endregion

	#region Properties
	private UIBreathMeter BreathMeter
	{
		get
		{
			return UIInterface.Instance.BreathMeter;
		}
	}
	#endregion
	
	#region MonoBehaviour methods
	private void Awake()
	{
		m_savedAirSupply = null;
		m_isUnderWater = false;
		m_isOutOfBreath = false;
		m_remainingBreath = m_breathDuration;
		m_playerController = PlayerController.GetInstance();
		m_playerController.UnderwaterSwimStarted += OnUnderwaterSwimStarted;
		m_playerController.UnderwaterSwimEnded += OnUnderwaterSwimEnded;
		m_playerCharacter = m_playerController.Character;
	}

	private void Update()
	{
		if ( m_isUnderWater )
		{
			if (m_isOutOfBreath)
			{
				// Player is taking damage.
				m_damageElapsedTime += TimeManager.deltaTime;
				// The timer is reset when breath runs out, so the first tick lands one full second
				// later, then one tick per second.
				if (m_damageElapsedTime >= 1.0f)
				{
					// Apply damage every second.
					var damage = (int)(m_playerCharacter.Stats.MaxHealth * ( m_drowningDamage / 100.0f ));
					// The flag is raised only for the duration of this TakeDamage call. No
					// attacker is passed.
					m_playerController.IsTakingLethalDamage = true;
					m_playerCharacter.TakeDamage( null, damage );
					m_playerController.IsTakingLethalDamage = false;
					m_damageElapsedTime = 0.0f;
				}
			}
			else
			{
				// Calculate the air/breath remaining time.
				if ( !InfiniteAir )
				{
					// With InfiniteAir, breath stays frozen, yet the meter is still refreshed
					// below.
					m_remainingBreath = Mathf.Max( m_remainingBreath - TimeManager.deltaTime, 0.0f );
				}

				// Update the ui air/breath progress bar.
				BreathMeter.SetFillAmount( m_remainingBreath / m_breathDuration );

				// Player will start taking damage when his air/breath is over.
				if (m_remainingBreath <= 0.0f)
				{
					// Stays set until the swim ends or restarts, or RestoreAir or SetAirSupply
					// gives air back.
					m_isOutOfBreath = true;
					m_damageElapsedTime = 0.0f;
				}
			}
		}
	}
	#endregion

	#region Private methods
	private void OnUnderwaterSwimStarted()
	{
		// Uses the value saved by SetAirSupply, or else full breath. For example,
		// SetAirSupply(0.5) with a duration of 30 starts the dive at 15 seconds.
		m_remainingBreath = m_savedAirSupply ?? m_breathDuration;
		m_isUnderWater = true;
		m_isOutOfBreath = false;

		m_savedAirSupply = null;

		BreathMeter.Show();
		// Shows full even when starting from a saved supply. The next Update sets the real
		// fraction.
		BreathMeter.SetFillAmount( 1.0f );
	}

	private void OnUnderwaterSwimEnded()
	{
		// Leaving the water discards any saved supply, so the next dive starts full unless
		// SetAirSupply is called first.
		m_savedAirSupply = null;
		m_isUnderWater = false;
		m_isOutOfBreath = false;

		BreathMeter.Hide();
	}
	#endregion

	#region Methods
	/// <summary>
	/// Restore the air/breath supply on demand by percentage.
	/// </summary>
	/// <param name="percentage">Indicates the percentage which should be added as air/breath.</param>
	public void RestoreAir( int percentage )
	{
		// The percentage is clamped to 0–100 and the result capped at the full duration. With 30
		// and 50, the player gains 15 seconds, up to 30.
		m_remainingBreath += ( m_breathDuration * ( Mathf.Clamp( percentage, 0, 100 ) / 100.0f ) );
		m_remainingBreath = Mathf.Clamp( m_remainingBreath, 0.0f, m_breathDuration );
		if (m_remainingBreath > 0.0f) m_isOutOfBreath = false;
	}

	/// <summary>
	/// Sets the remaining air/breath supply directly.
	/// </summary>
	/// <param name="airSupply">Indicates how much air/breath supply the player should have remaining.</param>
	public void SetAirSupply( float airSupply )
	{
		// airSupply is a fraction 0–1, not seconds. It is also saved so the next dive starts from
		// it.
		m_remainingBreath = ( Mathf.Clamp01( airSupply ) ) * m_breathDuration;
		m_savedAirSupply = m_remainingBreath;
		if (m_remainingBreath > 0.0f) m_isOutOfBreath = false;
	}

	/// <summary>
	/// Gets the remaining air/breath percentage.
	/// </summary>
	/// <returns></returns>
	public float GetAirSupply()
	{
		// A fraction from 0 to 1, not a percentage.
		return ( m_remainingBreath / m_breathDuration );
	}
	#endregion
}
