/// <summary>
/// Element of CharacterInformation's jump, wallrun jump and slide animation lists, filled in the
/// Inspector.
/// </summary>
[System.Serializable]
public class AnimationSet
{
}
