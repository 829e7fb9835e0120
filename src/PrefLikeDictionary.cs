/*
 * A string-keyed store in the style of player prefs around a Dictionary that Json.NET serializes
 * through the private field. Set adds or overwrites, Get returns a caller-supplied default for
 * missing keys, and Delete warns about missing keys. Subclasses close the type for int, string and
 * DateTime.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

[System.Serializable]
public class PrefLikeDictionary<T> {

    [JsonProperty]
    Dictionary<string, T> dictionary = new Dictionary<string, T>();
    
    public void Delete(string aKey) {
        
        if (dictionary.ContainsKey(aKey)) {
            dictionary.Remove(aKey);
        }
        else {
            Debug.LogWarningFormat("Asked to remove key {0} but it was not present in dictionary", aKey);
        }
    }

    /// <summary>
    /// The default is 0 for int, null for string and DateTime.MinValue for dates.
    /// </summary>
    public T Get(string aKey, T aDefault = default(T)) {
        
        if (dictionary.ContainsKey(aKey))
            return dictionary[aKey];
        else
            return aDefault;
    }

    /// <summary>
    /// Returns the live key collection; changing the dictionary while iterating it throws
    /// InvalidOperationException.
    /// </summary>
    public Dictionary<string, T>.KeyCollection GetKeys() {
        return dictionary.Keys;
    }

    public void Set(string aKey, T aData) {

        if (dictionary.ContainsKey(aKey))
            dictionary[aKey] = aData;
        else
            dictionary.Add(aKey, aData);
    }
}

[System.Serializable]
public class PrefLikeDictionaryWithInts : PrefLikeDictionary<int> { }
[System.Serializable]
public class PrefLikeDictionaryWithStrings : PrefLikeDictionary<string> { }
[System.Serializable]
public class PrefLikeDictionaryWithDates : PrefLikeDictionary<System.DateTime> { }
