/*
 * Names the screens that a monitor can show.
 */
    public enum MonitorScreenID
    {
        PC,
        Console,
        AFKBar,
        FestivalGaming,
        VideoPostPro
    }
