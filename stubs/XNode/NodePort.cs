// Stand-in for the xNode package: a port of a node and its connections.
using System;
using System.Collections.Generic;
using System.Linq;

namespace XNode
{
    public class NodePort
    {
        public enum IO { Input, Output }

        public readonly string fieldName;
        public readonly Type ValueType;
        public readonly IO direction;
        public readonly Node.ConnectionType connectionType;
        public readonly bool IsDynamic;
        public readonly Node node;
        internal readonly List<NodePort> connections = new List<NodePort>();

        public NodePort(string fieldName, Type type, IO direction, Node.ConnectionType connectionType, bool dynamic, Node node)
        {
            this.fieldName = fieldName; ValueType = type; this.direction = direction; this.connectionType = connectionType; IsDynamic = dynamic; this.node = node;
        }

        public bool IsInput => direction == IO.Input;
        public bool IsOutput => direction == IO.Output;
        public bool IsConnected => connections.Count > 0;
        public int ConnectionCount => connections.Count;
        public NodePort Connection => connections.FirstOrDefault(c => c != null);
        public NodePort GetConnection(int i) => connections[i];
        public List<NodePort> GetConnections() => new List<NodePort>(connections);

        public void Connect(NodePort port)
        {
            if (port == null || port == this || port.direction == direction || connections.Contains(port)) return;
            if (connectionType == Node.ConnectionType.Override) ClearConnections();
            if (port.connectionType == Node.ConnectionType.Override) port.ClearConnections();
            connections.Add(port);
            port.connections.Add(this);
            NodePort from = IsOutput ? this : port, to = IsOutput ? port : this;
            node.OnCreateConnection(from, to);
            port.node.OnCreateConnection(from, to);
        }

        public void Disconnect(NodePort port)
        {
            connections.Remove(port);
            port?.connections.Remove(this);
        }

        public void ClearConnections()
        {
            foreach (NodePort p in GetConnections()) Disconnect(p);
        }

        public object GetOutputValue() => IsOutput ? node.GetValue(this) : null;
        public object GetInputValue() => IsInput ? Connection?.GetOutputValue() : null;
        public object[] GetInputValues() => IsInput ? connections.Where(c => c != null).Select(c => c.GetOutputValue()).ToArray() : new object[0];

        internal static T Convert<T>(object value, T fallback)
        {
            if (value is T t) return t;
            if (value == null) return fallback;
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (target.IsEnum) return (T)Enum.ToObject(target, value is Enum ? System.Convert.ToInt64(value) : value);
                if (target == typeof(string)) return (T)(object)value.ToString();
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target)) return (T)System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException) { }
            return fallback;
        }
    }
}
