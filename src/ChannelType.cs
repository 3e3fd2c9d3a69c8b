/*
 * Names the channel kinds, from video to work and housing.
 */
    public enum ChannelType
    {
        utube,
        ulive,
        usnap,
        work,
        housing,
        Viral
    }
