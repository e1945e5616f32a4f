using UnityEngine;

/// <summary>
/// A way of moving the player (on land, in water) that the motion controller switches between.
/// </summary>
public interface IPlayerMotor
{
    bool IsJumping { get; }
    bool IsGrounded { get; }
    CharacterController CharacterController { get; set; }

    void OnEnter();
    void OnExit();
    void OnUpdate();
    void Move(Vector3 deltaPosition);
    void MoveSimple(Vector3 deltaPosition);
    void Rotate(Quaternion deltaRotation);
}
