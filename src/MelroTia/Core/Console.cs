namespace MelroTia.Core
{
    // The game's debug console; the scripts name it in a using alias and call nothing on it.
    public static class Console
    {
    }
}
