/*
 * Lets Unity save dictionaries: a wrapped Dictionary holds the live entries, which are copied into
 * parallel key and value arrays before serialization and rebuilt from them after loading.
 * Subclasses choose how values are stored through GetValue and SetValue; SerializableDictionary
 * stores them unchanged, and SerializableDictionary.Storage<T> wraps a single value in a
 * serializable class. A matching base for hash sets exposes HashSet's serialization constructor
 * the same way.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

// The base type is necessary because Unity does not serialize generic types.
public abstract class SerializableDictionaryBase
{
	public abstract class Storage
	{
	}

	/// <summary>
	/// The generic Dictionary's serialization constructor is protected, so this subclass lets the
	/// deserialization constructor below call it; derived classes resolve Dictionary to this nested
	/// type.
	/// </summary>
	protected class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
	{
		public Dictionary()
		{
		}

		public Dictionary(IDictionary<TKey, TValue> dict) : base(dict)
		{
		}

		public Dictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}

/// <summary>
/// Holds the entries in a Dictionary, and copies them into two arrays that Unity can serialize.
/// TValueStorage is the element type that the values are stored as.
/// </summary>
public abstract class SerializableDictionaryBase<TKey, TValue, TValueStorage> : SerializableDictionaryBase, IEnumerable<KeyValuePair<TKey, TValue>>, ISerializationCallbackReceiver
{
    /// <summary>
    /// The live entries; keys and values only carry data around a save or load.
    /// </summary>
    Dictionary<TKey, TValue> dict;

    [SerializeField]
    TKey[] keys;

    [SerializeField]
    TValueStorage[] values;

    public SerializableDictionaryBase()
    {
        dict = new Dictionary<TKey, TValue>();
    }

    public SerializableDictionaryBase(IDictionary<TKey, TValue> dict)
    {
        this.dict = new Dictionary<TKey, TValue>(dict);
    }

    protected SerializableDictionaryBase(SerializationInfo info, StreamingContext context)
    {
        dict = new Dictionary<TKey, TValue>(info, context);
    }

    /// <summary>
    /// Convert between a stored element at index i and a TValue, in each direction.
    /// </summary>
    protected abstract TValue GetValue(TValueStorage[] storage, int i);

    protected abstract void SetValue(TValueStorage[] storage, int i, TValue value);

    /// <summary>
    /// Writes every entry into the two arrays, key i beside value i.
    /// </summary>
    public void OnBeforeSerialize()
    {
        // Fresh arrays sized to the current count, so removed entries never linger in the saved
        // data.
        keys = new TKey[dict.Count];
        values = new TValueStorage[dict.Count];
        int i = 0;
        foreach(KeyValuePair<TKey, TValue> pair in dict)
        {
            keys[i] = pair.Key;
            SetValue(values, i, pair.Value);
            i++;
        }
    }

    /// <summary>
    /// Rebuilds the dictionary from the arrays that Unity filled.
    /// </summary>
    public void OnAfterDeserialize()
    {
        // If either array is missing, existing entries are kept.
        if(keys == null || values == null)
        {
            return;
        }
        dict.Clear();
        for(int i = 0; i < keys.Length; i++)
        {
            // Assignment rather than Add, so a repeated key keeps its last value instead of
            // throwing: keys a, a with values 1, 2 give a = 2.
            dict[keys[i]] = GetValue(values, i);
        }
        // The arrays are dropped once copied; OnBeforeSerialize builds new ones.
        keys = null;
        values = null;
    }

    public TValue this[TKey key]
    {
        // A missing key throws KeyNotFoundException; check with Contains first.
        get { return dict[key]; }
        set { dict[key] = value; }
    }

    public bool Contains(TKey key)
    {
        return dict.ContainsKey(key);
    }

    public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
    {
        return dict.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return dict.GetEnumerator();
    }
}

public class SerializableDictionary<TKey, TValue> : SerializableDictionaryBase<TKey, TValue, TValue>
{
    public SerializableDictionary()
    {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict) {}

    protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context) {}

    protected override TValue GetValue(TValue[] storage, int i)
    {
        return storage[i];
    }

    protected override void SetValue(TValue[] storage, int i, TValue value)
    {
        storage[i] = value;
    }
}

[Serializable]
public abstract class SerializableHashSetBase
{
    public abstract class Storage {}

    [Serializable]
    protected class HashSet<TValue> : System.Collections.Generic.HashSet<TValue>
    {
        public HashSet ()
        {
        }

        public HashSet (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context)
        {
        }
    }
}

public static class SerializableDictionary
{
    [Serializable]
    public class Storage<T> : SerializableDictionaryBase.Storage
    {
        public T data;
    }
}
