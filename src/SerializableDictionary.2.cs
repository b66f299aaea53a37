using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public abstract class SerializableHashSetBase
{
    //
    // Classes
    //

    public abstract class Storage {}

    /// <summary>
    /// Marking the subclass Serializable lets the set be serialized as a field.
    /// </summary>
    [Serializable]
    protected class HashSet<TValue> : System.Collections.Generic.HashSet<TValue>
    {
        //
        // Constructors
        //
        public HashSet ()
        {
        }

        /// <summary>
        /// The runtime calls this constructor when deserializing through ISerializable. A derived
        /// set needs it to be rebuilt.
        /// </summary>
        public HashSet (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context)
        {
        }
    }
}

//
// Classes
//
public static class SerializableDictionary
{
    //
    // Classes
    //

    [Serializable]
    public class Storage<T> : SerializableDictionaryBase.Storage
    {
        //
        // Fields
        //
        public T data;
    }
}
