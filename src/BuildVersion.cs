/*
 * Draws the buildName text at a fixed screen rectangle, in edit mode too, and keeps the object
 * alive across scene loads in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildVersion : MonoBehaviour
{
    [SerializeField] private GUIStyle style = new GUIStyle();
    private string buildName;

    public void OnGUI()
    {
        GUI.Label(new Rect(0, 30, 30, 50), buildName, style);
    }

    public void Awake()
    {
        // Guarded because DontDestroyOnLoad is only valid while playing.
        if (Application.isPlaying)
            DontDestroyOnLoad(gameObject);
    }
}
