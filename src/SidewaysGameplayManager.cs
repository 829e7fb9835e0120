/*
 * Switches a run into and out of a sideways mode. The camera changes view, lane changes are
 * locked, and the shadow distance is swapped for a sideways value and restored afterwards.
 */
using UnityEngine;

public class SidewaysGameplayManager : MonoBehaviour
{

    [SerializeField]
    private CameraController camController;

    private float initialShadowDistance;

    [SerializeField]
    private Controller playerController;

    [SerializeField] 
    private float sidewaysShadowDistance = 44f;

    public bool SidewaysGameplayEnabled { get; set; }

    public void EndSidewaysGameplay()
    {
        SidewaysGameplayEnabled = false;
        camController.ChangeToNormalCamera();
        playerController.cannotChangeLane = false;
        QualitySettings.shadowDistance = initialShadowDistance;
    }

    public void StartSidewaysGameplay()
    {
        SidewaysGameplayEnabled = true;
        camController.ChangeToSidewaysCamera();
        playerController.cannotChangeLane = true;
        QualitySettings.shadowDistance = sidewaysShadowDistance;
    }

    void Start()
    {
        SidewaysGameplayEnabled = false;
        // The shadow distance is captured here so EndSidewaysGameplay can put back whatever value
        // was set before the sideways section.
        initialShadowDistance = QualitySettings.shadowDistance;
    }

}
