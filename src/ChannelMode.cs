/*
 * Names the content modes a channel can run, with None as the default.
 */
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
