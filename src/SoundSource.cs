/*
 * Plays a given clip on the attached AudioSource with the pitch randomized between 0.95 and 1.05,
 * so repeated sounds vary slightly. Each call replaces whatever clip that source was playing.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundSource : MonoBehaviour
{
    public void Play(AudioClip clip)
    {
        if(GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().clip = clip;
            float randomPitch = Random.Range(0.95f, 1.05f);
            GetComponent<AudioSource>().pitch = randomPitch;
            GetComponent<AudioSource>().Play();
        }
    }
}
