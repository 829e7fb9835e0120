/*
 * Finds a hero in the game config by name, turns its ability dictionary into an ordered list
 * through AbilitiesConstructor, and stores each character's unlock level in PlayerPrefs. Level L
 * unlocks the first L + 1 abilities of that list. Each query reloads the hero, and loading also
 * points PlayerAbilitiesParser at the same hero name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAbilitiesManager : MonoBehaviour
{
    #region Static
    private static PlayerAbilitiesManager instance;
	public static PlayerAbilitiesManager Instance
    {
        get
        {
            // Compared as a plain reference: a MonoBehaviour made with new has no engine object,
            // so Unity's null check would count it as missing on every access.
            if (ReferenceEquals(instance, null))
            {
                instance = new PlayerAbilitiesManager();

            }
            return instance;
        }
    }
    #endregion


    /// <summary>
    /// Value names serve as ability keys: callers compare a value's ToString() with the config's
    /// dictionary keys.
    /// </summary>
    [System.Serializable]
    public enum PlayerAbility
    {
        None,
        MagnetTimeAddAbility,
        MagnetTimeMultiplyAbility,
        MultiplierTimeAddAbility,
        MultiplierTimeMultiplyAbility,
        ShieldTimeAddAbility,
        ShieldTimeMultiplyAbility,
        YoyoTimeAddAbility,
        YoyoTimeMultiplyAbility,
        JumpCountMultiplierAbility,
        SlideCountMultiplierAbility,
        EscapeLevelsShorterAbility,
        TokenCountMultiplierAbility
    }

    private AbilitiesConstructor constructor ;

    private GameConfig.Hero currentHero;
    private List<KeyValuePair<string, float>> abilities = new List<KeyValuePair<string, float>>();

    private string playerPrefsLevelSuffix = "AbilityLevel"; 
    



	public void LoadAbilities(string heroName) 
	{
        // After the first load this list is the constructor's own list, so clearing it here
        // empties that list too; if no hero matches, it stays empty.
        abilities.Clear();
        if (constructor == null)
        {
            constructor = new AbilitiesConstructor();
        }
        List<GameConfig.Hero> heros = Constants.Config.heroProfiles.heros;

        foreach (GameConfig.Hero hero in heros)
        {
            // This is a substring match, so every hero whose name contains heroName is applied in
            // turn and the last such hero in config order wins.
            if (hero.name.Contains(heroName))
            {
                currentHero = hero;
                PlayerAbilitiesParser.Instance.SetHero(heroName);

                abilities = constructor.CreateAbilities(hero.abilities);
            }
        }
    }

    public List<KeyValuePair<string, float>> GetAllHeroAbilities(string heroName)
    {
        LoadAbilities(heroName);
        return abilities;
    } 

    public List<KeyValuePair<string, float>> GetUnlockedHeroAbilities(string heroName)
    {
        LoadAbilities(heroName);
        List< KeyValuePair<string, float> > unlockedAbilities = new List<KeyValuePair<string, float>>();

        // Level 0 yields entry 0 and level 2 yields entries 0 to 2, in constructor order; the hero
        // needs at least level + 1 abilities.
        for(int i = 0; i <= GetLevelForCharacter(heroName); i++)
        {
            unlockedAbilities.Add(abilities[i]);
        }
        return unlockedAbilities;
    }


    public void SetLevelForCharacter(string charName, int level)
    {
        PlayerPrefs.SetInt(charName + playerPrefsLevelSuffix, level);
    }

    public int GetLevelForCharacter(string charName)
    {
        // Stored under the character name plus "AbilityLevel"; defaults to 0 when unset.
        return PlayerPrefs.GetInt(charName + playerPrefsLevelSuffix, 0);
    }



    private void PrintAbilities()
    {
        print("================================");
        foreach (KeyValuePair<string, float> pair in abilities)
        {
            print(pair.Key + " : " + pair.Value);
        }
        print("================================");

    }


}
