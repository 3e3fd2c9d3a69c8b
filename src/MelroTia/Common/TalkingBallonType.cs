/*
 * Names the display styles for a talking balloon or message.
 */
namespace MelroTia.Common
{
    public enum TalkingBallonType
    {
        Dialogue,
        Description,
        Mail,
        SMS,
        Email,
        Note
    }
}
