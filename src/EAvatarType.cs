/*
 * Distinguishes model avatars from custom-built avatars.
 */
    public enum EAvatarType
    {
        Model,
        Custom
    }
