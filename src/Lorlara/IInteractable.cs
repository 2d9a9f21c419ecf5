namespace Lorlara
{
    /// <summary>
    /// Anything in the world that reacts to a tap; CameraMovement calls Interact on the tapped
    /// object's components.
    /// </summary>
    public interface IInteractable
    {
        void Interact();
    }
}
