using UnityEngine;
using Utils;

namespace UI
{
    /// <summary>
    /// Draws sound samples as a waveform: one bar per texture column, as high as the column's
    /// loudest sample.
    /// </summary>
    public class DrawWaveform : MonoBehaviour
    {
        public int Width = 512;
        public int Height = 128;

        //the waveform of the selected user sound, for the recording dialog
        public Texture2D WaveformTexture { get; private set; }

        public void ResetWaveformToTexture()
        {
            WaveformTexture = new Texture2D(Width, Height, TextureFormatHelper.GetTextureFormat(), false, true);
            DrawToTexture(new float[0], WaveformTexture, 0, 1f, 1f, Color.white, Consts.BlueColor, true);
        }

        /// <summary>
        /// Draws the selected user sound from one time to another (seconds) across the texture.
        /// </summary>
        public void DrawWaveformToTexture(float from, float to)
        {
            if (WaveformTexture == null)
            {
                ResetWaveformToTexture();
            }
            UserSoundClip clip = MicrophoneController.Instance.GetUserSoundClip(MicrophoneController.Instance.SelectedClipName);
            float[] samples = clip != null ? clip.AudioData : new float[0];
            float length = clip != null ? clip.audioClip.length : 1f;
            DrawToTexture(samples, WaveformTexture, from, to, length, Color.white, Consts.BlueColor, true);
        }

        /// <summary>
        /// Draws the samples between from and to (seconds of a sound of the given length) across
        /// the texture's width; clear first fills it with the background colour.
        /// </summary>
        public static void DrawToTexture(float[] samples, Texture2D texture, float from, float to, float length, Color background, Color waveColor, bool clear)
        {
            int width = texture.width;
            int height = texture.height;
            if (clear)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int y = 0; y < height; y++)
                    {
                        texture.SetPixel(x, y, background);
                    }
                }
            }

            float samplesPerSecond = length > 0 ? samples.Length / length : 0;
            for (int x = 0; x < width; x++)
            {
                int start = (int)((from + (to - from) * x / width) * samplesPerSecond);
                int end = System.Math.Min((int)((from + (to - from) * (x + 1) / width) * samplesPerSecond), samples.Length);
                if (start >= end)
                {
                    continue;
                }
                float peak = 0;
                for (int index = start; index < end; index++)
                {
                    peak = Mathf.Max(peak, Mathf.Abs(samples[index]));
                }
                int half = Mathf.RoundToInt(Mathf.Clamp01(peak) * (height / 2 - 1));
                for (int y = height / 2 - half; y <= height / 2 + half; y++)
                {
                    texture.SetPixel(x, y, waveColor);
                }
            }
            texture.Apply();
        }
    }
}
