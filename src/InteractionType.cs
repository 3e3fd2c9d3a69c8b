/*
 * Names the stages of interacting with a point of interest.
 */
    public enum InteractionType
    {
        Enter,
        Interact,
        Exit
    }
