/*
 * Small serializable wrappers: a dictionary with defaulted reads and insert-or-overwrite writes,
 * and value holders that fire a parameterless callback whenever their value is assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SerializableDictionary<K, V>
{
	public Dictionary<K,V> dictionary = new Dictionary<K, V>() ;

	/// <summary>
	/// Missing keys return aDefault without being inserted.
	/// </summary>
	public V Get(K aKey, V aDefault)
	{
		if (dictionary.ContainsKey(aKey))
		{
			return dictionary[aKey];
		}

		return aDefault;
	}

	/// <summary>
	/// Inserts or overwrites, so a duplicate key replaces the old value instead of throwing.
	/// </summary>
	public void Set(K aKey, V aData)
	{
		if (dictionary.ContainsKey(aKey))
		{
			dictionary[aKey] = aData;
		}
		else
		{
			dictionary.Add(aKey, aData);
		}
	}
}


[Serializable]
public class SerializableDictionarySI : SerializableDictionary<string,int>
{
}

[Serializable]
public class ValueWithChangeDelegate<T>
{
	public delegate void OnValueChange();

	/// <summary>
	/// Kept out of saved data, so listeners must be attached again after loading.
	/// </summary>
	[NonSerialized]
	public OnValueChange onValueChange;
	[SerializeField]
	protected T val;

	public ValueWithChangeDelegate(T aVal)
	{
		this.val = aVal;
	}

	/// <summary>
	/// Protected, so only subclasses read or assign it; every assignment fires the callback, even
	/// when the value is unchanged.
	/// </summary>
	protected T Value
	{
		get
		{
			return val;
		}
		set
		{
			val = value;
			if (onValueChange != null)
				onValueChange();
		}
	}
}

[Serializable]
public class VWCDBool : ValueWithChangeDelegate<bool>
{
	public VWCDBool(bool aBool) : base (aBool)
	{
	}
}


[Serializable]
public class VWCDInt
{
    public delegate void OnValueChange();

    [NonSerialized]
    public OnValueChange onValueChange;
    [SerializeField]
    private int val;

    public VWCDInt(int aVal)
	{
		this.val = aVal;
        this.onValueChange = null;
	}

	public int Value
    {
        get
        {
            return val;
        }
        set
        {
			val = value;
			if (onValueChange != null)
				onValueChange();
        }
    }

	/// <summary>
	/// Converting from an int creates a new instance with no callback, so assigning an int to a
	/// VWCDInt field replaces the object and drops the old object's listener.
	/// </summary>
	public static implicit operator VWCDInt (int aValue)
	{
		return new VWCDInt(aValue);
	}

	public override string ToString ()
	{
		return val.ToString ();
	}
}
