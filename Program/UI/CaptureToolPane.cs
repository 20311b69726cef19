using System.IO;
using Content;
using Managers;
using Model.Project;
using UnityEngine;
using Utils;

namespace UI
{
    /// <summary>
    /// The media tool: fills web content elements with picked or captured images and videos, drives the
    /// platform's camera while open and hands files and URLs to other apps. Camera messages arrive here
    /// by method name through CaptureToolPluginCallbackReceiver.
    /// </summary>
    public class CaptureToolPane : MonoBehaviour
    {
        public static CaptureToolPane Instance;

        public ICaptureManager CaptureManager;

        public CaptureToolPreviewDialog PreviewDialog;

        // The web content element that the next picked or captured media fills.
        string currentElementID;

        void Awake()
        {
            Instance = this;
            CaptureManager = CreateCaptureManager();
        }

        public static ICaptureManager CreateCaptureManager()
        {
            if (PlatformDefines.IsStandaloneOSXApp())
            {
                return new CaptureManagerOSX();
            }
            if (PlatformDefines.IsWindowsStoreApp())
            {
                return new CaptureManagerWSA();
            }
            if (PlatformDefines.IsStandaloneWinApp() || PlatformDefines.IsWindows10DesktopApp())
            {
                return new CaptureManagerWindows();
            }
            Debug.LogWarning("No capture manager for this platform");
            return null;
        }

        public void SelectImage(string elementID)
        {
            currentElementID = elementID;
            CaptureManager.ShowImagePicker(AppManager.Instance.CurrentProjectSavePath);
        }

        public void SelectVideo(string elementID)
        {
            currentElementID = elementID;
            CaptureManager.ShowVideoPicker(AppManager.Instance.CurrentProjectSavePath);
        }

        public void OnImageSelectedFromPicker(string path, bool fromCamera)
        {
            Debug.Log("Image " + (fromCamera ? "captured" : "picked") + " for " + currentElementID + ": " + path);
            SetMediaForCurrentElement(path);
        }

        public void OnVideoSelectedFromPicker(string path)
        {
            Debug.Log("Video picked for " + currentElementID + ": " + path);
            SetMediaForCurrentElement(path);
        }

        public void OnMediaPickerAbortFail()
        {
            Debug.Log("Nothing picked for " + currentElementID);
            TopBar.Instance.WebViewManager.EvaluatingJavaScript("window.mediaPickerAborted('" + currentElementID + "')");
        }

        void SetMediaForCurrentElement(string path)
        {
            TopBar.Instance.WebViewManager.EvaluatingJavaScript("window.setMediaForElement('" + currentElementID + "','"
                + PrefixManager.GetCurrentFilePrefix() + path + "')");
        }

        /// <summary>
        /// Deletes a media file of the current project. The page may name it by URL, path or file name.
        /// </summary>
        public void RemoveMedia(string path)
        {
            string file = Path.Combine(PersisterUtilities.GetMediaStorageLocation(), Path.GetFileName(path));
            Debug.Log("RemoveMedia: " + file);
            File.Delete(file);
        }

        // The camera runs while the pane is open, its live preview placed on the pane. It writes into the
        // current project's folder.

        public void Open()
        {
            gameObject.SetActive(true);
            var rect = GetComponent<RectTransform>();
            CaptureManager.StartCaptureSession();
            CaptureManager.SetLivePreviewPosition((int)rect.anchoredPosition.x, (int)rect.anchoredPosition.y,
                (int)rect.sizeDelta.x, (int)rect.sizeDelta.y);
        }

        public void Close()
        {
            CaptureManager.StopCaptureSession();
            gameObject.SetActive(false);
        }

        public void ToggleCamera()
        {
            CaptureManager.ToggleFrontBackCamera();
        }

        public void CaptureImage()
        {
            CaptureManager.CaptureImage(AppManager.Instance.CurrentProjectSavePath);
        }

        public void StartRecording()
        {
            CaptureManager.StartRecording(AppManager.Instance.CurrentProjectSavePath);
        }

        public void StopRecording()
        {
            CaptureManager.StopRecording(AppManager.Instance.CurrentProjectSavePath);
        }

        // The camera plug-in's messages.

        public void OnImageCaptured(string path)
        {
            OnImageSelectedFromPicker(path, true);
        }

        public void OnVideoRecorded(string path)
        {
            OnVideoSelectedFromPicker(path);
            PreviewDialog.Show(path);
        }

        public void OnCaptureFailed(string error)
        {
            Debug.LogError("Capture failed: " + error);
            OnMediaPickerAbortFail();
        }

        // Other apps.

        public void PresentPDF(string path)
        {
            CaptureManager.PresentPDFToExternalApp(path);
        }

        public void PresentImage(string path)
        {
            CaptureManager.PresentImageToExternalApp(path);
        }

        public void OpenProjectFolder()
        {
            CaptureManager.OpenDirectoryInExternalApp(AppManager.Instance.CurrentProjectSavePath);
        }

        public void OpenURL(string url)
        {
            CaptureManager.OpenURLInBrowser(url);
        }
    }
}
