/*
 * Lists the talent identifiers, with None as the default.
 */
    public enum ETalent
    {
        None,
        Paluten,
        Crainer,
        Inoxtag,
        PewDiePie,
        Spaniards,
        Laurenz
    }
