/*
 * An ICaptureManager for Windows with no camera capture. StartCaptureSession,
 * ToggleFrontBackCamera, CaptureImage and StartRecording return false, while the stop and preview
 * calls return true. The pickers do nothing. Files and folders open through OpenInFileBrowser, and
 * URLs through Process.Start.
 */
using UnityEngine;
using System.Diagnostics;



namespace UI {
  public class CaptureManagerWindows : ICaptureManager {


    public bool IsCameraAvailable() {
      return true;
    }

    public bool StartCaptureSession() {
      // Returning false tells callers that no session started.
      return false;
    }

    public bool StopCaptureSession() {
      return true;
    }

    void ValidateInstances() {

    }

    public bool ToggleFrontBackCamera() {
      return false;
    }

    public bool SetLivePreviewPosition(int x, int y, int width, int height) {
      return true;
    }

    public bool CaptureImage(string projectDataPath) {
      return false;
    }

    public bool StartRecording(string projectDataPath) {
      return false;
    }

    public bool StopRecording(string projectDataPath) {
      return true;
    }


    public void ShowVideoPicker(string projectDirectory) {
      string result = "";
    }

    public void ShowImagePicker(string projectDirectory) {
    }
    public void ShowMediaPicker(string projectDirectory) {
      // Always throws; callers use the separate image and video pickers.
      throw new System.NotImplementedException("On IOS we want to show either images or videos, so its easier for the user to select");
    }


    public void SendImageToSharedLocation(string path) {
    }

    public void PresentPDFToExternalApp(string path) {
      OpenInFileBrowser.Open(path);
    }

    public void PresentImageToExternalApp(string pathToStoredImage) {
      // Only image paths get PrefixManager's current file prefix prepended; PDF and directory
      // paths are passed as they are.
      OpenInFileBrowser.Open(PrefixManager.GetCurrentFilePrefix() + pathToStoredImage);
    }

    public void OpenDirectoryInExternalApp(string path) {
      OpenInFileBrowser.Open(path);
    }

    public void OpenURLInBrowser(string url) {
      // The URL is given to Process.Start as the target to launch, so the system's handler for it
      // opens it.
      Process.Start(url);
    }
  }
}
