/*
 * Abstract xNode base for nodes that feed game values into graphs.
 */
using XNode;

[NodeTint("#a64d79")]
public abstract class BaseVariableNode : Node
{



}
