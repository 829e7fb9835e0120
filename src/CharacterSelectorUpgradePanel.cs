/*
 * Lays out a mission's characters in a row along x and pans a holder so the chosen character sits
 * in front. InitializeCharacters must run before SetDefaultCharacter or SetCharacter, because
 * those index charactersForThisMission. SetCharacter loads the character's abilities, tweens the
 * holder, pushes other forward characters back and greys them, and brings the chosen one forward
 * in full colour. A separate allCharacters array is set through SetAllCharacters and is used only
 * by GetCharacter, GetAllChars and ShowAllChars. The select buttons object is shown and hidden
 * along with this component.
 */
using UnityEngine;
using TMPro;

public class CharacterSelectorUpgradePanel : MonoBehaviour
{
        public Transform charsHolder;

        public Vector3 defaultCharacterPosition;

        public GameObject selectButtonsUI;

        public LeanTweenType panToCharEase;

        public LeanTweenType moveCharToFrontEase;

        private GameObject[] charactersForThisMission;

        private GameObject[] allCharacters;

        public GameObject characterUI;

        public TextMeshProUGUI charNameText;

        public float fadedCharacterZ = -368.44f;

        public float centeredCharacterZ = 4f;

        public float distanceBetweenCharacters = 2.7f;

        [Header("Panning parameters")]
        public float panToCharDuration = 0.3f;

        public float moveCharToFrontDuration = 0.3f;

        public float maxGreyBlend = 0.75f;

        private void OnEnable()
        {
                selectButtonsUI.SetActive(true);
        }

        private void OnDisable()
        {
                // Only this side is null-checked, so disabling does not throw when the buttons
                // object is missing or already destroyed.
                if (selectButtonsUI != null) {
                        selectButtonsUI.SetActive(false);
                }
        }

        public void SetAllCharacters(GameObject[] chars)
        {
                allCharacters = chars;
        }

        public GameObject[] GetAllChars()
        {
                return allCharacters;
        }

        public GameObject GetCharacter(int i)
        {
                return allCharacters[i];
        }

        public void InitializeCharacters(GameObject[] chars)
        {
                charactersForThisMission = chars;

                // Character i sits at defaultCharacterPosition plus i * distanceBetweenCharacters
                // on x; with 2.7, character 2 is 5.4 to the right. All start greyed at
                // maxGreyBlend.
                for (int i = 0; i < charactersForThisMission.Length; i++) {
                        charactersForThisMission[i].transform.localPosition = defaultCharacterPosition +
                                                                              new Vector3(
                                                                                      distanceBetweenCharacters * i,
                                                                                      0, 0);

                        charactersForThisMission[i].GetComponent<CharacterInformation>().characterMaterial.SetFloat("_GreyBlend",
                                maxGreyBlend);
                }
        }

        /// <summary>
        /// Places character i instantly, with no tween and no change to its grey blend: it is moved
        /// to centeredCharacterZ, and the holder is shifted to -i * distance, so with i = 2 and 2.7
        /// the holder sits at -5.4 and cancels the character's +5.4 offset.
        /// </summary>
        public void SetDefaultCharacter(int i)
        {
                charactersForThisMission[i].transform.localPosition = new Vector3(
                        charactersForThisMission[i].transform.localPosition.x,
                        charactersForThisMission[i].transform.localPosition.y,
                        centeredCharacterZ);

                charsHolder.transform.localPosition = new Vector3(-i*distanceBetweenCharacters,
                        charsHolder.transform.localPosition.y,
                        charsHolder.transform.localPosition.z);
        }

        private void TurnOff3DUI()
        {
                characterUI.SetActive(false);
        }

        public void SetCharacter(int i)
        {              
                ShowAllCharsForThisMission(true);

                // The ability key is the name of the character's character value.
                PlayerAbilitiesManager.Instance.LoadAbilities(charactersForThisMission[i].GetComponent<CharacterInformation>().character.ToString());

                // Cancelling first lets a fast second selection restart the pan from where the
                // holder is, with no tween fighting it.
                LeanTween.cancel(charsHolder.gameObject);
                LeanTween.moveLocalX(charsHolder.gameObject, -i*distanceBetweenCharacters, panToCharDuration)
                        .setEase(panToCharEase);

                // Order matters: MoveCharactersBack greys and starts pulling back every character
                // off z 0, including the chosen one if it is already forward. MoveCharToZ then
                // cancels that tween for the chosen one, and the grey blend reset below has to
                // come after.
                MoveCharactersBack();
                MoveCharToZ(charactersForThisMission[i], centeredCharacterZ);

                charactersForThisMission[i].GetComponent<CharacterInformation>().characterMaterial.SetFloat("_GreyBlend",
                        0);

                charNameText.text = charactersForThisMission[i].GetComponent<CharacterInformation>().character.ToString();
                
        }

        private void MoveCharToZ(GameObject go, float z)
        {
                LeanTween.cancel(go);
                LeanTween.moveLocalZ(go, z, moveCharToFrontDuration)
                        .setEase(moveCharToFrontEase);
        }

        private void MoveCharactersBack()
        {
                for (int i = 0; i < charactersForThisMission.Length; i++) {
                        // A character at exactly z 0 is taken as already back and is left
                        // untouched, grey blend included.
                        if (charactersForThisMission[i].transform.localPosition.z != 0) {
                                charactersForThisMission[i].GetComponent<CharacterInformation>().characterMaterial.SetFloat(
                                        "_GreyBlend",
                                        maxGreyBlend);


                                LeanTween.cancel(charactersForThisMission[i]);
                                LeanTween.moveLocalZ(charactersForThisMission[i],
                                                0,
                                                moveCharToFrontDuration)
                                        .setEase(moveCharToFrontEase);
                        }
                }
        }

        private void ShowAllCharsForThisMission(bool value)
        {
                for (int i = 0; i < charactersForThisMission.Length; i++) {
                        charactersForThisMission[i].SetActive(value);
                }
        }

        public void ShowAllChars(bool value)
        {
                for (int i = 0; i < allCharacters.Length; i++) {
                        allCharacters[i].SetActive(value);
                }
        }
}
