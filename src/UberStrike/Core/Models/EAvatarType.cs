/*
 * Distinguishes model avatars from custom-built avatars.
 */
namespace UberStrike.Core.Models
{
    public enum EAvatarType
    {
        Model,
        Custom
    }
}
