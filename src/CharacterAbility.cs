/// <summary>
/// Serializable holder for a single float ability value.
/// </summary>
[System.Serializable]
public class CharacterAbility
{
    public float value;
}
