using JetBrains.Annotations;
using ScratchExtensions;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Content;
using Messaging;
using Utils;

/// <summary>
/// Plays one media file by trying, in child order, each player that supports its extension, and
/// moves to the next player when one reports failure. Seek, play/pause and close controls are shown
/// only when playback starts while a content library tab is selected.
/// </summary>
public class VideoPlayerController : MonoBehaviour, IPointerClickHandler
{

	static public VideoPlayerController Instance;

	private const float UnityVideoPlayerTimeout = 2f; // Seconds, if timeout occurs, don't allow play again.

	[SerializeField]
	private Slider _playerSlider;
	public UnityEngine.Video.VideoPlayer CurrentVideoPlayer { get; set; }
	public float CurrentVideoPlayerFrameCount { get; set; }

	[SerializeField]
	private Button _playStopButton;

	[SerializeField]
	private Button _closeButton;

	private float lastPlayTime;
	private float lastPlaybackEnd;


	void Awake()
	{
		Instance = this;
	}

	private Content.WebViewInsets currentInsets;

	private IVideoPlayer[] videoPlayers;
	void Start()
	{
		videoPlayers = GetComponentsInChildren<IVideoPlayer>();

		NotificationCenter.Instance.DialogChangedState += OnDialogChangedState;
		TopBar.Instance.OnTopBarSelectionChange += OnTopBarSelectionChange;
        //Remove all listeners
        _playStopButton.onClick.RemoveAllListeners();
        //Add a new listener
        _playStopButton.onClick.AddListener(PlayPauseVideo);
	}

	void OnDialogChangedState(object sender, NotificationCenter.DialogEventArgs e)
	{
		if (!e.Showing && e.DialogType == Managers.DialogType.CapturePreview)
		{
			CleanupAllVideoPlugins();
		}
	}

	System.Action AfterCompletionOrError;
	Queue<IVideoPlayer> playersToTest = new Queue<IVideoPlayer>();
	string currentPath = "";

	/// <summary>
	/// PLAY VIDEO
	/// </summary>
	public void PlayVideo(string path, Content.WebViewInsets insets, Action afterCompletionOrError = null)
	{
		Debug.Log("PlayVideo:" + path);

		/* This check is in place as the user is able to play video extremely quickly, to the point where the error
			event does not have time to fire.*/
		var elapsed = Time.realtimeSinceStartup - lastPlayTime;
		// A request within 2 seconds of the last accepted start is dropped, as is one made while
		// any player still reports playing. A dropped request does not invoke its callback, nor
		// replace the accepted one's.
		if (elapsed < UnityVideoPlayerTimeout ||
			IsPlayingVideo())
		{
			Debug.Log("VideoController not ready to play video, elapsed: " + elapsed);
			return;
		}
		lastPlayTime = Time.realtimeSinceStartup;
		AfterCompletionOrError = afterCompletionOrError;

		// The queue is rebuilt on every accepted request. If no player supports the extension,
		// nothing plays and no callback runs.
		playersToTest.Clear();
		foreach (var p in videoPlayers)
		{
			if (p.SupportsExtension(Path.GetExtension(path)))
			{
				playersToTest.Enqueue(p);
			}
		}
		currentPath = path;
		currentInsets = insets;
		AttemptPlaybackWithNextPlayer();
	}

	private void AttemptPlaybackWithNextPlayer()
	{
		// This stops at the first player whose setup returns true. A later failure re-enters here
		// through OnVideoPlaybackFailed and resumes with the next queued player. Once the queue is
		// empty, the request simply ends.
		while (playersToTest.Count > 0)
		{
			var nextPlayer = playersToTest.Dequeue();
			// Completion is passed as null, so through this call a player reports only failure.
			if (nextPlayer.PlayVideoAtPath(currentPath, currentInsets, null, OnVideoPlaybackFailed))
			{
				this._playerSlider.gameObject.SetActive(_canShowPlaybackControl);
				this._playStopButton.gameObject.SetActive(_canShowPlaybackControl);
				this._closeButton.gameObject.SetActive(_canShowPlaybackControl);
				break;
			}
		}
	}

	/// <summary>
	/// callback specified in VideoPlugin Calls...executed on error.
	/// Play video with next player
	/// </summary>
	public void OnVideoPlaybackFailed()
	{
		// Cleanup comes before the retry so the failed player's components and texture are
		// released before the next player adds its own.
		CleanupAllVideoPlugins();
		AttemptPlaybackWithNextPlayer();
	}

	/// <summary>
	/// callback for a succesful end of playback....
	/// </summary>
	public void OnVideoPlaybackComplete()
	{
		CleanupAllVideoPlugins();
		DoAfterCompletion();
	}

