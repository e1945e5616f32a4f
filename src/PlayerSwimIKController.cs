/*
 * Fades a LookAtIK solver's position weight in and out for swimming. Enable switches the solver on
 * at weight zero and starts per-frame work; Update then moves the weight toward a target, capped
 * at m_clampIKWeight, by at most m_lookAtSmoothing per second. Disable only clears m_isEnabled, so
 * Update goes on fading the weight to zero and then turns the solver and its own updates off.
 */
using RootMotion.FinalIK;
using UnityEngine;

public class PlayerSwimIKController : MonoBehaviour
{
	[SerializeField]
	private float m_lookAtSmoothing;

	[SerializeField]
	private float m_clampIKWeight;

	private Animator m_animator;

	private Animator Animator
	{
		get
		{
			if (m_animator == null)
			{
				m_animator = GetComponent<Animator>();
			}
			return m_animator;
		}
	}

	public bool IsEnabled { get; set; }

	private LookAtIK m_lookIK;

	private void Awake()
	{
		m_lookIK = GetComponent<LookAtIK>();
		m_targetWeight = 0f;
		m_shouldUpdate = false;
	}

	private void Update()
	{
		if (this.m_shouldUpdate)
		{
			if (this.m_isEnabled)
			{
				if (this.Animator != null)
				{
					// The target comes from the animator's Swim_IKWeight parameter when IsEnabled
					// is false, and is zero when it is true.
					this.m_targetWeight = (this.IsEnabled ? 0f : this.Animator.GetFloat("Swim_IKWeight"));
				}
				else
				{
					this.m_targetWeight = 0f;
				}
				this.m_targetWeight = Mathf.Clamp(this.m_targetWeight, 0f, this.m_clampIKWeight);
				this.m_lookIK.solver.IKPositionWeight = Mathf.MoveTowards(this.m_lookIK.solver.IKPositionWeight, this.m_targetWeight, this.m_lookAtSmoothing * Time.deltaTime);
			}
			else
			{
				this.m_lookIK.solver.IKPositionWeight = Mathf.MoveTowards(this.m_lookIK.solver.IKPositionWeight, 0f, this.m_lookAtSmoothing * Time.deltaTime);
				// Once the weight is near zero it is snapped to an exact zero and the solver is
				// switched off, so Update does nothing until the next Enable.
				if (Mathf.Approximately(this.m_lookIK.solver.IKPositionWeight, 0f))
				{
					this.m_lookIK.solver.IKPositionWeight = 0f;
					this.m_lookIK.enabled = false;
					this.m_shouldUpdate = false;
				}
			}
		}
	}

	public void Enable()
	{
		this.m_shouldUpdate = true;
		this.m_isEnabled = true;
		this.m_targetWeight = 0f;
		this.m_lookIK.enabled = true;
		this.m_lookIK.solver.IKPositionWeight = 0f;
	}

	public void Disable()
	{
		this.m_isEnabled = false;
		this.m_targetWeight = 0f;
	}

	private bool m_isEnabled;

	private bool m_shouldUpdate;

	private float m_targetWeight;
}
