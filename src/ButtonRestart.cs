/*
 * Loads the scene named Menu when Restart is invoked.
 */
using UnityEngine.SceneManagement;

public class ButtonRestart : UnityEngine.MonoBehaviour
{
    public void Restart()
    {
        SceneManager.LoadScene("Menu");
    }
}
