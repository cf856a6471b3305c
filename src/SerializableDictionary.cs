/*
 * Lets Unity serialize a dictionary. Its pairs are copied into two parallel lists before
 * serialization, and the dictionary is rebuilt from those lists afterward.
 * PlayerAttackSpritesDictionary is a concrete string-to-sprite-array form of it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, ISerializationCallbackReceiver
{
    [SerializeField] private List<TKey> keys = new List<TKey>();
    [SerializeField] private List<TValue> values = new List<TValue>();

    public void OnBeforeSerialize()
    {
        keys.Clear();
        values.Clear();
        foreach (KeyValuePair<TKey, TValue> pair in this)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    public void OnAfterDeserialize()
    {
        // The dictionary is emptied first, so the lists are the only source of the rebuilt pairs.
        Clear();
        // Unequal list lengths throw rather than pairing keys with the wrong values; a repeated
        // key in the list also makes Add throw.
        if (keys.Count != values.Count)
        {
            throw new Exception(string.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));
        }
        for (int i = 0; i < keys.Count; i++)
        {
            Add(keys[i], values[i]);
        }
    }
}

[Serializable]
public class PlayerAttackSpritesDictionary : SerializableDictionary<string, Sprite[]>
{
}
