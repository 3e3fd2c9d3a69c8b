/*
 * Names the stages of interacting with a point of interest.
 */
namespace UEngineNavMesh
{
    public enum InteractionType
    {
        Enter,
        Interact,
        Exit
    }
}
