/*
 * Distinguishes walking from running speed.
 */
    public enum EWalkSpeed
    {
        Walking,
        Running
    }
