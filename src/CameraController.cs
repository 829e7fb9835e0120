using UnityEngine;

/// <summary>
/// Camera rig following the player from behind and above, mirrored on backwards runs, sideways in sideways sections.
/// </summary>
public class CameraController : MonoBehaviour
{
    public Camera mainCamera;
    [SerializeField] private Controller controller;
    [SerializeField] private OscilateRotation oscilateRotation;

    [SerializeField] private Vector3 normalOffset = new Vector3(0f, 25f, -45f);
    [SerializeField] private Vector3 normalRotation = new Vector3(15f, 0f, 0f);
    [SerializeField] private Vector3 sidewaysOffset = new Vector3(60f, 20f, 0f);
    [SerializeField] private Vector3 sidewaysRotation = new Vector3(10f, -90f, 0f);
    /// <summary>How fast the rig eases to a new offset (a switch of camera); 0 cuts.</summary>
    [SerializeField] private float sharpness = 4f;

    private bool isSideways;
    private bool isReversed;
    private Vector3 currentOffset;
    private float oscilateAmplitude;
    private float oscilateTarget;
    private float oscilateRate;
    private Quaternion oscilateRestRotation;

    void Awake()
    {
        if (!mainCamera)
            mainCamera = GetComponentInChildren<Camera>(true);
        if (!oscilateRotation)
            oscilateRotation = GetComponentInChildren<OscilateRotation>(true);
        if (oscilateRotation)
        {
            oscilateAmplitude = oscilateRotation.Amplitude;
            oscilateRestRotation = oscilateRotation.transform.localRotation;
            oscilateRotation.canOscilate = false;
        }
    }

    /// <summary>
    /// Takes the rig's place around the player as it is, so enabling it again never jumps.
    /// </summary>
    void OnEnable()
    {
        if (!controller)
            controller = FindObjectOfType<Controller>();
        if (controller)
            currentOffset = transform.position - Anchor();
    }

    void LateUpdate()
    {
        if (!controller)
            return;
        Vector3 offset;
        Quaternion rotation;
        GetTarget(out offset, out rotation);
        float t = sharpness > 0f ? sharpness * Time.deltaTime : 1f;
        currentOffset = Vector3.Lerp(currentOffset, offset, t);
        transform.position = Anchor() + currentOffset;
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, t);
    }

    void Update()
    {
        if (!oscilateRotation || !oscilateRotation.canOscilate)
            return;
        oscilateRotation.Amplitude = Mathf.MoveTowards(oscilateRotation.Amplitude, oscilateTarget, oscilateRate * Time.deltaTime);
        if (oscilateTarget == 0f && oscilateRotation.Amplitude == 0f)
            DisableOscilateRotationNow();
    }

    /// <summary>
    /// Puts the rig at once where it follows the player from.
    /// </summary>
    public void DoCut()
    {
        if (!controller)
            controller = FindObjectOfType<Controller>();
        if (!controller)
            return;
        Quaternion rotation;
        GetTarget(out currentOffset, out rotation);
        transform.position = Anchor() + currentOffset;
        transform.rotation = rotation;
    }

    /// <summary>
    /// true: in front of the player looking back, while the player runs backwards (cameraDirection -1).
    /// </summary>
    public void SetCamera(bool aReversed)
    {
        isReversed = aReversed;
    }

    public void ChangeToSidewaysCamera()
    {
        isSideways = true;
    }

    public void ChangeToNormalCamera()
    {
        isSideways = false;
    }

    /// <summary>
    /// Sways the camera aAmplitude degrees at aSpeed, faded in over aFadeDuration seconds (0: at once).
    /// </summary>
    public void EnableOscilateRotation(float aAmplitude, float aSpeed, float aFadeDuration)
    {
        if (!oscilateRotation)
            return;
        oscilateRotation.Speed = Vector3.one * aSpeed;
        oscilateTarget = aAmplitude;
        oscilateRate = aFadeDuration > 0f ? aAmplitude / aFadeDuration : float.MaxValue;
        if (!oscilateRotation.canOscilate)
            oscilateRotation.Amplitude = aFadeDuration > 0f ? 0f : aAmplitude;
        oscilateRotation.canOscilate = true;
    }

    /// <summary>
    /// Fades the sway out over aFadeDuration seconds.
    /// </summary>
    public void DisableOscilateRotation(float aFadeDuration)
    {
        if (!oscilateRotation || !oscilateRotation.canOscilate)
            return;
        if (aFadeDuration <= 0f)
        {
            DisableOscilateRotationNow();
            return;
        }
        oscilateTarget = 0f;
        oscilateRate = oscilateRotation.Amplitude / aFadeDuration;
    }

    public void DisableOscilateRotationNow()
    {
        if (!oscilateRotation)
            return;
        oscilateRotation.canOscilate = false;
        oscilateRotation.Amplitude = oscilateAmplitude;
        oscilateRotation.transform.localRotation = oscilateRestRotation;
    }

    /// <summary>
    /// Back to the normal camera without sway; the backwards setting of a boss level stays.
    /// </summary>
    public void Reset()
    {
        isSideways = false;
        DisableOscilateRotationNow();
    }

    /// <summary>
    /// The player's ground point: the rig follows lanes and distance, not jumps.
    /// </summary>
    Vector3 Anchor()
    {
        Vector3 p = controller.transform.position;
        return new Vector3(p.x, 0f, p.z);
    }

    void GetTarget(out Vector3 aOffset, out Quaternion aRotation)
    {
        aOffset = isSideways ? sidewaysOffset : normalOffset;
        Vector3 euler = isSideways ? sidewaysRotation : normalRotation;
        if (isReversed && controller.cameraDirection == -1)
        {
            aOffset = new Vector3(-aOffset.x, aOffset.y, -aOffset.z);
            euler.y += 180f;
        }
        aRotation = Quaternion.Euler(euler);
    }
}
