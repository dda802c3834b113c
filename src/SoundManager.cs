using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : SingletonMono<SoundManager>
{
    public enum SOUND_SFX
    {
        COLLECT_COIN,
        COLLECT_SPEED,
    }

    /// <summary>
    /// One clip per SOUND_SFX value, in its order.
    /// </summary>
    public AudioClip[] SFXClips;

    public void PlaySFX(SOUND_SFX sfx)
    {
        GetComponent<AudioSource>().PlayOneShot(SFXClips[(int)sfx]);
    }
}
