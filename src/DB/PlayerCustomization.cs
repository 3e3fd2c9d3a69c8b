/*
 * Referenced only by `using static` lines (PlayerManager, AnimationControllerAnonimizer); it holds
 * nothing that those files use.
 */
namespace DB
{
    public static class PlayerCustomization { }
}
