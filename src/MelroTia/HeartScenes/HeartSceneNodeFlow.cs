/*
 * Empty base shared by Entry and Step, used as the type of a Step's prev input.
 */
namespace MelroTia.HeartScenes
{
    public abstract class HeartSceneNodeFlow : HeartSceneNode
    {
    }
}
