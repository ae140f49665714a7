/*
 * Plays sounds through one shared AudioSource: the tick clip loops until it is replaced, the boom
 * clip plays once, and turning audio off both mutes and stops it.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField]
    AudioClip tickClip;
    [SerializeField]
    AudioClip boomClip;

    [SerializeField]
    AudioSource audioSource;

    public void PlayTick()
    {
        audioSource.clip = tickClip;
        audioSource.loop = true;
        audioSource.Play();
    }
    public void PlayBoom()
    {
        audioSource.clip = boomClip;
        audioSource.loop = false;
        audioSource.Play();
    }

    public void TurnOffAudio()
    {
        audioSource.mute = true;
        audioSource.Stop();
    }
    public void TurnOnAudio()
    {
        audioSource.mute = false;
        // Restarts whichever clip was assigned last, with that clip's loop setting.
        audioSource.Play();
    }
}
