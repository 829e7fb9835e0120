/*
 * Holds two inspector-wired UnityEvents for the start and the end of a chest's out phase.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimatorChestEvents : MonoBehaviour
{
        public UnityEvent onBeginOut;
        public UnityEvent onFinishedOut;
}
