/*
 * Wraps three gacha sound effects in parameterless public methods, each passing a fixed volume
 * value to AudioManager.PlaySFX.
 */
using UnityEngine;

public class GachaAudioProxy : MonoBehaviour 
{
    public void PlayAudio()
    {
        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.gachaScrollTick, 0.6f);
    }

    public void PlayEnd()
    {
        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.stopGacha, 0.6f);
    }

    public void PlayReward()
    {
        AudioManager.Instance.PlaySFX(AudioManager.Instance.Clips.gachaWin, 0.65f);
    }
}
