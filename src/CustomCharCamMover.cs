/*
 * On enable, puts the camera at this screen's position. When applyBossMissionDiference is set, a
 * boss mission instead moves the camera to the boss position, hides the listed objects and shows
 * the boss background; any other mission shows the objects and the regular background.
 */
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

    void OnEnable()
    {
        // Set first, so regular missions and unflagged screens keep this position.
        camTrans.localPosition = camPositionForThisScreen;

        if (applyBossMissionDiference)
        {
            if (PersistentData.CurrentLevel is BossMission)
            {
                for (int i = 0; i < disableCustomList.Length; i++)
                {
                    disableCustomList[i].SetActive(false);
                }

                // Overrides the default position only for boss missions.
                camTrans.localPosition = camPositionForBossScreen;

                backgroundIfBoss.SetActive(true);
                backgroundIfRegularMission.SetActive(false);
            }
            else
            {
                // A regular mission after a boss mission gets its objects and background back.
                for (int i = 0; i < disableCustomList.Length; i++)
                {
                    disableCustomList[i].SetActive(true);
                }

                backgroundIfBoss.SetActive(false);
                backgroundIfRegularMission.SetActive(true);
            }
        }

    }
}
