/*
 * Names the content modes a channel can run, with None as the default.
 */
namespace MelroTia.Common
{
    public enum ChannelMode
    {
        None,
        Gaming,
        Fashion,
        Cooking,
        Review,
        JustChatting,
        Unboxing
    }
}
