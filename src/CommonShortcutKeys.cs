/*
 * Windows-editor-only debug keys: D wipes all PlayerPrefs, R reloads the active scene, and holding
 * T runs the game at triple speed until released.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CommonShortcutKeys : MonoBehaviour
{
    void Update()
    {
        // Returning early on every other platform keeps these keys out of builds.
        if(Application.platform != RuntimePlatform.WindowsEditor)
            return;

        if(Input.GetKeyDown(KeyCode.D))
        {
            PlayerPrefs.DeleteAll();
        }

        if(Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        // Speed up game
        if(Input.GetKeyDown(KeyCode.T))
        {
            Time.timeScale = 3;
        }
        else if(Input.GetKeyUp(KeyCode.T))
        {
            Time.timeScale = 1;
        }
    }
}
