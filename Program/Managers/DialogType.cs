/*
 * Kinds of dialog, sent with every dialog shown or hidden notification.
 */
namespace Managers
{
    public enum DialogType
    {
        Connection,
        AudioRecording,
        CapturePreview
    }
}
