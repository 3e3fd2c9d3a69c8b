namespace FEL
{
    // HeartSceneDefinition imports it with using static and calls nothing on it.
    public static class DBUserData
    {
    }
}
