/*
 * Makes each click of this object's Button play the shared click sound at full volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonClickAudio : MonoBehaviour
{
    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(PlayClickAudio);
    }

    private void PlayClickAudio()
    {
        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.buttonClick, 1);
    }
}
