/*
 * Names the channel kinds, from video to work and housing.
 */
namespace UberStrike.Realtime.Client
{
    public enum ChannelType
    {
        utube,
        ulive,
        usnap,
        work,
        housing
    }
}
