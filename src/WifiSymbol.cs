/*
 * Shows an indicator until the TimeKeeper reports a legit time, then fires onHasLegitTime and
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.Events;

public class WifiSymbol : MonoBehaviour {

    [SerializeField]
    GameObject objectToTween;
    [SerializeField]
    float tweenScale = 2f;
    [SerializeField]
    float tweenTime = 1f;
    [SerializeField]
    float timeUntilActivating;
    [SerializeField]
    UnityEvent onHasLegitTime;

    public void OnClick() {
        iTween.PunchScale(objectToTween, Vector3.one * tweenScale, tweenTime);
    }

    void Awake() {
        // With a delay set, the symbol stays hidden; when the timer ends it either appears, if
        // there is no legit time yet, or fires the event and goes away without ever showing.
        if (timeUntilActivating > 0) {
            enabled = false;
            gameObject.SetActive(false);
            Timer.CreateAndStartTimer(timeUntilActivating, () => {
                if (!PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.HasLegitTime) {
                    enabled = true;
                    gameObject.SetActive(true);
                } else {
                    onHasLegitTime.Invoke();
                    Destroy(gameObject);
                }

            }, true);
        }
    }

    void Update () {

        // Checked every frame; the object is destroyed right after, so the event fires once.
        if (PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.HasLegitTime) {

            onHasLegitTime.Invoke();
            Destroy(gameObject);
        }
    }
}
