// Stand-in for the Unity engine: UnityEngine.Assertions; the game's files import the namespace but call nothing in it.
namespace UnityEngine.Assertions
{
    public static class Assert { }
}
