/*
 * Drives the upgrade screen. Initialize spawns display copies of the character prefabs into the
 * selector and prepares the ability panel. Each enable resets the selection to the first
 * character, and stepping left or right changes it. The selected character's enum name is the key
 * for reading and raising its ability level in PlayerAbilitiesManager. RefreshAbilities redraws
 * the ability panel and locks the upgrade button once the level reaches 3.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Upgrade panel character selection controller.
/// </summary>
public class UpgradePanelCharSelectionController : MonoBehaviour {

    public CharacterSelectorUpgradePanel charSelector;
    public AbilityPanel abilityPanel;
    public Button upgradeButton;

    /// <summary>
    /// Index into charSelector's character array; NextCharacter keeps it within bounds.
    /// </summary>
    private int selectedCharacter;
    /// <summary>
    /// Enum name of the selected character, used as the key for ability levels.
    /// </summary>
    private string selectedCharacterName;

	/// <summary>
	/// Inits this panel.
	/// </summary>
	/// <param name="characters3D">Characters3D prefabs.</param>
	public void Initialize (GameObject[] characters3D) {

		LoadCharacters(characters3D);
		abilityPanel.Initialize();
	}

    void OnEnable()
    {
        ShowDefaultCharacter();
    }

    /// <summary>
    /// Upgrade the ability for the selected character.
    /// </summary>
    public void Upgrade() {

        int level = PlayerAbilitiesManager.Instance.GetLevelForCharacter(selectedCharacterName);

        // Levels stop at 3: for example, level 2 becomes 3, then RefreshAbilities disables the
        // button and later calls change nothing.
        if (level < 3) {
            PlayerAbilitiesManager.Instance.SetLevelForCharacter(selectedCharacterName, level + 1);
            PlayerAbilitiesManager.Instance.LoadAbilities(selectedCharacterName);

            RefreshAbilities();
        }
    }

    // init and place characters in the char selector below
    /// <summary>
    /// Loads the characters.
    /// </summary>
    /// <param name="characters3Dprefabs">Characters3 dprefabs.</param>
    private void LoadCharacters(GameObject[] characters3Dprefabs) {

        GameObject[] characters = new GameObject[characters3Dprefabs.Length];

        for (int i = 0; i < characters.Length; i++) {

            GameObject character;
            // A character can supply a separate UI model; otherwise the gameplay prefab itself is
            // copied.
            if (characters3Dprefabs[i].GetComponent<CharacterInformation>().customCharacterForUI != null) {
                character = Instantiate(characters3Dprefabs[i].GetComponent<CharacterInformation>().customCharacterForUI);
            }
            else {
                character = Instantiate(characters3Dprefabs[i]);
            }
            
            character.transform.parent = charSelector.charsHolder;
			character.GetComponent<CharacterInformation>().SetCharacterForMainMenuLevelSelection();

            // Keeps prefab order, so index i in the selector matches prefab i.
            characters[i] = character;
        }

        charSelector.SetAllCharacters(characters);
    }

    /// <summary>
    /// Shows the default character.
    /// </summary>
    private void ShowDefaultCharacter() {

        charSelector.ShowAllChars(false);
        charSelector.InitializeCharacters(charSelector.GetAllChars());

        // Every enable starts again from the first character, whatever was chosen before.
        selectedCharacter = 0;

        charSelector.SetDefaultCharacter(selectedCharacter);
        charSelector.SetCharacter(selectedCharacter);
		charSelector.GetCharacter(selectedCharacter).GetComponent<Animator>().Play("Happy");

        selectedCharacterName = charSelector.GetCharacter(selectedCharacter).GetComponent<CharacterInformation>().character.ToString();

        RefreshAbilities();
    }

	/// <summary>
	/// Nexts the character.
	/// </summary>
	/// <param name="addedCursor">Added cursor.</param>
	/// <param name="isSwipe">If set to <c>true</c> is swipe.</param>
    private void NextCharacter(int addedCursor, bool isSwipe = false) {

        // Moves past either end are ignored: with 4 characters at index 3, a step of +1 gives 4
        // and nothing changes.
        if (selectedCharacter + addedCursor < charSelector.GetAllChars().Length &&
            selectedCharacter + addedCursor >= 0) {

			// The old character's animation returns to neutral before the index moves.
			charSelector.GetCharacter(selectedCharacter).GetComponent<Animator>().CrossFade("Neutral", 0.03f);

            selectedCharacter += addedCursor;

			// Only the newly selected index matches, so exactly one character crossfades to Happy.
			for (int i = 0; i < charSelector.GetAllChars().Length; i++) {
				if (selectedCharacter == i) {
					charSelector.GetCharacter(i).GetComponent<Animator>().CrossFade("Happy", 0.05f);
				}
			}

            charSelector.SetCharacter(selectedCharacter);   
            
            selectedCharacterName = charSelector.GetCharacter(selectedCharacter).GetComponent<CharacterInformation>().character.ToString();

            RefreshAbilities();               
        }
    }

    public void OnNextCharacterSwipe(int i) {
        NextCharacter(i, true);
    }

    public void OnNextCharacter(int i) {
        NextCharacter(i, true);
    }

    /// <summary>
    /// Refreshs the CharacterAbilities ui.
    /// </summary>
    private void RefreshAbilities() {

        int level = PlayerAbilitiesManager.Instance.GetLevelForCharacter(selectedCharacterName);

        // The upgrade button is usable only while the level is below 3, matching the cap in
        // Upgrade.
        upgradeButton.interactable = level < 3;

        abilityPanel.ShowAbilitiesForHero(PlayerAbilitiesManager.Instance.GetAllHeroAbilities(charSelector.GetCharacter(selectedCharacter).GetComponent<CharacterInformation>().character.ToString()), PlayerAbilitiesManager.Instance.GetLevelForCharacter(selectedCharacterName));
    }
}
