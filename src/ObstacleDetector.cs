/*
 * Stores the most recent trigger collider that passes the filters in hitObstacle and forwards
 * enter and exit events to optional delegates. A trigger collider is ignored when detectTriggers
 * is false. An empty tag list accepts every tag.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleDetector : MonoBehaviour {

    public delegate void OnEnterDelegate(Collider collider);
    public delegate void OnExitDelegate(Collider collider);

    public Collider hitObstacle;
    
    public Collider previouslyHitObstacle;

    public List<string> tagsToCollideWith;

    public OnEnterDelegate onEnter;
    public OnExitDelegate onExit;

    public bool detectTriggers = true; 

	/// <summary>
	/// Clears only hitObstacle. Unity also calls a method named Reset in the editor when the
	/// component is added or reset.
	/// </summary>
	public void Reset () {
        hitObstacle = null;
	}

	private void OnTriggerEnter (Collider other) {

        if (!CanCollideWith(other)) {
            return;
        }

        hitObstacle = other;

        if (onEnter != null) {
            onEnter(other);
        }
	}

    private void OnTriggerExit(Collider other) {
        
        if (!CanCollideWith(other)) {
            return;
        }

        // Cleared when any accepted collider leaves, even if another accepted one is still inside.
        hitObstacle = null;

        if (onExit != null) {
            onExit(other);
        }
    }

    private bool CanCollideWith(Collider other) {

        if (!detectTriggers && other.isTrigger) {
            return false;
        }

        if (tagsToCollideWith.Count > 0 && !(tagsToCollideWith.Contains(other.gameObject.tag))) {
            return false;
        }

        return true;
    }
}
