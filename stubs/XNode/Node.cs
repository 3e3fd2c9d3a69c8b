// Stand-in for the xNode package: nodes, their ports (from [Input]/[Output] fields, named fields and dynamic ports) and values along connections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace XNode
{
    public abstract class Node : ScriptableObject
    {
        public enum ShowBackingValue { Never, Unconnected, Always }
        public enum ConnectionType { Multiple, Override }
        public enum TypeConstraint { None, Inherited, Strict, InheritedInverse }

        [AttributeUsage(AttributeTargets.Field)]
        public class InputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public TypeConstraint typeConstraint;
            public InputAttribute(ShowBackingValue backingValue = ShowBackingValue.Unconnected, ConnectionType connectionType = ConnectionType.Multiple, TypeConstraint typeConstraint = TypeConstraint.None)
            { this.backingValue = backingValue; this.connectionType = connectionType; this.typeConstraint = typeConstraint; }
        }

        [AttributeUsage(AttributeTargets.Field)]
        public class OutputAttribute : Attribute
        {
            public ShowBackingValue backingValue;
            public ConnectionType connectionType;
            public OutputAttribute(ShowBackingValue backingValue = ShowBackingValue.Never, ConnectionType connectionType = ConnectionType.Multiple)
            { this.backingValue = backingValue; this.connectionType = connectionType; }
        }

        public class CreateNodeMenuAttribute : Attribute { public string menuName; public CreateNodeMenuAttribute(string menuName) { this.menuName = menuName; } }
        public class NodeWidthAttribute : Attribute { public int width; public NodeWidthAttribute(int width) { this.width = width; } }
        public class NodeTintAttribute : Attribute { public string color; public NodeTintAttribute(string hex) { color = hex; } }
        public class NodeEnumAttribute : Attribute { }

        public NodeGraph graph;
        [NonSerialized] private Dictionary<string, NodePort> ports;

        internal Dictionary<string, NodePort> PortMap
        {
            get
            {
                if (ports != null) return ports;
                ports = new Dictionary<string, NodePort>();
                for (Type t = GetType(); t != null && t != typeof(Node); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (ports.ContainsKey(f.Name)) continue;
                        if (f.GetCustomAttribute<InputAttribute>() is InputAttribute i) ports[f.Name] = new NodePort(f.Name, f.FieldType, NodePort.IO.Input, i.connectionType, false, this);
                        else if (f.GetCustomAttribute<OutputAttribute>() is OutputAttribute o) ports[f.Name] = new NodePort(f.Name, f.FieldType, NodePort.IO.Output, o.connectionType, false, this);
                    }
                return ports;
            }
            set { ports = value; }
        }

        public IEnumerable<NodePort> Ports => PortMap.Values;
        public IEnumerable<NodePort> DynamicInputs => PortMap.Values.Where(p => p.IsDynamic && p.IsInput).ToList();

        // A port of the node's own, not a field's (a graph asset keeps it with the node): an event entry's data fields are such outputs.
        public NodePort AddDynamicOutput(Type type, ConnectionType connectionType = ConnectionType.Multiple, TypeConstraint typeConstraint = TypeConstraint.None, string fieldName = null)
        {
            fieldName ??= "dynamicOutput_" + PortMap.Count;
            return PortMap[fieldName] = new NodePort(fieldName, type, NodePort.IO.Output, connectionType, true, this);
        }

        protected virtual void Init() { }
        internal void CallInit() => Init();

        public virtual object GetValue(NodePort port) => null;
        public virtual void OnCreateConnection(NodePort from, NodePort to) { }

        public NodePort GetPort(string fieldName) => fieldName != null && PortMap.TryGetValue(fieldName, out NodePort p) ? p : null;
        public NodePort GetInputPort(string fieldName) => FindPort(fieldName, NodePort.IO.Input);
        public NodePort GetOutputPort(string fieldName) => FindPort(fieldName, NodePort.IO.Output);

        // A field without its port attribute still becomes a port of the direction its caller asks for.
        private NodePort FindPort(string fieldName, NodePort.IO direction)
        {
            NodePort p = GetPort(fieldName);
            if (p == null && fieldName != null)
                for (Type t = GetType(); p == null && t != null && t != typeof(Node); t = t.BaseType)
                    if (t.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f)
                        PortMap[fieldName] = p = new NodePort(fieldName, f.FieldType, direction, ConnectionType.Multiple, false, this);
            return p != null && p.direction == direction ? p : null;
        }

        public T GetInputValue<T>(string fieldName, T fallback = default)
        {
            NodePort port = GetPort(fieldName);
            return port != null && port.IsInput && port.IsConnected ? NodePort.Convert(port.GetInputValue(), fallback) : fallback;
        }

        public T[] GetInputValues<T>(string fieldName, params T[] fallback)
        {
            NodePort port = GetPort(fieldName);
            if (port == null || !port.IsInput || !port.IsConnected) return fallback;
            var values = new List<T>();
            foreach (object v in port.GetInputValues())
                if (v is T t) values.Add(t);
                else if (v is IEnumerable e && !(v is string)) values.AddRange(e.OfType<T>());
                else if (v != null) values.Add(NodePort.Convert<T>(v, default));
            return values.ToArray();
        }
    }
}
