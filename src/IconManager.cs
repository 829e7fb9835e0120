/*
 * Picks the progress-goal icon for a level, swapping certain generic icons for a per-character
 * version chosen by substring match on the icon sprite's name. Any other name returns the level's
 * own icon. IconSet holds the character-to-sprite table used for the swap.
 */
using UnityEngine;

public class IconManager : MonoBehaviour
{
    public IconSet collectablesTransform;
    public IconSet collectablesCataclysm;

    public Sprite GetProgressGoalIcon(MissionHandler.Characters character, MissionHandler level)
    {
        // Hack: since we can't use generic in unity inspector, we'll have this here
        if (level.progressIcon.name.Contains("collect_lucky_charms") || level.progressIcon.name.Contains("destroy_using_cataclysm"))
            return collectablesCataclysm.GetIconForCharacter(character);
        else if (level.progressIcon.name.Contains("collect_cookies") || level.progressIcon.name.Contains("collect_camembert"))
            return collectablesTransform.GetIconForCharacter(character);
        else
            return level.progressIcon;
    }
}

[System.Serializable]
public class IconSet
{
    public CharacterSpritePair[] charIconPairs;

    public Sprite GetIconForCharacter(MissionHandler.Characters character)
    {
        // Linear scan that returns the first pair for the character, or null when none matches.
        for (int i = 0; i < charIconPairs.Length; i++)
        {
            if (charIconPairs[i].character == character)
                return charIconPairs[i].sprite;
        }
        return null;
    }
}
