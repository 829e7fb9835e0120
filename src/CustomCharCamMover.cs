using UnityEngine;

public class CustomCharCamMover : MonoBehaviour
{
    public Transform camTrans;
    public Vector3 camPositionForThisScreen;
    public Vector3 camPositionForBossScreen;

    public GameObject[] disableCustomList;
    public bool applyBossMissionDiference;
    public GameObject backgroundIfBoss;
    public GameObject backgroundIfRegularMission;

    /// <summary>
    /// Puts the camera at the position for this screen on each enable. For boss missions it uses
    /// the boss position and background instead, when that difference is switched on.
    /// </summary>
    void OnEnable()
    {
        camTrans.localPosition = camPositionForThisScreen;

        if (applyBossMissionDiference)
        {
            if (PersistentData.CurrentLevel is BossMission)
            {
                for (int i = 0; i < disableCustomList.Length; i++)
                {
                    disableCustomList[i].SetActive(false);
                }

                camTrans.localPosition = camPositionForBossScreen;

                // The regular background is never turned back on here, so it stays off after a
                // boss mission.
                backgroundIfBoss.SetActive(true);
                backgroundIfRegularMission.SetActive(false);
            }
        }

    }
}
