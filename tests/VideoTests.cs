/*
 * Tests the video player controller end to end through page requests, button clicks, direct
 * messages and frame advances in the shared scene. The constructor takes the controller singleton
 * and its slider, play/stop and close children. Dispose stops playback and closes the capture
 * pane, so each test starts with nothing playing. The controller drops a play request made within
 * 2 s of the previous one, so each play waits through WaitForTheGuard and then records lastPlay.
 * VideoFile writes a zero-filled file whose length sets the exact frame count.
 */
using System;
using System.IO;
using System.Threading;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class VideoTests : IDisposable
{
    // The controller refuses a play within 2 s of the last one and of the process start.
    static float lastPlay;

    readonly VideoPlayerController controller;
    readonly Slider slider;
    readonly GameObject playStop;
    readonly GameObject close;

    public VideoTests()
    {
        SceneFixture.Scene();
        controller = VideoPlayerController.Instance;
        slider = controller.transform.Find("VideoSlider").GetComponent<Slider>();
        playStop = controller.transform.Find("VideoPlayStopButton").gameObject;
        close = controller.transform.Find("VideoCloseButton").gameObject;
    }

    public void Dispose()
    {
        controller.CloseStopPlayback();
        if (CaptureToolPane.Instance.gameObject.activeSelf)
        {
            CaptureToolPane.Instance.Close();
        }
    }

    // The stand-in plays one frame per KiB.
    static string VideoFile(string name, int frames)
    {
        string path = Path.Combine(Path.GetTempPath(), name);
        // Four frames give a 4096-byte file of zeros.
        File.WriteAllBytes(path, new byte[frames * 1024]);
        return path;
    }

    static void WaitForTheGuard()
    {
        // The extra 0.1 s is a margin. For example, with lastPlay at 10.0 and the clock at 11.0,
        // the wait is 1.1 s, so the test sleeps 1100 ms.
        float wait = lastPlay + 2.1f - Time.realtimeSinceStartup;
        if (wait > 0)
        {
            Thread.Sleep((int)(wait * 1000));
        }
    }

    static void PlayFromPage(string path)
    {
        WaitForTheGuard();
        SceneFixture.Run("page app://PlayVideo?Path=file://" + path);
        // Recorded after the request, so the next wait is measured from this play.
        lastPlay = Time.realtimeSinceStartup;
    }

    static string IconOf(GameObject button)
    {
        return button.GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void PageVideoPlaysToTheEnd()
    {
        string file = VideoFile("video-tests-end.mp4", 4);

        PlayFromPage(file);
        // Three frames into a four-frame video, so the video is still playing.
        SceneFixture.Frames(3);

        Assert.Equal(file, controller.CurrentVideoPlayer.url);
        Assert.True(controller.CurrentVideoPlayer.isPlaying);
        // The slider is set early in the frame, before the player advances.
        Assert.Equal((controller.CurrentVideoPlayer.frame - 1) / 4f, slider.value);
        // Shows that playback has advanced past the start.
        Assert.NotEqual(0f, slider.value);
        Assert.True(controller.GetComponentInChildren<VideoPlayerUnityNative>().RawImage.enabled);

        // Three more frames reach the end. The player stops at frame 4 and the icon returns to
        // Playback, but IsPlayingVideo stays true because the request has not been closed.
        SceneFixture.Frames(3);

        Assert.False(controller.CurrentVideoPlayer.isPlaying);
        Assert.Equal(4, controller.CurrentVideoPlayer.frame);
        Assert.Equal("Playback", IconOf(playStop));
        Assert.True(controller.IsPlayingVideo());
    }

    [Fact]
    public void ControlsPauseSeekAndCloseInTheContentLibrary()
    {
        // Opening the Content Library is what lets the controls show, unlike the lobby test below.
        SceneFixture.Run("click ContentLibrary");
        PlayFromPage(VideoFile("video-tests-controls.mp4", 40));
        SceneFixture.Frames(2);
        Assert.True(slider.gameObject.activeSelf && playStop.activeSelf && close.activeSelf);

        SceneFixture.Run("click VideoPlayStopButton");
        Assert.False(controller.CurrentVideoPlayer.isPlaying);
        Assert.Equal("Playback", IconOf(playStop));
        SceneFixture.Run("click VideoPlayStopButton");
        Assert.True(controller.CurrentVideoPlayer.isPlaying);
        Assert.Equal("Stop", IconOf(playStop));

        // While the pointer is down, the player pauses and frame updates leave the slider value at
        // 0.5.
        SceneFixture.Run("send VideoSlider OnPointerDown");
        slider.value = 0.5f;
        SceneFixture.Frames(2);
        Assert.False(controller.CurrentVideoPlayer.isPlaying);
        Assert.Equal(0.5f, slider.value);
        // Releasing the pointer seeks to 0.5 × 40 frames, which is frame 20, before any frame
        // runs.
        GameObject.Find("VideoSlider").SendMessage("OnPointerUp");
        Assert.Equal(20, controller.CurrentVideoPlayer.frame);
        SceneFixture.Frames(3);
        Assert.True(controller.CurrentVideoPlayer.isPlaying);

        SceneFixture.Run("click VideoCloseButton");
        Assert.False(slider.gameObject.activeSelf || playStop.activeSelf || close.activeSelf);
        Assert.Null(controller.CurrentVideoPlayer);
        Assert.False(controller.IsPlayingVideo());
    }

    [Fact]
    public void ControlsStayHiddenOutsideTheContentGroups()
    {
        SceneFixture.Run("click GoToLobby");
        PlayFromPage(VideoFile("video-tests-lobby.mp4", 40));
        SceneFixture.Frames(2);

        Assert.True(controller.CurrentVideoPlayer.isPlaying);
        Assert.False(slider.gameObject.activeSelf || playStop.activeSelf || close.activeSelf);
    }

    [Fact]
    public void SecondRequestWithinTwoSecondsIsDropped()
    {
        SceneFixture.Run("click ContentLibrary");
        PlayFromPage(VideoFile("video-tests-first.mp4", 40));
        int dropped = 0;
        // This direct call falls inside the guard window of the play just made, so it is dropped.
        controller.PlayVideo(VideoFile("video-tests-dropped.mp4", 40), default(Content.WebViewInsets), () => dropped++);
        // the accepted request's callback shows the web view again
        Assert.Contains("OSXWebViewShow OSX", SceneFixture.Native(controller.CloseStopPlayback));
        // The dropped request's callback never runs.
        Assert.Equal(0, dropped);

        // This request also comes within 2 s of the first play, so after two frames nothing is
        // playing.
        SceneFixture.Run("page app://PlayVideo?Path=" + VideoFile("video-tests-second.mp4", 40));
        SceneFixture.Frames(2);

        Assert.False(controller.IsPlayingVideo());
    }

    [Fact]
    public void MissingFileFallsThroughAndTheRequestEnds()
    {
        // The file is never written. The request is still accepted at first and then ends within
        // two frames.
        PlayFromPage(Path.Combine(Path.GetTempPath(), "video-tests-missing.mp4"));
        Assert.True(controller.IsPlayingVideo());

        SceneFixture.Frames(2);

        Assert.False(controller.IsPlayingVideo());
    }

    [Fact]
    public void ClosingTheCapturePreviewCleansUpThePlayers()
    {
        // The capture path does not use PlayFromPage, so it waits for the guard and records
        // lastPlay itself.
        WaitForTheGuard();
        SceneFixture.Run("click CaptureToolButton");
        SceneFixture.Run("camera OnVideoRecorded " + VideoFile("video-tests-recorded.mp4", 40));
        lastPlay = Time.realtimeSinceStartup;
        SceneFixture.Frames(2);
        var dialog = CaptureToolPane.Instance.PreviewDialog;
        Assert.True(dialog.gameObject.activeSelf);
        Assert.True(controller.CurrentVideoPlayer.isPlaying);
        // The preview dialog shows the video's texture.
        Assert.NotNull(dialog.GetComponent<RawImage>().texture);

        // Closing the preview must also end the controller's request.
        SceneFixture.Run("send CaptureToolPreviewDialog Close");

        Assert.False(dialog.gameObject.activeSelf);
        Assert.False(controller.IsPlayingVideo());
    }
}
