using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug dump on Start. Prints each hero's ability count and its key/value pairs from config.
/// </summary>
public class TestAbilities : MonoBehaviour {
	void Start () {
        print(" ######################################################################");
        List<GameConfig.Hero> heros = Constants.Config.heroProfiles.heros;
        
        foreach (GameConfig.Hero h in heros)
        {
            print(h.abilities.Count);
            print(" -----------------");

            foreach (string key in h.abilities.Keys)
            {
                float v;
                h.abilities.TryGetValue(key, out v);
                print(key + " : " + v);
            }
            print(" -----------------");

        }
        print(" ######################################################################");
    }
}
