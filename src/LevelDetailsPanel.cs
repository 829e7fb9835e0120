using UnityEngine;

/// <summary>
/// Holds no behaviour; the empty Unity callbacks only keep the component attachable to the details
/// screen.
/// </summary>
public class LevelDetailsPanel : MonoBehaviour
{
    // =========================================================================
    // Unity Events
    // =========================================================================
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

}
