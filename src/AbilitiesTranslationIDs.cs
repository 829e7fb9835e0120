/*
 * Looks up an ability's text by comparing the enum name of each abilityList key with the given
 * string; the first match wins, and "NOT FOUND" is returned when none matches.
 */
using UnityEngine;

public class AbilitiesTranslationIDs : MonoBehaviour
{
    public AbilityStringKeyValuePair[] abilityList;

    public string GetLocalizedAbilityDescription(string ability)
    {
        for (int i = 0; i < abilityList.Length; i++)
        {
            if (ability == abilityList[i].Key.ToString())
            {
                return abilityList[i].Value;
            }
        }
        return "NOT FOUND";
    }
}
