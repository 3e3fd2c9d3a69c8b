// The tabs of the Newtube screen, in the order of its top navigation.
public enum INEWTUBETAB
{
    MAIN_PANEL,
    RANK_PANEL,
    PREVIEW_THE_YOUTUBERS_PANEL
}
