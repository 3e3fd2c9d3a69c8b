/*
 * Names the moods, with None as the default.
 */
namespace MelroTia.Common
{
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
}
