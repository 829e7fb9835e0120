/*
 * Marks a moving obstacle as assigned or free, and plays its sound once from the first
 * StartedMoving call until FixedUpdate sees its z position stop changing. Enabling or disabling it
 * clears every flag, so a re-enabled object can be assigned and trigger sound again.
 */
using UnityEngine;

public class DynamicObstacleInfo : MonoBehaviour
{
    public AudioSource audioSource;
    private bool alreadyAssigned;

    bool stoppedMoving;
    bool startedMoving;

    float zLastFrame;

    public void Assign(bool value)
    {
        alreadyAssigned = value;
    }

    public bool IsAssigned
    {
        get { return alreadyAssigned; }
    }

    public void StartedMoving()
    {
        // The flag makes repeated calls from a per-frame caller start the sound only once.
        if (!startedMoving)
        {
            startedMoving = true;
            if (audioSource != null && SaveManager.Data.isSoundOn)
            {
                audioSource.Play();
            }
        }
    }
    public void StoppedMoving()
    {
        // A stop only counts after a start, so an obstacle that never moved stays unflagged.
        if (!stoppedMoving && startedMoving)
        {
            stoppedMoving = true;
            if (audioSource != null)
            {
                audioSource.Stop();
            }
        }
    }

    void FixedUpdate()
    {
        if (startedMoving && !stoppedMoving)
        {
            // Exact equality: any z change between physics steps counts as still moving.
            if (zLastFrame == transform.position.z)
            {
                StoppedMoving();
            }
        }
        zLastFrame = transform.position.z;
    }

    private void OnDisable()
    {
        Reset();
    }

    private void OnEnable()
    {
        Reset();
    }

    void Reset()
    {
        alreadyAssigned = false;

        stoppedMoving = false;
        startedMoving = false;
    }
}
