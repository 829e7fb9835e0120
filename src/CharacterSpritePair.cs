/*
 * Links one MissionHandler character to a sprite; serializable so Unity stores it.
 */
using UnityEngine;

[System.Serializable]
public class CharacterSpritePair
{
    public MissionHandler.Characters character;
    public Sprite sprite;
}
