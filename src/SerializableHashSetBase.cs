/*
 * Provides a HashSet subclass nested in an abstract base. It keeps both the parameterless
 * constructor and the serialization-info constructor that System.Collections.Generic.HashSet uses
 * when deserializing.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// extends the功能 of Hashset to support unity serialization
/// </summary>
public abstract class SerializableHashSetBase
{
    public abstract class Storage
    {
    }
    protected class HashSet<TValue> : System.Collections.Generic.HashSet<TValue>
    {
        public HashSet() : base()
        {
        }

        //反序列化时实际运行的构造函数
        public HashSet(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
