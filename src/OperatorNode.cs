/*
 * Abstract xNode base for nodes that convert or split values inside graphs.
 */
using XNode;

[NodeTint("#666600")]
public abstract class OperatorNode : Node
{



}
