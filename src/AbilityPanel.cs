/*
 * Fills an ability panel's labels: Initialize copies upgrade prices from the game config into the
 * price labels, and ShowAbilitiesForHero writes one localized description per hero ability and
 * then marks the hero's level. The level step hides all indicators and shows only the next one,
 * and hides the prices of levels already owned.
 */
using UnityEngine;

using TMPro;

using System.Collections.Generic;



public class AbilityPanel : MonoBehaviour
{
        public TextMeshProUGUI[] prices;
        public TextMeshProUGUI[] levels;
        public TextMeshProUGUI[] descriptions;
        public GameObject[] levelIndicators;

        public AbilitiesTranslationIDs abilityTranslationIDs;

        public void Initialize()
        {
                // The config list must hold at least as many entries as there are price labels,
                // since label i takes configPrices[i].
                List<int> configPrices = Constants.Config.abilityUpgradePrices.prices;

                for (int i = 0; i < this.prices.Length; i++) {
                        this.prices[i].text = configPrices[i].ToString();
                }
        }

        public void ShowAbilitiesForHero(List<KeyValuePair<string, float>> heroAbilities, int heroLevel)
        {
                int index = 0;

                // Abilities fill description slots in list order, so the list must not be longer
                // than descriptions.
                foreach (KeyValuePair<string, float> ability in heroAbilities) {
                        var desc = Loc.Get(abilityTranslationIDs.GetLocalizedAbilityDescription(ability.Key), ability.Value);
                        descriptions[index].text = desc;
                        index++;
                }

                SetAbilitiesLevel(heroLevel);
        }

        private void SetAbilitiesLevel(int heroLevel)
        {
                foreach (var indicator in levelIndicators) {
                        indicator.SetActive(false);
                }

                // Only levels 0 to 2 show an indicator, and it is the one after the current level:
                // level 0 lights indicator 1 and level 2 lights indicator 3.
                if (heroLevel < 3) {
                        levelIndicators[heroLevel + 1].SetActive(true);
                }


                // Prices up to and including the hero level are hidden: at level 1, prices 0 and 1
                // are hidden and later ones are shown.
                for (int i = 0; i < prices.Length; i++) {
                        if (i <= heroLevel) {
                                prices[i].gameObject.SetActive(false);
                        }
                        else {
                                prices[i].gameObject.SetActive(true);
                        }
                }
        }
}
