/*
 * Used in the first scene to start the OBB download on Awake and then load the next scene by build
 * index, either right away or once the main OBB path exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TabTale.Plugins.PSDK
{
    public class PsdkDownloadObbOnFirstScene : MonoBehaviour
    {
        public bool ShouldMoveToSecondScene = true;
        // Use this for initialization
        private void Awake()
        {
            // Download returns false when it started no fetch, so the scene moves on at once; a
            // true result comes back only after the OBB path appeared.
            if (!PsdkObbDownloader.Download() && ShouldMoveToSecondScene)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (ShouldMoveToSecondScene && PsdkObbDownloader.GetMainOBBPath() != null)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            }
        }
    }
}
