// Stand-in for Unity's video player (not Unity's code): nothing is decoded. Prepare()
// succeeds on a later frame when the url names an existing file (one frame per KiB of it, at least one), else it
// reports an error; a playing video advances one frame per engine frame.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }

    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }

    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        private readonly Dictionary<ushort, AudioSource> audioTargets = new Dictionary<ushort, AudioSource>();
        private readonly HashSet<ushort> enabledTracks = new HashSet<ushort>();
        private int preparingSince = -1;

        public bool playOnAwake { get; set; } = true;
        public string url { get; set; }
        public VideoSource source { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public ushort controlledAudioTrackCount { get; set; }
        public bool isLooping { get; set; }
        public VideoAspectRatio aspectRatio { get; set; }
        public VideoRenderMode renderMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public long frame { get; set; }
        public ulong frameCount { get; private set; }

        public void EnableAudioTrack(ushort trackIndex, bool enabled)
        {
            if (enabled) enabledTracks.Add(trackIndex);
            else enabledTracks.Remove(trackIndex);
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { audioTargets[trackIndex] = source; }

        public AudioSource GetTargetAudioSource(ushort trackIndex)
        {
            return audioTargets.TryGetValue(trackIndex, out AudioSource source) ? source : null;
        }

        public void Prepare()
        {
            if (!isPrepared && preparingSince < 0) preparingSince = Time.frameCount;
        }

        public void Play()
        {
            Prepare();
            isPlaying = true;
        }

        public void Pause() { isPlaying = false; }

        internal void Tick()
        {
            if (preparingSince >= 0 && Time.frameCount > preparingSince)
            {
                preparingSince = -1;
                // Only url is read and the source property is ignored; a url that is not a local
                // file, such as http, reports an error here, unlike Unity, which plays a clip
                // source and streams remote urls.
                string path = url != null && url.StartsWith("file://") ? url.Substring("file://".Length) : url;
                if (path == null || !File.Exists(path))
                {
                    isPlaying = false;
                    errorReceived?.Invoke(this, "Cannot read file " + url);
                    return;
                }
                frameCount = (ulong)System.Math.Max(1, new FileInfo(path).Length / 1024);
                isPrepared = true;
                prepareCompleted?.Invoke(this);
            }
            else if (isPlaying && isPrepared)
            {
                frame++;
                if (frame >= (long)frameCount)
                {
                    if (isLooping) frame = 0;
                    else isPlaying = false;
                    loopPointReached?.Invoke(this);
                }
            }
        }
    }
}
