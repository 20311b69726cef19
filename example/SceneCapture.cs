using UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    // The capture tool pane (which also receives the camera plug-in's messages), closed until its button
    // opens it, and its preview dialog.
    static void BuildCapture()
    {
        var paneObject = new GameObject("CaptureToolPane");
        var pane = paneObject.AddComponent<CaptureToolPane>();
        paneObject.AddComponent<CaptureToolPluginCallbackReceiver>();
        var paneRect = paneObject.GetComponent<RectTransform>();
        paneRect.anchoredPosition = new Vector2(192, 144);
        paneRect.sizeDelta = new Vector2(640, 480);

        var dialog = new GameObject("CaptureToolPreviewDialog");
        dialog.AddComponent<RawImage>().enabled = false;
        pane.PreviewDialog = dialog.AddComponent<CaptureToolPreviewDialog>();
        pane.PreviewDialog.PlayButtonImage = Child(dialog, "CapturePreviewPlayButton").AddComponent<Image>();
        dialog.SetActive(false);
        paneObject.SetActive(false);

        new GameObject("CaptureToolButton").AddComponent<Button>().onClick.AddListener(pane.Open);
    }
}
