/*
 * Plays named sound effects through one shared AudioSource. Each clip is loaded from
 * Resources/Audios on first use and then cached, and nothing plays while sound is off.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioController
{
    static AudioSource _source;

    public static AudioSource source
    {
        get
        {
            // Unity's null check treats a destroyed object as null, so a fresh source is made
            // after a scene change.
            if(_source == null)
            {
                _source = new GameObject("AudioSource").AddComponent<AudioSource>();
            }
            return _source;
        }
    }

    static Dictionary<string, AudioClip> _clipMap = new Dictionary<string, AudioClip>();

    public static void Play(string name)
    {
        if(!UserData.isSoundOn)
        {
            return;
        }

        if (!_clipMap.ContainsKey(name))
        {
            var asset = Resources.Load<AudioClip>("Audios/" + name);
            // A missing clip is not cached, so each call retries the load.
            if (asset != null)
            {
                _clipMap.Add(name, asset);
            }
        }

        AudioClip clip;
        if (_clipMap.TryGetValue(name, out clip))
        {
            source.PlayOneShot(clip);
        }
    }
}
