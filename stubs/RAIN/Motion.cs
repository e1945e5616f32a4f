// Stand-in for the RAIN AI asset's motor settings.
namespace RAIN.Motion
{
    /// <summary>Movement settings of an AI.</summary>
    public abstract class RAINMotor
    {
        /// <summary>How far above or below a navigation graph the body may stand (1 by default).</summary>
        public float MaxHeightOffset { get; set; } = 1f;
    }

    /// <summary>The plain motor an AI starts with.</summary>
    public class BasicMotor : RAINMotor { }
}
