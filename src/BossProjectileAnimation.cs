/*
 * Drops a projectile visual to the ground. DropOnGround tweens it down to dropOffsetY while
 * growing the optional shadow; on completion it shows the crack, optionally hides the projectile
 * and enables the after-drop object. Reset undoes each of these, so the same object can drop
 * again.
 */
using UnityEngine;

public class BossProjectileAnimation : MonoBehaviour
{
    
    public GameObject projectile;
    public GameObject shadow;
    public float dropDuration = 0.2f;
    public float dropOffsetY;
    public GameObject dropCrack;
    public bool hideInitialProjectileAfterDrop;
    public GameObject objectEnabledAfterDrop;

    /// <summary>
    /// The shadow scales to this multiple of one, e.g. 1.6 times its Reset size.
    /// </summary>
    public float shadowSizeMultiplierAfterDrop = 1.6f;
    public LeanTweenType dropEase = LeanTweenType.easeOutExpo;
    
    public void DropOnGround() {
        LeanTween.moveLocalY(projectile, dropOffsetY, dropDuration).setEase(dropEase).setOnComplete(DropOnGroundEnded);
        if (shadow != null) {
            LeanTween.scale(shadow, Vector3.one * shadowSizeMultiplierAfterDrop, dropDuration).setEase(dropEase);
        }
    }

    private void DropOnGroundEnded() {
        if (this.dropCrack != null) {
            dropCrack.SetActive(true);
        }

        if (hideInitialProjectileAfterDrop) {
            projectile.SetActive(false);
        }

        if (objectEnabledAfterDrop != null) {
            objectEnabledAfterDrop.SetActive(true);
        }
    }
    

    
    public void Stop() {
        
    }

    public void Reset() {
        projectile.transform.localPosition = Vector3.zero;
        projectile.SetActive(true);

        if (dropCrack != null) dropCrack.SetActive(false);
        // Restores the shadow to scale one, the size the drop grows from.
        if (shadow != null) {
            shadow.transform.localScale = Vector3.one;
        }
        
        if (objectEnabledAfterDrop != null) {
            objectEnabledAfterDrop.SetActive(false);
        }

    }
}
