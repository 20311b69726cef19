using System;

namespace Content
{
    /// <summary>
    /// One way of playing a media file; VideoPlayerController tries its child players in order.
    /// </summary>
    public interface IVideoPlayer
    {
        bool SupportsExtension(string extensionWithDot);

        /// <summary>
        /// Starts playback; true when setup was done. Failures may still arrive later through onError.
        /// </summary>
        bool PlayVideoAtPath(string path, WebViewInsets insets, Action onCompletion, Action onError);

        bool IsCurrentlyPlaying();

        void CleanupAfterPlayback();
    }
}
