using UnityEngine;

namespace UI
{
    public class UserSoundClip
    {
        public AudioClip audioClip;
        public float[] AudioData;
        //the sound file's name without extension, also the clip's name
        public string fileName;
    }
}
