using Content;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UI;
using Utils;

/// <summary>
/// Each play adds a fresh VideoPlayer and AudioSource to this object. CleanupAfterPlayback destroys
/// them again.
/// </summary>
public class VideoPlayerUnityNative : MonoBehaviour, IVideoPlayer
{

	public RawImage RawImage;

	RenderTexture renderTexture;
	VideoPlayer videoPlayer;
	AudioSource audioSource;

	Action onCompletionAction;
	Action onErrorAction;

	public bool SupportsExtension(string extensionWithDot)
	{
		// Every extension except ".avi" is accepted, compared case-insensitively.
		return !extensionWithDot.ToLower().Equals(".avi");
	}

	public bool PlayVideoAtPath(string path, WebViewInsets insideInsets, Action onCompletion, Action OnError)
	{
		onCompletionAction = onCompletion;
		onErrorAction = OnError;
		if (!PlatformDefines.IsEditor() && PlatformDefines.IsAndroidApp())
		{
			// Play via the ProgrammingView, it's the one that always remains once the PlayerCamera has been initialized
			TopBar.Instance.WebViewManager.Hide(false);

			// On an Android device, the project folder prefix is replaced with a jar:file URL
			// pointing inside the application package's assets.
			string prefix = "jar:file://" + Application.dataPath + "!/assets/" + WebViewConfigurationController.CurrentConfiguration.FolderName + "/";
			path = path.Replace(WebViewConfigurationController.CurrentConfiguration.PrefixedAbsoluteProjectsFolder, prefix);

			Debug.Log("PlayVideoInFullscreen - IsSplitBinary: " + AndroidPlatformHelper.IsObbBuild() + " - transformed media path: " + path);

		}


		Debug.Log("Unity Native VideoPlayer Loading: " + path);
		// Add VideoPlayer to the GameObject
		videoPlayer = this.gameObject.AddComponent<VideoPlayer>();
		// Add AudioSource
		audioSource = this.gameObject.AddComponent<AudioSource>();

		//Disable Play on Awake for both Video and Audio
		videoPlayer.playOnAwake = false;
		audioSource.playOnAwake = false;

		//Set Video To Play then Prepare Audio to prepare and buffer samples
		if (!string.IsNullOrEmpty(PrefixManager.GetCurrentFilePrefix ()))
		{
			// Any current file prefix is stripped from the URL.
			videoPlayer.url = path.Replace(PrefixManager.GetCurrentFilePrefix (), "");
		}
		else
		{
			videoPlayer.url = path;
		}

		videoPlayer.source = UnityEngine.Video.VideoSource.Url;

		videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;

		//We want to play from url, so set the videoPlayer-URL
		//Set Audio Output to AudioSource
		videoPlayer.controlledAudioTrackCount = 1;
		// Enable the first track
		videoPlayer.EnableAudioTrack(0, true);
		// Set the Audio Source for Track 0 to audio Source defined above
		videoPlayer.SetTargetAudioSource(0, audioSource);
		videoPlayer.isLooping = false;
		// The texture matches the web view resolution and has a 24-bit depth buffer.
		renderTexture = new RenderTexture(TopBar.Instance.WebViewManager.CurrentResolutionInsets.Width,
			TopBar.Instance.WebViewManager.CurrentResolutionInsets.Height, 24);

		// Rescale the video to the size of the RenderTexture
		videoPlayer.aspectRatio = VideoAspectRatio.FitInside;

		videoPlayer.renderMode = VideoRenderMode.RenderTexture;
		videoPlayer.targetTexture = renderTexture;

		// While the capture tool pane is active, video goes to the preview dialog's image instead
		// of this RawImage.
		if (CaptureToolPane.Instance && CaptureToolPane.Instance.gameObject.activeSelf)
		{
			var previewDialog = GameObject.FindObjectOfType<CaptureToolPreviewDialog>();
			if (previewDialog)
			{
				var previewImage = previewDialog.GetComponent<RawImage>();
				if (previewImage)
				{
					previewImage.texture = renderTexture;
					previewImage.enabled = true;
				}
			}
		}
		else
		{
			RawImage.texture = renderTexture;
			RawImage.enabled = true;
		}
		videoPlayer.loopPointReached += EndReached;
		videoPlayer.prepareCompleted += OnPrepareCompleted;
		videoPlayer.errorReceived += errorReceived;
		// Preparation is asynchronous, so returning true only means setup was done. Playback
		// starts in OnPrepareCompleted, and errors arrive later through errorReceived, which
		// drives the controller's fallback.
		videoPlayer.Prepare();

		return true;
	}

	void OnPrepareCompleted(VideoPlayer vp)
	{
		vp.Play();
		audioSource.Play();
		VideoPlayerController.Instance.CurrentVideoPlayer = vp;
		// Publishing the frame count lets the controller's slider map frames to 0..1.
		VideoPlayerController.Instance.CurrentVideoPlayerFrameCount = vp.frameCount;
	}

	void errorReceived(VideoPlayer source, string message)
	{
		Debug.Log("errorReceived - source: " + source.url + " - message: " + message);
		if (onErrorAction != null)
		{
			onErrorAction.Invoke();
		}
	}

	void EndReached(VideoPlayer vp)
	{
		if (onCompletionAction != null)
		{
			onCompletionAction.Invoke();
		}
		// Change Screenshot Icon in DetailsView
		var capturepreview = GameObject.FindObjectOfType<CaptureToolPreviewDialog>();
		if (capturepreview)
			capturepreview.ChangeIconOnVideoEndReached();

		// Change Icon in Topbar Playercontroller
		var playerController = GameObject.FindObjectOfType<VideoPlayerController>();
		if (playerController)
			playerController.ChangeIconOnVideoEndReached();

	}

	public bool IsCurrentlyPlaying()
	{
		// This reports true whenever a VideoPlayer component exists, including while preparing or
		// paused, until cleanup.
		return videoPlayer != null;
	}

	public void CleanupAfterPlayback()
	{
		if (videoPlayer != null)
		{
			// The audio source is taken from track 0 before the player itself is destroyed.
			UnityEngine.GameObject.Destroy(videoPlayer.GetTargetAudioSource(0));
			UnityEngine.GameObject.Destroy(videoPlayer);
			videoPlayer = null;
			VideoPlayerController.Instance.CurrentVideoPlayer = null;
			VideoPlayerController.Instance.CurrentVideoPlayerFrameCount = 1;
		}
		if (renderTexture)
		{
			RawImage.enabled = false;
			UnityEngine.GameObject.Destroy(renderTexture);
			renderTexture = null;
		}
	}
}
