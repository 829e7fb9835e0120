/*
 * Turns a hero's ability dictionary into a list of name and value pairs, reusing one list that
 * every call clears and refills.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilitiesConstructor : MonoBehaviour
{
    private List<KeyValuePair<string, float>> abilities = new List<KeyValuePair<string, float>>();

    public List<KeyValuePair<string, float>> CreateAbilities(Dictionary<string, float> abilitiesList)
    {
        // The same list object is returned on every call, so a result kept from an earlier call
        // changes when this runs again.
        abilities.Clear();
        foreach (string key in abilitiesList.Keys)
        {
            float value;
            // Keys come from the same dictionary, so this lookup always finds a value.
            abilitiesList.TryGetValue(key, out value);
            AddAbility(key, value);
        }
        return abilities;
    }

    private void AddAbility(string name, float value)
    {
        KeyValuePair<string, float> pair = new KeyValuePair<string, float>(name, value);
        abilities.Add(pair);
    }
}
