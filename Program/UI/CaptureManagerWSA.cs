/*
 * An ICaptureManager whose session, camera, preview, capture and recording methods report success
 * without doing any work. Its picker, sharing and external-app methods are empty, so selecting or
 * opening media has no effect. The one piece of logic is in StopCaptureSession, which stops a
 * recording first when recordedVideoPath is set.
 */
using UnityEngine;
using System;
using System.Threading;

namespace UI {
  public class CaptureManagerWSA : ICaptureManager {

    Rect livePreviewRect = new Rect(0, 0, 0, 0);
    Mutex cameraBusy = new Mutex();
    bool initializedMediaCapture;
    /// <summary>
    /// When non-null, StopCaptureSession passes this path to StopRecording before returning.
    /// </summary>
    string recordedVideoPath;


    public bool IsCameraAvailable() {
      return true;
    }

    public bool StartCaptureSession() {
      return true;
    }

    public bool StopCaptureSession() {
      if(recordedVideoPath != null) {
        StopRecording(recordedVideoPath);
      }
      return true;
    }

    public bool ToggleFrontBackCamera() {
      return true;
    }

    public bool SetLivePreviewPosition(int x, int y, int width, int height) {
      return true;
    }

    public bool CaptureImage(string projectDataPath) {
      return true;
    }

    public bool StartRecording(string projectDataPath) {
      return true;
    }

    public bool StopRecording(string projectDataPath) {
      return true;
    }

    public void ShowVideoPicker(string projectDirectory) {
    }

    public void ShowImagePicker(string projectDirectory) {
    }

    public void ShowMediaPicker(string path) {
      // Always throws; callers use the separate image and video pickers.
      throw new System.NotImplementedException("On IOS we want to show either images or videos, so its easier for the user to select");
    }


    public void SendImageToSharedLocation(string path) {
    }

    public void PresentPDFToExternalApp(string path) {
    }

    public void PresentImageToExternalApp(string pathToStoredImage) {
    }

    public void OpenDirectoryInExternalApp(string path) {
    }

    public void OpenURLInBrowser(string url) {
      // PresentPDFToExternalApp is empty here, so no URL is opened.
      PresentPDFToExternalApp(url);
    }

    public void HandleBackgrouding() {
    }

    void UpdateLivePreviewRect(Rect rect) {
    }
  }
}