	public void OnCancelAllVideoPlayback()
	{
		CleanupAllVideoPlugins();
	}

	private void CleanupAllVideoPlugins()
	{
		foreach (var player in videoPlayers)
		{
			player.CleanupAfterPlayback();
		}
		lastPlaybackEnd = Time.realtimeSinceStartup;
		Debug.Log("CleanupAllVideoPlugins, lastPlaybackEnd:" + lastPlaybackEnd);

		_playerSlider.gameObject.SetActive(false);
		_playStopButton.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(false);
		// This is reset to 1 rather than 0 so the frame/count ratio in FixedUpdate stays finite.
		CurrentVideoPlayerFrameCount = 1;
	}


	private void DoAfterCompletion()
	{
		// The callback runs only in Programming mode and only on completion or close, never on
		// failure.
		if (Managers.AppManager.Instance.ApplicationMode == ApplicationMode.Programming && AfterCompletionOrError != null)
		{
			AfterCompletionOrError.Invoke();
		}
	}

	/// <summary>
	/// Returns if video is currently playing or not.
	/// </summary>
	public bool IsPlayingVideo()
	{
		foreach (var player in videoPlayers)
		{
			if (player.IsCurrentlyPlaying())
			{
				return true;
			}
		}
		return lastPlaybackEnd > Time.realtimeSinceStartup;
	}
	public void CloseStopPlayback()
	{
		CleanupAllVideoPlugins();
		DoAfterCompletion();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	}

	private void PlayPauseVideo()
	{
		if (CurrentVideoPlayer)
		{
			if (CurrentVideoPlayer.isPlaying)
			{
				CurrentVideoPlayer.Pause();
				_playStopButton.GetComponent<Image>().sprite = ApplicationSpriteManager.Instance.Load("Playback");
			}

			else
			{
				CurrentVideoPlayer.Play();
				_playStopButton.GetComponent<Image>().sprite = ApplicationSpriteManager.Instance.Load("Stop");
			}
		}
	}

	private void FixedUpdate()
	{
		// While the slider is being dragged, the playback position must not overwrite it. Example:
		// frame 150 of 600 gives 0.25.
		if (CurrentVideoPlayer && !_isDraggingFlag)
		{
			// Update the progression of playback
			_playerSlider.value = CurrentVideoPlayer.frame / CurrentVideoPlayerFrameCount;
		}
	}

	private bool _isDraggingFlag = false;

	public void PauseVideo()
	{
		// This marks the start of a drag. The flag stays set until DelayPlayAction has run to its
		// end.
		_isDraggingFlag = true;
		CurrentVideoPlayer?.Pause();
		StopAllCoroutines();
	}

	private bool _canShowPlaybackControl;

	public void PlayVideo()
	{
		if (CurrentVideoPlayer)
		{
			// Update the video frame via the video slider
			CurrentVideoPlayer.frame = (long)(CurrentVideoPlayerFrameCount * _playerSlider.value);
			StopAllCoroutines();
			StartCoroutine(DelayPlayAction());
		}
	}
	/// <summary>
	/// Delay that run next frame when the video slider is released
	/// </summary>
	private System.Collections.IEnumerator DelayPlayAction()
	{
		// The frame is read one frame after the seek so it reflects the new position. Play starts
		// a frame later, and the drag flag clears one frame after that, so FixedUpdate resumes
		// only once playback runs.
		yield return null;
		//Update the new video frame on the slider
		_playerSlider.value = CurrentVideoPlayer.frame / CurrentVideoPlayerFrameCount;
		yield return null;
		CurrentVideoPlayer?.Play();
		yield return null;
		_isDraggingFlag = false;
	}
	// Change Play Control Button Icon
	public void ChangeIconOnVideoEndReached()
	{
		if (_playStopButton && _playStopButton.GetComponent<Image>())
			_playStopButton.GetComponent<Image>().sprite = ApplicationSpriteManager.Instance.Load("Playback");
	}

	void OnTopBarSelectionChange(TopBar.TopBarGroups selectedgroup)
	{
		// Show playback contorl panel only in Content Library
		if (selectedgroup == TopBar.TopBarGroups.ContentLibrary || selectedgroup == TopBar.TopBarGroups.ContentModels)
		{
			// This is read only when playback starts, so switching tabs does not hide controls
			// that are already shown.
			_canShowPlaybackControl = true;
		}
		else
			_canShowPlaybackControl = false;
	}

	void OnDestroy()
	{
		NotificationCenter.Instance.DialogChangedState -= OnDialogChangedState;
		if (TopBar.Instance)
		{
			TopBar.Instance.OnTopBarSelectionChange -= OnTopBarSelectionChange;
		}
	}
}
