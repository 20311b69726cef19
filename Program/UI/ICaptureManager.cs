/*
 * Declares the platform operations CaptureToolPane calls. They cover a camera session with a live
 * preview rectangle, still and video capture into a project data path, pickers that work on a
 * project directory, and passing images, PDFs, folders and URLs to outside apps.
 */
namespace UI
{
    /// <summary>
    /// A platform's camera, media pickers and external apps, as CaptureToolPane uses them.
    /// </summary>
    public interface ICaptureManager
    {
        bool IsCameraAvailable();
        bool StartCaptureSession();
        bool StopCaptureSession();
        bool ToggleFrontBackCamera();
        bool SetLivePreviewPosition(int x, int y, int width, int height);
        bool CaptureImage(string projectDataPath);
        bool StartRecording(string projectDataPath);
        bool StopRecording(string projectDataPath);
        void ShowVideoPicker(string projectDirectory);
        void ShowImagePicker(string projectDirectory);
        void ShowMediaPicker(string projectDirectory);
        void SendImageToSharedLocation(string path);
        void PresentPDFToExternalApp(string path);
        void PresentImageToExternalApp(string pathToStoredImage);
        void OpenDirectoryInExternalApp(string path);
        void OpenURLInBrowser(string url);
    }
}
