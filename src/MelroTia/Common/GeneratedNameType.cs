/*
 * Names the kinds of generated name, with None fixed at 0.
 */
namespace MelroTia.Common
{
    public enum GeneratedNameType
    {
        None = 0,
        CharacterNameMale,
        CharacterNameFemale,
        DroneName,
        ChannelName
    }

}
