using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the sources of each sound type, found by their names.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public List<AudioSource> music;
    public List<AudioSource> effects;
    public List<AudioSource> buttons;

    private static SoundManager instance;
    public static SoundManager Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public void PlaySoundFromSourceByName(string name, SoundType type, bool loop = false)
    {
        AudioSource source = FindSource(name, type);
        // loop is set on every play, so a sound played again without loop stops looping.
        source.loop = loop;
        source.Play();
    }

    public void StopSoundFromSourceByName(string name, SoundType type)
    {
        FindSource(name, type).Stop();
    }

    public void PlayRandomSoundFromSourceByName(string[] names, SoundType type)
    {
        // The int overload excludes its upper bound, so any name in the array can be picked.
        PlaySoundFromSourceByName(names[Random.Range(0, names.Length)], type);
    }

    private AudioSource FindSource(string name, SoundType type)
    {
        // Any type other than MUSIC or EFFECTS searches the button sources.
        List<AudioSource> sources = type == SoundType.MUSIC ? music : type == SoundType.EFFECTS ? effects : buttons;
        // The first source whose object name matches is returned; no match gives null.
        return sources.Find(source => source.name == name);
    }
}
