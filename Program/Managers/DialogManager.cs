/*
 * Unity script that keeps at most one dialog open by instantiating a prefab into a container and
 * destroying the clone on close. Both opening and closing post DialogChangedState with the
 * dialog's type. The audio recording dialog selects its user sound before opening and ends the
 * recording when it closes.
 */
using Messaging;
using UI;
using UnityEngine;

namespace Managers
{
    /// <summary>
    /// Shows one dialog at a time, instantiated from its prefab into a container.
    /// </summary>
    public class DialogManager : MonoBehaviour
    {
        public static DialogManager Instance;

        public GameObject CurrentDialog;
        public GameObject AudioDialogContainer;

        public GameObject ConnectionDialogPrefab;
        public GameObject AudioRecordingDialogPrefab;

        /// <summary>
        /// Kept after closing, so CloseDialog's notification and recording check use the type of
        /// the dialog last shown.
        /// </summary>
        private DialogType currentDialogType;

        void Awake()
        {
            Instance = this;
        }

        public void DisplayConnectionDialog()
        {
            ShowDialog(ConnectionDialogPrefab, gameObject, DialogType.Connection);
        }

        public void DisplayAudioRecordingDialog(GameObject container, string clipName)
        {
            MicrophoneController.Instance.SelectUserSound(clipName);
            ShowDialog(AudioRecordingDialogPrefab, container, DialogType.AudioRecording);
        }

        private void ShowDialog(GameObject prefab, GameObject container, DialogType dialogType)
        {
            if (CurrentDialog != null)
            {
                // Closing first posts a hidden notification for the old dialog, and ends a
                // recording if the old dialog was the audio one, before the new dialog is
                // announced.
                CloseDialog();
            }
            CurrentDialog = Instantiate(prefab, container.transform);
            currentDialogType = dialogType;
            Debug.Log("DialogManager :: Showing the " + dialogType + " dialog");
            NotificationCenter.Instance.PostDialogChangedState(true, dialogType);
        }

        public void CloseDialog()
        {
            Destroy(CurrentDialog);
            CurrentDialog = null;
            NotificationCenter.Instance.PostDialogChangedState(false, currentDialogType);
            if (currentDialogType == DialogType.AudioRecording)
            {
                MicrophoneController.Instance.EndRecording();
            }
        }
    }
}
