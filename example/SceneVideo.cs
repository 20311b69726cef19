using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scene
{
    // The video player: the controller with its native player child and its (hidden) controls.
    static void BuildVideo()
    {
        var controllerObject = new GameObject("VideoPlayerController");
        var controller = controllerObject.AddComponent<VideoPlayerController>();

        var native = Child(controllerObject, "VideoPlayerUnityNative");
        var nativePlayer = native.AddComponent<VideoPlayerUnityNative>();
        nativePlayer.RawImage = native.AddComponent<RawImage>();
        nativePlayer.RawImage.enabled = false;

        var slider = Child(controllerObject, "VideoSlider").AddComponent<Slider>();
        slider.gameObject.AddComponent<VideoSliderDragHandler>().Controller = controller;
        var playStop = Child(controllerObject, "VideoPlayStopButton").AddComponent<Button>();
        playStop.gameObject.AddComponent<Image>();
        var close = Child(controllerObject, "VideoCloseButton").AddComponent<Button>();
        close.gameObject.AddComponent<Image>();
        close.onClick.AddListener(controller.CloseStopPlayback);
        foreach (var control in new Selectable[] { slider, playStop, close })
        {
            control.gameObject.SetActive(false);
        }

        // The controller's serialized private fields, as the scene file sets them.
        var flags = BindingFlags.NonPublic | BindingFlags.Instance;
        typeof(VideoPlayerController).GetField("_playerSlider", flags).SetValue(controller, slider);
        typeof(VideoPlayerController).GetField("_playStopButton", flags).SetValue(controller, playStop);
        typeof(VideoPlayerController).GetField("_closeButton", flags).SetValue(controller, close);
    }
}

/// <summary>
/// The slider's drag: pressing pauses the video, releasing seeks to the slider's value and plays on.
/// </summary>
public class VideoSliderDragHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public VideoPlayerController Controller;

    public void OnPointerDown(PointerEventData eventData)
    {
        Controller.PauseVideo();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Controller.PlayVideo();
    }
}
