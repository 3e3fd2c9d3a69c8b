/*
 * Names the moods, with None as the default.
 */
    public enum Mood
    {
        None,
        Happiness,
        Sadness,
        Disgust,
        Fear,
        Surprise,
        Anger
    }
