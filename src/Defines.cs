/*
 * Declares the karma alignments and the kinds of locked area.
 */
    public enum eKarma
    {
        Selfless,
        Greedy
    }

    public enum LockedAreaType
    {
        Door,
        Wall,
        OutHouse,
        CompanionRoom,
        Stairs,
        Carpet,
        None,
    }
