/*
 * Drives a native macOS capture library through P/Invoke. The session, camera, photo, recording
 * and preview calls pass straight to native functions and report true without checking any result.
 * Native results come back through one static callback, which queues method and parameter pairs on
 * a CaptureToolPluginCallbackReceiver found in the scene. StartCaptureSession must therefore run
 * first, or callbacks have no receiver and only log an error. The image and video pickers ask a
 * second native library for a file, copy it into the project directory under a fresh GUID name and
 * hand the copy to CaptureToolPane.
 */
using System.Runtime.InteropServices;
using AOT;
using IOUtil;
using UnityEngine;
using Model.Project;

namespace UI {
  public class CaptureManagerOSX : ICaptureManager {
    /// <summary>
    /// Signature the native side calls back with; the handler here ignores receiverName and
    /// forwards only method and parameter.
    /// </summary>
    public delegate void CaptureControllerOSXCallback(string receiverName, string method, string parameter);

    [DllImport("OSXRecorderController")]
    public static extern void ManagerStartSession();

    [DllImport("OSXRecorderController")]
    public static extern void ManagerStopSession();

    [DllImport("OSXRecorderController")]
    public static extern void ManagerToggleFrontBackCamera();

    [DllImport("OSXRecorderController")]
    public static extern void ManagerCaptureImage(string projectDataPath);

    [DllImport("OSXRecorderController")]
    public static extern void ManagerStartRecording(string projectDataPath);

    [DllImport("OSXRecorderController")]
    public static extern void ManagerStopRecording(string projectDataPath);

    [DllImport("OSXRecorderController")]
    public static extern void SetManagerPreviewPosition(int x, int y, int width, int height, int screenWidth, int screenHeight);

    [DllImport("OSXRecorderController")]
    static extern void SetManagerCallback(CaptureControllerOSXCallback callback);

    /// <summary>
    /// Returns a pointer to an ANSI path string, read with Marshal.PtrToStringAnsi; a null or empty
    /// result is treated as the user aborting.
    /// </summary>
    [DllImport("OpenFileOSX")]
    public static extern System.IntPtr GetImageURL(string projectDirectory);
    [DllImport("OpenFileOSX")]
    public static extern System.IntPtr GetVideoURL(string projectDirectory);

    public bool IsCameraAvailable() {
      return true;
    }
    static CaptureToolPluginCallbackReceiver Receiver;
    /// <summary>
    /// Keeping the delegate in a static field keeps it reachable for as long as native code holds
    /// the function pointer passed in SetManagerCallback.
    /// </summary>
    static CaptureControllerOSXCallback Callback = PassCallbackToMessageReceiver;

    /// <summary>
    /// Marks the static method so AOT builds can hand it to native code as a function pointer.
    /// </summary>
    [MonoPInvokeCallback(typeof(CaptureControllerOSXCallback))]
    public static void PassCallbackToMessageReceiver(string receiverName, string method, string parameter) {
      if(Receiver) {
        Receiver.MessageQueue.Enqueue(new CaptureToolPluginCallbackReceiver.MessageItem(method, parameter));
      } else {
        Debug.LogError("Receiver not found");
      }
    }

    public bool StartCaptureSession() {
      // The receiver is looked up again on every session start; if none is in the scene it stays
      // null and every callback logs an error.
      Receiver = Object.FindObjectOfType<CaptureToolPluginCallbackReceiver>();
      SetManagerCallback(Callback);
      ManagerStartSession();
      return true;
    }

    public bool StopCaptureSession() {
      ManagerStopSession();
      return true;
    }

    public bool SetLivePreviewPosition(int x, int y, int width, int height) {
      // Unity's current screen size is sent along with the preview rectangle.
      SetManagerPreviewPosition(x, y, width, height, Screen.width, Screen.height);
      return true;
    }

    public bool CaptureImage(string projectDataPath) {
      ManagerCaptureImage(projectDataPath);
      return true;
    }

    public bool StartRecording(string projectDataPath) {
      ManagerStartRecording(projectDataPath);
      return true;
    }

    public bool StopRecording(string projectDataPath) {
      ManagerStopRecording(projectDataPath);
      return true;
    }

    public bool ToggleFrontBackCamera() {
      ManagerToggleFrontBackCamera();
      return true;
    }


    public void ShowVideoPicker(string projectDirectory) {
      // The picker opens at the media storage location; projectDirectory is used only to build the
      // destination.
      var result = Marshal.PtrToStringAnsi(GetVideoURL(PersisterUtilities.GetMediaStorageLocation()));
      if(!string.IsNullOrEmpty(result)) {
        // Plain concatenation, so projectDirectory needs a trailing separator: "/proj/" and
        // "clip.mov" give "/proj/SDTVideo<guid>.mov".
        string destinationpath = projectDirectory + "SDTVideo" + System.Guid.NewGuid() + System.IO.Path.GetExtension(result);
        if(result != destinationpath) {
          File.Copy(result, destinationpath);
        }
        // The pane is notified only if the copied file actually exists.
        if(File.Exists(destinationpath)) {
          CaptureToolPane.Instance.OnVideoSelectedFromPicker(destinationpath);
        }
      } else {
        CaptureToolPane.Instance.OnMediaPickerAbortFail();
      }
    }

    public void ShowImagePicker(string projectDirectory) {
      var result = Marshal.PtrToStringAnsi(GetImageURL(PersisterUtilities.GetMediaStorageLocation()));
      if(!string.IsNullOrEmpty(result)) {
        string destinationpath = projectDirectory + "SDTImage" + System.Guid.NewGuid() + System.IO.Path.GetExtension(result);
        if(result != destinationpath) {
          File.Copy(result, destinationpath);
        }
        if(File.Exists(destinationpath)) {
          CaptureToolPane.Instance.OnImageSelectedFromPicker(destinationpath, false);
        }
      } else {
        CaptureToolPane.Instance.OnMediaPickerAbortFail();
      }
    }

    public void ShowMediaPicker(string projectDataPath) {
      // Always throws; callers use ShowImagePicker or ShowVideoPicker instead.
      throw new System.NotImplementedException("On OSX we want to select either images or videos, so its easier for the user to select");
    }



    public void SendImageToSharedLocation(string path) {
    }

    public void PresentPDFToExternalApp(string projectDataPath) {
      OpenInFileBrowser.Open(projectDataPath);
    }

    public void PresentImageToExternalApp(string pathToStoredImage) {
      OpenInFileBrowser.Open(pathToStoredImage);
    }

    public void OpenDirectoryInExternalApp(string path) {
      OpenInFileBrowser.Open(path);
    }

    /// <summary>
    /// URLs go through PresentPDFToExternalApp and so to OpenInFileBrowser.Open.
    /// </summary>
    public void OpenURLInBrowser(string url) {
      PresentPDFToExternalApp(url);
    }
  }
}
