/*
 * Distinguishes walking from running speed.
 */
namespace MelroTia.Common
{
    public enum EWalkSpeed
    {
        Walking,
        Running
    }
}
