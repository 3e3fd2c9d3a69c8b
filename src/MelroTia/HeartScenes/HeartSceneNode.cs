using XNode;

namespace MelroTia.HeartScenes
{
    public abstract class HeartSceneNode : Node
    {
    }
}
