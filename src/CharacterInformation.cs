/*
 * Holds per-character settings that other code reads: materials, UI and pause-screen poses,
 * animation names and sets, particle objects, sounds and the controller. It also reconfigures the
 * model, either for the main-menu level selection (UI animator, UI material, scale, rotation) or
 * for the pause screen (UI animator, scale, rotation, zero position and the "UI 3D" layer).
 * StepOnGround and EndBackwardsRun are private and have no callers here, so Unity reaches them by
 * name. CharacterSounds groups the sound references the character uses.
 */
using UnityEngine;

public class CharacterInformation : MonoBehaviour
{
    public MissionHandler.Characters character;

    public bool isHero;
    public Material characterMaterial;
    [Header("Main Menu Level Select settings")]
    public Material characterMaterialUI;
    public RuntimeAnimatorController animationControllerUI;
    public Vector3 rotationInUI;
    public GameObject customCharacterForUI;
    public float scaleInMainMenuLevelSelection = 4.3f;
    [Header("Gameplay Pause settings")]
    public float scaleInPause = 0.9f;
    public Vector3 rotationInPause;

    [Header("Animation info")]
    public string[] DeathAnimations;

    public Transform șiraSpinării;
    public Transform pelvis;
    public Transform magnetTarget;

    [Header("DustParticles")]
    public GameObject DustFootParticles;
    public GameObject DustHandParticles;
    public GameObject WallRunLeftParticles;
    public GameObject WallRunRightParticles;

    [Header("Jump animations")]
    public AnimationSet[] JumpAnimations;

    [Header("Wallrun Jumps")]
    public AnimationSet[] WallrunJumpAnimations;
    public int WallrunJumpSidewaysLeftIndex;
    public int WallrunJumpSidewaysRightIndex;

    [Header("Slide")]
    public AnimationSet[] SlideAnimations;

    [Header("Car jumps")]
    public string[] SpeedVaultAnimations;

    [Header("Specific sounds")]
    [SerializeField] public CharacterSounds sounds;

    /// <summary>
    /// When the level-selection setup swaps in characterMaterialUI, any renderer whose material has
    /// the same name as one of these keeps its material; the match is by name, not by reference.
    /// </summary>
    [SerializeField] private Material[] excludedMaterialsFromReplacing;
    /// <summary>
    /// In this class, it is checked only by StepOnGround.
    /// </summary>
    public bool muteSounds;

    public Controller controller;
    public float StartAnimationDelay;

    private void StepOnGround()
    {
        if(!muteSounds)
            SingletonMonoPrefab<AudioManager>.Instance.PlaySound2D(sounds.playerFootStepsSound, Random.Range(0.8f, 1.0f));
    }

    void EndBackwardsRun()
    {
        // Forwards to the assigned controller, which must be set in the inspector.
        controller.EndBackwardsRun();
    }

    public void SetCharacterForMainMenuLevelSelection()
    {
        GetComponent<Animator>().runtimeAnimatorController = animationControllerUI;

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        // Also overwrites characterMaterial, so any later read of it returns the UI material.
        characterMaterial = characterMaterialUI;
        for (int i = 0; i < renderers.Length; i++)
        {
            // Only each renderer's first material, sharedMaterial, is checked and replaced.
            if(ShouldReplaceUIMaterial(renderers[i].sharedMaterial.name))
                renderers[i].sharedMaterial = characterMaterialUI;
        }
        transform.localScale = Vector3.one * scaleInMainMenuLevelSelection;

        // Setting eulerAngles replaces the whole quaternion, so the empty starting value does not
        // matter.
        Quaternion newQuat = new Quaternion();
        newQuat.eulerAngles = rotationInUI;
        transform.localRotation = newQuat;
    }

    bool ShouldReplaceUIMaterial(string currentMaterialName)
    {
        // Returns false on the first name match and true otherwise, including when the array is
        // empty.
        foreach(var mat in excludedMaterialsFromReplacing)
        {
            if (mat.name == currentMaterialName)
                return false;
        }
        return true;
    }

    public void SetCharacterForPauseScreen()
    {
        GetComponent<Animator>().runtimeAnimatorController = animationControllerUI;
        transform.localScale = Vector3.one * scaleInPause;
        Quaternion newQuat = new Quaternion();
        newQuat.eulerAngles = rotationInPause;
        transform.localRotation = newQuat;
        // Unlike the level-selection setup, this also recentres the model and leaves its materials
        // unchanged.
        transform.localPosition = Vector3.zero;

        Renderer[] renderers = GetComponentsInChildren<Renderer>();

        for (int i = 0; i < renderers.Length; i++)
        {
            // This changes only objects that carry a renderer; the root keeps its layer unless it
            // has a renderer too.
            renderers[i].gameObject.layer = LayerMask.NameToLayer("UI 3D");
        }
    }
}

/// <summary>
/// Serializable lets Unity show and save this class as a nested field of CharacterInformation.
/// </summary>
[System.Serializable]
public class CharacterSounds
{
    public SoundReference playerJump;
    public SoundReference playerDuck;
    public SoundReference playerOuches;
    public SoundReference playerOuch4;
    public SoundReference playerLeft;
    public SoundReference playerRight;
    public SoundReference playerStumble;
    public SoundReference playerDeath;
    public SoundReference playerTransform;
    public SoundReference playerFootStepsSound;
    public SoundReference playerLand;
}
