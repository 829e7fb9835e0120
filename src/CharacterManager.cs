using UnityEngine;

/// <summary>
/// Holds the playable character prefabs; each carries a CharacterInformation.
/// </summary>
public class CharacterManager : MonoBehaviour
{
    public GameObject[] characterPrefabs;
}
