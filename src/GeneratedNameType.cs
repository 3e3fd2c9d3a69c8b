/*
 * Names the kinds of generated name, with None fixed at 0.
 */
    public enum GeneratedNameType
    {
        None = 0,
        CharacterNameMale,
        CharacterNameFemale,
        DroneName,
        ChannelName
    }

