using Content;
using Managers;
using Messaging;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Shows a recorded video in its RawImage while the capture tool pane is open; closing it ends the
    /// playback (VideoPlayerController listens for the dialog's state).
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class CaptureToolPreviewDialog : MonoBehaviour
    {
        public Image PlayButtonImage;

        public void Show(string videoPath)
        {
            gameObject.SetActive(true);
            NotificationCenter.Instance.PostDialogChangedState(true, DialogType.CapturePreview);
            PlayButtonImage.sprite = ApplicationSpriteManager.Instance.Load("Stop");
            VideoPlayerController.Instance.PlayVideo(videoPath, TopBar.Instance.WebViewManager.CurrentResolutionInsets);
        }

        public void Close()
        {
            gameObject.SetActive(false);
            NotificationCenter.Instance.PostDialogChangedState(false, DialogType.CapturePreview);
        }

        public void ChangeIconOnVideoEndReached()
        {
            PlayButtonImage.sprite = ApplicationSpriteManager.Instance.Load("Playback");
        }
    }
}
