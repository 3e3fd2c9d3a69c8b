/*
 * Names the screens that a monitor can show.
 */
namespace MelroTia.Common
{
    public enum MonitorScreenID
    {
        PC,
        Console,
        AFKBar,
        FestivalGaming,
        VideoPostPro
    }
}
