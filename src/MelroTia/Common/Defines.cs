/*
 * Declares the karma alignments and the kinds of locked area.
 */
namespace MelroTia.Common
{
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
    }
}
