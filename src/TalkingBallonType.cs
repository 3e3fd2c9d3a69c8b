/*
 * Names the display styles for a talking balloon or message.
 */
    public enum TalkingBallonType
    {
        Dialogue,
        Description,
        Mail,
        SMS,
        Email,
        Note
    }
