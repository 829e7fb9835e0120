/*
 * Replaces the parent's constant drift with a timed move from the start point to a target along an
 * animation curve, beginning after a delay. Both the duration and the delay shrink as the
 * normalized game speed rises.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MovingObjectWithStop : MovingObject
{
    public float delay = 0;
    private float t = 0;
    [SerializeField]
    private float duration = 3.5f;
    [SerializeField]
    private Transform targetPosition;
    [SerializeField]
    private AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
    private float difficultyFactor = 1f;
    private bool canMove;
    private float finalDuration, finalDelay;

    protected override void MoveObject()
    {
        if (!canMove)
        {
            return;
        }

        t += Time.deltaTime * TimeManager.CustomTimeScale;

        var durationProgress = t / finalDuration;

        objectToMove.position = Vector3.Lerp(originalPosition.position, targetPosition.position, curve.Evaluate(durationProgress));
    }

    void OnEnable()
    {
        // Speeds below 1 are clamped, so the move never takes longer than duration. For example,
        // speed 2 turns 3.5 s into 1.75 s.
        finalDuration = duration / Mathf.Max(1, SingletonMono<Controller>.Instance.NormalizedGameSpeed());
        t = 0;
        canMove = false;

        StartCoroutine(StartDelay());
    }

    private IEnumerator StartDelay()
    {
        // The 0.01 s floor keeps a short wait even when delay is 0.
        finalDelay = Mathf.Max(0.01f, delay / SingletonMono<Controller>.Instance.NormalizedGameSpeed());

        yield return new WaitForSeconds(finalDelay);

        canMove = true;
    }
}
