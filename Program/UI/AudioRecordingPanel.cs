using UnityEngine;

namespace UI
{
    /// <summary>
    /// The recording part of the audio recording dialog; the adorners look for it to know that a
    /// sound is being recorded. Closing the dialog ends the recording (DialogManager).
    /// </summary>
    public class AudioRecordingPanel : MonoBehaviour
    {
    }
}
