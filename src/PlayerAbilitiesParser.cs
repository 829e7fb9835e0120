using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton answering ability queries for the hero given to SetHero. Every query reloads from
/// config and PlayerPrefs, so a level change applies at once.
/// </summary>
public class PlayerAbilitiesParser
{
    #region Instance
    private static PlayerAbilitiesParser instance;
    public static PlayerAbilitiesParser Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PlayerAbilitiesParser();
            }

            return instance;
        }
    }
    #endregion

    /// <summary>
    /// Set by LoadAbilities. It must be set before any query.
    /// </summary>
    private string currentHeroName;

    private List<KeyValuePair<string, float>> unlockedAbilities;



    public void SetHero(string hero)
    {
        currentHeroName = hero;
    }

    #region Fetch Data
    /// <summary>
    /// Get additive data. ( <Name, 3> will return 3 if unlocked.)
    /// </summary>
    /// <param name="ability"> Specified ability key.</param>
    /// <returns> Value of the ability type: Additive. 0 will be returned if ability is not found.</returns>
    public float GetAddedValue(PlayerAbilitiesManager.PlayerAbility ability)
    {
        // The enum name must equal the config key exactly, since string Equals is case-sensitive.
        return GetAddedValue(ability.ToString());
    }
    /// <summary>
    /// Get additive data. ( <Name, 3> will return 3 if unlocked.) 
    /// </summary>
    /// <param name="ability"> Specified ability key.</param>
    /// <returns> Value of the ability type: Additive. 0 will be returned if ability is not found.</returns>
    public float GetAddedValue(string ability)
    {
        // The reload calls LoadAbilities, which calls SetHero again with the same name.
        unlockedAbilities = PlayerAbilitiesManager.Instance.GetUnlockedHeroAbilities(currentHeroName);
        for (int i = 0; i < unlockedAbilities.Count; i++)
        {
            if(unlockedAbilities[i].Key.Equals(ability))
            {
                return unlockedAbilities[i].Value;
            }
        }
        // 0 is neutral for addition, so a locked ability adds nothing.
        return 0;
    }

    /// <summary>
    /// Get multiplicative data. ( <Name, 5> will return 5 if unlocked.) 
    /// </summary>
    /// <param name="ability"> Specified ability key.</param>
    /// <returns> Value of the ability type: Multiplicative. 1 will be returned if ability is not found.</returns>
    public float GetMultipliedValue(PlayerAbilitiesManager.PlayerAbility ability)
    {
        return GetMultipliedValue(ability.ToString());
    }

    /// <summary>
    /// Get multiplicative data. ( <Name, 5> will return 5 if unlocked.) 
    /// </summary>
    /// <param name="ability"> Specified ability key.</param>
    /// <returns> Value of the ability type: Multiplicative. 1 will be returned if ability is not found.</returns>
    public float GetMultipliedValue(string ability)
    {
        unlockedAbilities = PlayerAbilitiesManager.Instance.GetUnlockedHeroAbilities(currentHeroName);
        for (int i = 0; i < unlockedAbilities.Count; i++)
        {
            if (unlockedAbilities[i].Key.Equals(ability))
            {
                return unlockedAbilities[i].Value;
            }
        }
        // 1 is neutral for multiplication, so a value times a locked ability stays unchanged.
        return 1;
    }
    #endregion

    #region Put raise flag
    /// <summary>
    /// Puts a flag if the player has a certain ability. Method does not check for value.
    /// </summary>
    /// <param name="ability"> Ability TYPE.</param>
    /// <returns></returns>
    public bool GetBoolValue(PlayerAbilitiesManager.PlayerAbility ability)
    {
        return GetBoolValue(ability.ToString());
    }

    /// <summary>
    /// Puts a flag if the player has a certain ability. Method does not check for value.
    /// </summary>
    /// <param name="ability"> Ability TYPE.</param>
    /// <returns></returns>
    public bool GetBoolValue(string ability)
    {
        // Checks only whether the ability is unlocked. A value of 0 still returns true.
        unlockedAbilities = PlayerAbilitiesManager.Instance.GetUnlockedHeroAbilities(currentHeroName);
        for (int i = 0; i < unlockedAbilities.Count; i++)
        {
            if (unlockedAbilities[i].Key.Equals(ability))
            {
                return true;
            }
        }
        return false;
    }
    #endregion

}
