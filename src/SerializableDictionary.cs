using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

// The base type is necessary because Unity does not serialize generic types.
public abstract class SerializableDictionaryBase
{
	public abstract class Storage
	{
	}

	protected class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue>
	{
		public Dictionary()
		{
		}

		public Dictionary(IDictionary<TKey, TValue> dict) : base(dict)
		{
		}

		/// <summary>
		/// The serialization constructor is passed through so the dictionary can be rebuilt from
		/// SerializationInfo.
		/// </summary>
		public Dictionary(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}

/// <summary>
/// Values are stored as they are, so the storage element type is TValue itself.
/// </summary>
public class SerializableDictionary<TKey, TValue> : SerializableDictionaryBase<TKey, TValue, TValue>
{
    public SerializableDictionary()
    {
    }

    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict) {}

    protected SerializableDictionary(SerializationInfo info, StreamingContext context) : base(info, context) {}

    /// <summary>
    /// Slot i holds the value unchanged in both directions.
    /// </summary>
    protected override TValue GetValue(TValue[] storage, int i)
    {
        return storage[i];
    }

    protected override void SetValue(TValue[] storage, int i, TValue value)
    {
        storage[i] = value;
    }
}
