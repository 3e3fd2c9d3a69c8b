/*
 * Names the dances with fixed numbers, where None is 0.
 */
    public enum DanceID
    {
        None = 0,
        ArmsUpArmsDown = 1,
        Arrow = 2,
        ChestDance = 3,
        ExageratedRunning = 4,
        Fabulous = 5,
        SideSteps = 6,
        Swish = 7,
        Wave = 8,
    }
