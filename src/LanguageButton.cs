/*
 * Carries one serialized SystemLanguage value, set in the Inspector, for other code to read.
 */
using UnityEngine;

public class LanguageButton : MonoBehaviour
{
	public SystemLanguage language;
}
