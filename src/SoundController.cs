using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays a sound by its clip's name, each through its own copy of soundSourcePrefab so that sounds
/// can overlap.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController inst;

    public List<AudioClip> sounds;
    public SoundSource soundSourcePrefab;

    protected void Awake()
    {
        inst = this;
    }

    public void PlaySound(string soundName)
    {
        AudioClip clip = sounds.Find(s => s.name == soundName);
        if (clip == null)
        {
            Debug.LogError("No sound " + soundName);
            return;
        }
        SoundSource source = Instantiate(soundSourcePrefab, transform);
        source.Play(clip);
        Destroy(source.gameObject, clip.length);
    }
}
