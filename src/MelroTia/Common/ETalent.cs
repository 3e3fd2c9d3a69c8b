/*
 * Lists the talent identifiers, with None as the default.
 */
namespace MelroTia.Common
{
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
}
