/*
 * Plays named sound effects one shot at a time through the singleton object's own audio source.
 */
using UnityEngine;

public class AudioWrapper : GlobalSingletonBehaviour<AudioWrapper>
{
    private AudioSource audioSource;

    public void PlaySfx(string sfxName)
    {
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        // An object without a source gets one added, and later calls reuse it.
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }

        audioSource.PlayOneShot(sfxName);
    }
}
