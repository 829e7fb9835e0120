/*
 * Loads the scene named in sceneToChangeTO in place of the current one whenever SwitchToScene is
 * called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScene : MonoBehaviour
{
    public string sceneToChangeTO;

    public void SwitchToScene()
    {
        SceneManager.LoadScene(sceneToChangeTO);
    }
}
