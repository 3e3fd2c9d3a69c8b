// Stand-in for the xNode package: a graph of nodes, adding nodes and deep copies with their connections.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace XNode
{
    public abstract class NodeGraph : ScriptableObject
    {
        public List<Node> nodes = new List<Node>();

        public T AddNode<T>() where T : Node => AddNode(typeof(T)) as T;

        public virtual Node AddNode(Type type)
        {
            Node node = (Node)CreateInstance(type);
            node.name = type.Name;
            node.graph = this;
            nodes.Add(node);
            node.CallInit();
            return node;
        }

        public virtual NodeGraph Copy()
        {
            NodeGraph copy = Instantiate(this);
            var map = new Dictionary<Node, Node>();
            copy.nodes = new List<Node>();
            foreach (Node original in nodes)
            {
                if (original == null) { copy.nodes.Add(null); continue; }
                Node n = Instantiate(original);
                n.name = original.name;
                n.graph = copy;
                n.PortMap = new Dictionary<string, NodePort>();
                foreach (NodePort p in original.Ports)
                    n.PortMap[p.fieldName] = new NodePort(p.fieldName, p.ValueType, p.direction, p.connectionType, p.IsDynamic, n);
                map[original] = n;
                copy.nodes.Add(n);
            }
            foreach (KeyValuePair<Node, Node> pair in map)
                foreach (NodePort p in pair.Key.Ports)
                    foreach (NodePort target in p.connections)
                        if (target != null && map.TryGetValue(target.node, out Node other))
                            pair.Value.GetPort(p.fieldName).connections.Add(other.GetPort(target.fieldName));
            foreach (Node n in map.Values) n.CallInit();
            return copy;
        }

        protected virtual void OnDestroy() { }
    }
}
