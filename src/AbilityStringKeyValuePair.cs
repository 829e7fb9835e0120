/// <summary>
/// Inspector-editable pair linking one PlayerAbility value to a text string.
/// </summary>
[System.Serializable]
public class AbilityStringKeyValuePair
{
    public PlayerAbilitiesManager.PlayerAbility Key;
    public string Value;
}
