/// <summary>
/// Something the player can interact with (talk to, open, pick up).
/// </summary>
public interface IInteractable
{
    void Interact();
}
