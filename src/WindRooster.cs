/*
 * Spins the rooster and turns each gate when the player enters its range, once per enable. Awake
 * shrinks the range sphere by the difficulty factor. OnEnable resets the gate and rooster
 * rotations and re-enables the collider, so a reused object can fire again.
 */
using UnityEngine;

public class WindRooster : MonoBehaviour {

    public Transform rooster;
    public Transform[] gates;
    public SphereCollider rangeCollider;

    public float roosterTurnDuration;
    public LeanTweenType roosterTurnEase;

    public float gateTurnDuration;
    public float gateTurnDelay;
    public LeanTweenType gateTurnEase;

    private float difficultyFactor;

    private void Awake()
    {
        difficultyFactor = SaveManager.Data.GetDifficultyFactor();
        
        // This divides the radius: a factor of 2 turns a radius of 10 into 5. It runs only in
        // Awake, so re-enabling does not shrink it again.
        rangeCollider.radius = rangeCollider.radius / difficultyFactor;
    }
	private void OnEnable()
    {
        for (int i = 0; i < gates.Length; i++)
        {
            gates[i].localRotation = Quaternion.Euler(0, 0, 90);
        }

        rooster.localRotation = Quaternion.Euler(0, 0, 0);
        rangeCollider.enabled = true;
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            // Disabling the collider first keeps further enters from restarting the tweens until
            // the next OnEnable.
            rangeCollider.enabled = false;
            Flip();
        }
    }

    int flip = 1;
    private void Flip()
    {
        LeanTween.rotateAroundLocal(rooster.gameObject, new Vector3(0, 0, 1), 540, roosterTurnDuration).setEase(roosterTurnEase);

        int gateAngle = 270;
        for (int i = 0; i < gates.Length; i++)
        {
            flip = Random.Range(0, 2);
            // flip is 0 or 1 because the int overload of Random.Range excludes its max, so each
            // gate independently turns 270 or 450 degrees.
            gateAngle = 270 + flip * 180;
            LeanTween.rotateAroundLocal(gates[i].gameObject, new Vector3(0, 0, 1), gateAngle, gateTurnDuration).setEase(gateTurnEase).setDelay(gateTurnDelay);
        }
    }
}
