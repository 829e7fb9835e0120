/*
 * On Start, prints every configured hero's ability count and each ability name and value to the
 * console, between separator lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestAbilities : MonoBehaviour {
	void Start () {
        print(" ######################################################################");
        List<GameConfig.Hero> heros = Constants.Config.heroProfiles.heros;
        
        foreach (GameConfig.Hero hero in heros)
        {
            print(hero.abilities.Count);
            print(" -----------------");

            foreach (string key in hero.abilities.Keys)
            {
                float value;
                // Keys come from the same dictionary, so this lookup always finds a value.
                hero.abilities.TryGetValue(key, out value);
                print(key + " : " + value);
            }
            print(" -----------------");

        }
        print(" ######################################################################");
    }
}
