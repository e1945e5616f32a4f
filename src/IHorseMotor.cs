using UnityEngine;

/// <summary>
/// Moves a horse in one HorseState (land or deep water).
/// </summary>
public interface IHorseMotor
{
    bool IsJumping { get; }

    bool IsGrounded { get; }

    /// <summary>
    /// Invoked when the horse switches to this motor.
    /// </summary>
    void OnEnter();

    /// <summary>
    /// Invoked when the horse switches away from this motor.
    /// </summary>
    void OnExit();

    /// <summary>
    /// Invoked each frame while this motor is in use.
    /// </summary>
    void OnUpdate();

    void Move(Vector3 deltaPosition);

    void MoveSimple(Vector3 deltaPosition);

    void Rotate(Quaternion deltaRotation);
}
