/*
 * Base for nodes that hold one parameter value, exposed untyped together with its runtime type.
 */
using UnityEngine;
using XNode;
using System;

[Node.NodeTint("#882222")]
public abstract class BaseLogicParam : VisualLogicNode
{
    public abstract object ParamValue { get; set; }
    public abstract System.Type GetValueType();
}
