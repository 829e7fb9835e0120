/*
 * Gives a serializable list of key/value pairs a dictionary-like API, with each lookup scanning
 * the list linearly using key Equals.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Assertions;

[Serializable]
public class EditorPair<K, V>
{
    public K key;
    public V value;
}

[Serializable]
public class EditorDictionary<K, V, P> where P : EditorPair<K, V>, new()
{
    public List<P> list = new List<P>();

    public V this[K aKey]
    {
        get
        {
            return Get(aKey);
        }
    }

    /// <summary>
    /// An existing key leaves its old value untouched; use Set to overwrite.
    /// </summary>
    public void Add(K aKey, V aValue)
    {
        if (!ContainsKey(aKey))
        {
            P item = new P();
            item.key = aKey;
            item.value = aValue;
            list.Add(item);
        }
    }

    public bool ContainsKey(K aKey)
    {
        foreach (var item in list)
        {
            if (item.key.Equals(aKey))
            {
                return true;
            }
        }

        return false;
    }

    public V Get(K aKey)
    {
        foreach (var item in list)
        {
            if (item.key.Equals(aKey))
            {
                return item.value;
            }
        }

        // A missing key gives default(V), e.g. null or 0, not an exception.
        return default(V);
    }

    /// <summary>
    /// Overwrites the first pair with a matching key, otherwise appends a new pair.
    /// </summary>
    public void Set(K aKey, V aValue)
    {
        foreach (var item in list)
        {
            if (item.key.Equals(aKey))
            {
                item.value = aValue;
                return;
            }
        }

        P p = new P();
        p.key = aKey;
        p.value = aValue;
        list.Add(p);
    }
}
