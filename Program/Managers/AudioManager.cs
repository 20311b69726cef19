using System;
using System.Collections.Generic;
using UI;
using UnityEngine;

namespace Managers
{
    /// <summary>
    /// Plays sounds by name: numbers are the default sounds, letters the project's user sounds.
    /// </summary>
    public class AudioManager
    {
        //the default sounds' art is missing: each is a blank clip of a fifth of a second
        private const int DefaultClipFrequency = 8000;
        private const int DefaultClipSamples = 1600;

        private Dictionary<string, AudioClip> defaultClips = new Dictionary<string, AudioClip>();

        /// <summary>
        /// Plays the sound on a new GameObject's AudioSource and returns that source; the GameObject is
        /// destroyed once the sound has ended.
        /// </summary>
        public AudioSource PlaySound(string soundName)
        {
            int number;
            AudioClip clip = Int32.TryParse(soundName, out number) ? GetDefaultClip(soundName) : MicrophoneController.Instance.GetUserSoundClip(soundName).audioClip;
            AudioSource source = new GameObject("Sound " + soundName).AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            UnityEngine.Object.Destroy(source.gameObject, clip.length);
            return source;
        }

        private AudioClip GetDefaultClip(string soundName)
        {
            AudioClip clip;
            if (!defaultClips.TryGetValue(soundName, out clip))
            {
                clip = AudioClip.Create(soundName, DefaultClipSamples, 1, DefaultClipFrequency, false);
                defaultClips.Add(soundName, clip);
            }
            return clip;
        }
    }
}
