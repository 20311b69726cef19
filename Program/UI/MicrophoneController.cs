/*
 * Turns the project's sound files into clips. GetUserSoundClip takes the first listed clip name
 * whose first character maps to the asked letter, and LoadWav parses that WAV file's chunks into
 * float samples and an AudioClip. DrawWaveform looks up the name stored by SelectUserSound.
 */
using System;
using System.IO;
using System.Text;
using Managers;
using Model.Project;
using UnityEngine;
using Utils;

namespace UI
{
    /// <summary>
    /// Keeps the project's user sounds: .wav files in the project's UserSounds folder, each shown
    /// under the letter of its name's first character (A is 0, B is 1, ...).
    /// </summary>
    public class MicrophoneController : MonoBehaviour
    {
        public static MicrophoneController Instance;

        public DrawWaveform DrawWaveform;

        public string SelectedClipName { get; private set; }

        public event Action RecordingEnded;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Case-insensitive, so "bark" and "Bark" both give 1; a first character outside A to Z
        /// falls outside 0 to 25, for example '7' gives -10.
        /// </summary>
        public int Name2DigitIndex(string clipName)
        {
            return char.ToUpperInvariant(clipName[0]) - 'A';
        }

        /// <summary>
        /// Inverse of Name2DigitIndex for 0 to 25, so 1 gives "B".
        /// </summary>
        public string Digit2LetterIndex(int index)
        {
            return ((char)('A' + index)).ToString();
        }

        public void SelectUserSound(string clipName)
        {
            ExtDebug.Log("MicrophoneController selected " + clipName);
            SelectedClipName = clipName;
        }

        /// <summary>
        /// Raised when the recording dialog closes.
        /// </summary>
        public void EndRecording()
        {
            if (RecordingEnded != null)
            {
                RecordingEnded();
            }
        }

        /// <summary>
        /// Loads the current project's sound file shown under that letter; null when there is none.
        /// </summary>
        public UserSoundClip GetUserSoundClip(string letterName)
        {
            Guid projectID = AppManager.Instance.CurrentProjectID;
            foreach (string clipName in PersisterUtilities.GetUserClipNamesForProjectID(projectID))
            {
                // The round trip uppercases the first character, so a clip named "bird" matches
                // "B"; when several names share a letter, the first one listed wins.
                if (Digit2LetterIndex(Name2DigitIndex(clipName)) == letterName)
                {
                    return LoadWav(PersisterUtilities.GetUserSoundsFolder(projectID) + clipName + ".wav", clipName);
                }
            }
            return null;
        }

        /// <summary>
        /// Reads an 8 or 16 bit PCM WAV file into a clip named fileName.
        /// </summary>
        private static UserSoundClip LoadWav(string path, string fileName)
        {
            byte[] bytes = File.ReadAllBytes(path);
            int channels = 1;
            int frequency = 44100;
            int bits = 16;
            // Skips the 12-byte RIFF header (RIFF tag, file size, WAVE tag) to reach the first
            // chunk.
            int position = 12;
            while (position + 8 <= bytes.Length)
            {
                string chunk = Encoding.ASCII.GetString(bytes, position, 4);
                int size = BitConverter.ToInt32(bytes, position + 4);
                if (chunk == "fmt ")
                {
                    // Offsets from the chunk start: +10 is the channel count, +12 the sample rate,
                    // +22 the bits per sample.
                    channels = BitConverter.ToInt16(bytes, position + 10);
                    frequency = BitConverter.ToInt32(bytes, position + 12);
                    bits = BitConverter.ToInt16(bytes, position + 22);
                }
                else if (chunk == "data")
                {
                    int bytesPerSample = bits / 8;
                    // Size is capped at the bytes left, so a truncated file yields what it holds;
                    // for example, 1000 bytes of 16-bit sound give 500 samples.
                    float[] data = new float[Math.Min(size, bytes.Length - position - 8) / bytesPerSample];
                    for (int index = 0; index < data.Length; index++)
                    {
                        int offset = position + 8 + index * bytesPerSample;
                        // 8-bit samples are unsigned around 128, so 0 gives -1; 16-bit samples are
                        // signed, so -32768 gives -1.
                        data[index] = bits == 8 ? (bytes[offset] - 128) / 128f : BitConverter.ToInt16(bytes, offset) / 32768f;
                    }
                    // Length is per channel: 88200 interleaved stereo samples give 44100 frames,
                    // one second at 44100 Hz.
                    AudioClip clip = AudioClip.Create(fileName, data.Length / channels, channels, frequency, false);
                    clip.SetData(data, 0);
                    return new UserSoundClip { audioClip = clip, AudioData = data, fileName = fileName };
                }
                // Chunks are padded to even sizes, so a 17-byte chunk advances 8 + 17 + 1 = 26
                // bytes.
                position += 8 + size + size % 2;
            }
            Debug.LogError("[MicrophoneController] No sound data in " + path);
            return null;
        }
    }
}
