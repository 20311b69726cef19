/*
 * Turns the picture palette into a sound picker in which each key is a sound that can be selected,
 * played back and, for user recordings, edited. Default sounds come from the sprite list passed to
 * Init. User recordings are added by AddUserSoundsToKeyPanel, kept in userPreviews and in the
 * inherited views list, and drawn as waveform thumbnails. Playback uses the static
 * DisplayBackgroundPictureView.PlayingSource shared by all keys, and a coroutine swaps a key's
 * play and stop icons. Selections are reported to MicrophoneController, and the panel refuses to
 * hide while a recording dialog is open.
 */
using System.Collections;
using System.Collections.Generic;
using Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;
using Model.Project;
using System;
using System.IO;
using Utils;

namespace UI
{
    //all views currently have the same visual appearance
    public class AudioPreviewAdornerPanel : PictureAdornerPanel
    {
        /// <summary>
        /// Deactivated by RemoveOverlay when MicrophoneController raises RecordingEnded.
        /// </summary>
        public GameObject overlay;
        /// <summary>
        /// Keys created for user recordings; each is also in views, so removing a key has to update
        /// both lists.
        /// </summary>
        private List<DisplayBackgroundPictureView> userPreviews = new List<DisplayBackgroundPictureView>();

        /// <summary>
        /// Passes false for destroyPlaybackButton so the default keys keep their playback buttons.
        /// Each key's interaction button is cleared and then gets one select handler, and its
        /// playback button gets a play handler. Each delegate captures the name and view of its own
        /// key.
        /// </summary>
        public override void Init(List<Sprite> sortedSprites, bool destroyPlaybackButton = true)
        {
            //we need these buttons, to be able to playback our sounds!
            base.Init(sortedSprites, false);
            foreach (DisplayBackgroundPictureView view in views)
            {
                string spriteNameAndClipName = view.name;
                DisplayBackgroundPictureView viewToSet = view;

                //fixing bug that creates double/multi button listener
                view.InteractionButton.onClick.RemoveAllListeners();

                view.InteractionButton.onClick.AddListener(delegate 
                {
                    OnButtonClicked(spriteNameAndClipName, viewToSet, false);
                });


                view.PlaybackContentButton.onClick.AddListener(delegate
                {
                    OnPlaybackButtonClicked(spriteNameAndClipName, viewToSet);
                });
            }
        }

        /// <summary>
        /// Rebuilds all user keys for a project: old user keys are removed from views and
        /// destroyed, the project's clip names are read, and one key is added per name. Keys are
        /// created with newSound false, which skips drawing, so the final RefreshPanel draws all
        /// their waveforms.
        /// </summary>
        public void AddUserSoundsToKeyPanel(Guid projectID)
        {
            // The handlers of an earlier call are removed first, so each is added once.
            MicrophoneController.Instance.RecordingEnded -= RefreshPanel;
            MicrophoneController.Instance.RecordingEnded -= RemoveOverlay;
            MicrophoneController.Instance.RecordingEnded += RefreshPanel;
            MicrophoneController.Instance.RecordingEnded += RemoveOverlay;

            //clear the previously added usersounds
            for (int index = 0; index < userPreviews.Count; index++)
            {
                DisplayBackgroundPictureView disp = userPreviews[index];
                views.Remove(disp);
                UnityEngine.Object.Destroy(disp.gameObject);
            }
            userPreviews.Clear();
            ExtDebug.Log("Setting up UserSound previews in Adorner!");
            //get the clips from the project persister
            List<String> clipNames = PersisterUtilities.GetUserClipNamesForProjectID(projectID);
            ExtDebug.Log("Could get " + clipNames.Count + " sound clips");

            //create new views for them
            for (int index = 0; index < clipNames.Count; index++)
            {
                //we increase the index with one, because we don't want to displace the (default), sounds
                AddUserSoundToKeyPanel(index, MicrophoneController.Instance.Name2DigitIndex(clipNames[index]), false);
            }
            RefreshPanel();
        }

        /// <summary>
        /// Creates one user key. Digit2LetterIndex turns nameIndex into the key's name, which
        /// serves as the MicrophoneController lookup name, the label, and the value matched by
        /// RemoveUserSound. SetSiblingIndex(index + 1) sets the key's place among Content's
        /// children, so index 0 becomes the second child.
        /// </summary>
        public void AddUserSoundToKeyPanel(int index, int nameIndex, bool newSound)
        {
            string ClipName = MicrophoneController.Instance.Digit2LetterIndex(nameIndex);
            RectTransform newKey = UnityEngine.Object.Instantiate(DisplayPicture, Content);
            ExtDebug.Log("Placing " + ClipName + " at position " + index + " plus one" );
            newKey.SetSiblingIndex(index + 1);

            newKey.localPosition = Vector3.zero;
            newKey.localScale = Vector3.one;
            DisplayBackgroundPictureView view = newKey.GetComponent<DisplayBackgroundPictureView>();
            view.name = ClipName;
            // Cleared so the first RedrawUserPreview finds no sprite to destroy and leaves the
            // prefab's sprite untouched.
            view.DisplayBackgroundImage.sprite = null;
            view.ImageText.text = ClipName;
            view.userSound = true;
            ExtDebug.Log("added " + ClipName + " to userPreviews..");
            userPreviews.Add(view);
            views.Add(view);

            //New key should be tied to the delegates of the other keys, so let's be lazy and copy them
            string spriteNameAndClipName = view.name;
            DisplayBackgroundPictureView viewToSet = view;

            //fixing bug that creates double/multi button listener
            view.InteractionButton.onClick.RemoveAllListeners();


            // User keys also get an edit handler, which the default keys set up in Init do not
            // have.
            view.EditContentButton.onClick.AddListener(delegate
            {
                OnEditButtonClicked(spriteNameAndClipName, viewToSet, false);
            });

            view.InteractionButton.onClick.AddListener(delegate
            {
                OnButtonClicked(spriteNameAndClipName, viewToSet, false);
            });

            view.PlaybackContentButton.onClick.AddListener(delegate
            {
                OnPlaybackButtonClicked(spriteNameAndClipName, viewToSet);
            });

            // A freshly recorded sound is selected right away with autoScroll, its waveform is
            // reset and redrawn, and the recording dialog opens for it.
            if (newSound)
            {
                OnButtonClicked(spriteNameAndClipName, viewToSet, true);
                if (MicrophoneController.Instance && MicrophoneController.Instance.DrawWaveform)
                {
                    MicrophoneController.Instance.DrawWaveform.ResetWaveformToTexture();
                    RedrawUserPreview(view);
                }
                DialogManager.Instance.DisplayAudioRecordingDialog(DialogManager.Instance.AudioDialogContainer, ClipName);
            }
           
        }

        /// <summary>
        /// Icons are reset and playback stopped before the refresh, so a reopened panel starts with
        /// no sound playing.
        /// </summary>
        public override void ShowPanel(Views.ParameterBlockView parameterView)
        {
            base.ShowPanel(parameterView);
            Reset();
            //refresh the panel, so no old overlays stay visible
            RefreshPanel();

        }
        /// <summary>
        /// Redraws every user key's waveform from its current clip; it is also subscribed to
        /// RecordingEnded.
        /// </summary>
        public void RefreshPanel()
        {
            for (int index = 0; index < userPreviews.Count; index++)
            {
                DisplayBackgroundPictureView disp = userPreviews[index];
                RedrawUserPreview(disp);

            }
        }

        public void RemoveOverlay()
        {
            ExtDebug.Log("adorner Dectivating the adorner overlay");
            overlay.SetActive(false);
        }

        /// <summary>
        /// Draws a 160 by 100 waveform thumbnail and installs it as both the key's image and its
        /// mirror. If no clip or audio clip is found, an empty sample array with length 1 is drawn.
        /// On a Chrome app the stored AudioData is used and length stays 1. Elsewhere the sample
        /// count is frequency times length, rounded: 44100 Hz for 2.5 s gives 110250 floats, read
        /// from offset 0.
        /// </summary>
        private void RedrawUserPreview(DisplayBackgroundPictureView userPreview)
        {
            float[] clipSamples = new float[0];
            int textureWidth = 160;
            int textureHeight = 100;
            if (userPreview == null)
            {
                return;
            }
            Texture2D newTex = new Texture2D(textureWidth, textureHeight, TextureFormatHelper.GetTextureFormat(), false, true);
            newTex.filterMode = FilterMode.Point;

            UserSoundClip userSoundClip = MicrophoneController.Instance.GetUserSoundClip(userPreview.name);

            float length = 1f;
            if (userSoundClip != null)
            {
                if (userSoundClip.audioClip != null)
                {
                    if (PlatformDefines.IsChromeApp())
                    {
                        clipSamples = userSoundClip.AudioData;
                    }
                    else
                    {
                        int samplingRate = userSoundClip.audioClip.frequency;
                        length = userSoundClip.audioClip.length;
                        clipSamples = new float[Mathf.RoundToInt(samplingRate * length)];
                        // GetData is skipped for a zero-length array.
                        if (clipSamples.Any())
                        {
                            userSoundClip.audioClip.GetData(clipSamples, 0);
                        }
                    }
                }
            }
            DrawWaveform.DrawToTexture(clipSamples, newTex, 0, length, length, Color.white, Consts.BlueColor, true);
            // The earlier waveform's sprite and texture were made here too, and are released.
            if (userPreview.DisplayBackgroundImage.sprite != null)
            {
                Destroy(userPreview.DisplayBackgroundImage.sprite.texture);
                Destroy(userPreview.DisplayBackgroundImage.sprite);
            }
            // The pivot is at the bottom-left corner. The mirror shares this same sprite object,
            // so the next redraw's destroy covers both images.
            userPreview.DisplayBackgroundImage.sprite = Sprite.Create(newTex, new Rect(0, 0, newTex.width, newTex.height), Vector2.zero);
            userPreview.Mirror.sprite = userPreview.DisplayBackgroundImage.sprite;
        }

        /// <summary>
        /// PlayingSource is static, so this stops a clip started from any key.
        /// </summary>
        private void StopSoundPlayback()
        {
            if (DisplayBackgroundPictureView.PlayingSource)
            {
                DisplayBackgroundPictureView.PlayingSource.Stop();
                DisplayBackgroundPictureView.PlayingSource = null;
            }
        }

        /// <summary>
        /// Puts every key's button back to the play icon and stops playback; the monitoring
        /// coroutine of a stopped source also restores its icon on its next frame.
        /// </summary>
        private void Reset()
        {
            foreach (DisplayBackgroundPictureView view in views)
            {
                view.PlaybackContentButtonImage.sprite = view.PlaybackButton;
            }
            StopSoundPlayback();
        }

        /// <summary>
        /// Returning false while the current dialog holds an AudioRecordingPanel makes
        /// AdornerManager keep this panel tracked; in that case the previews are redrawn instead of
        /// hiding.
        /// </summary>
        public override bool HidePanel()
        {
            //check if we are currently recording
            if (DialogManager.Instance.CurrentDialog != null && DialogManager.Instance.CurrentDialog.GetComponentInChildren<AudioRecordingPanel>() != null)
            {
                RefreshPanel();
                return false;
            }
            Reset();
            return base.HidePanel();
        }

        /// <summary>
        /// After the base selection, the choice goes to MicrophoneController, playback stops, and
        /// only the clicked key keeps a visible playback button. With a dialog open, a name that
        /// parses as an integer (a default sound) closes it. Any other name reopens the recording
        /// dialog for that key through OnEditButtonClicked with overrule, but only when the open
        /// dialog contains an AudioRecordingPanel.
        /// </summary>
        public override void OnButtonClicked(string spriteName, DisplayBackgroundPictureView displayBackgroundPictureView, bool autoScroll = false)
        {
            base.OnButtonClicked(spriteName, displayBackgroundPictureView, autoScroll);

            ExtDebug.Log(spriteName + " got clicked. Need to inform MicrophoneController");
            //inform microphonecontroller about tha soundclip change!
            MicrophoneController.Instance.SelectUserSound(spriteName);

            StopSoundPlayback();
            foreach (DisplayBackgroundPictureView view in views)
            {
                view.PlaybackContentButton.gameObject.SetActive(view == displayBackgroundPictureView);
            }

            //if its a user sound, and we are just selecting and close the dialog
            if (DialogManager.Instance.CurrentDialog != null)
            {
                //make sure its not a default sound by checking if sprintname contains a number
                int number;
                if (!Int32.TryParse(spriteName, out number))
                {
                    //as soon as we click we set the soundeditpanel verbose so we can edit it right away
                    if (DialogManager.Instance.CurrentDialog.GetComponentInChildren<AudioRecordingPanel>())
                    {
                        OnEditButtonClicked(spriteName, displayBackgroundPictureView, true);
                    }
                } else
                {
                    DialogManager.Instance.CurrentDialog.GetComponent<DialogPanel>().CloseDialog();
                }
            }

        }

        /// <summary>
        /// Toggles playback for a key. A one-character name that is not a number is a user sound
        /// and is replaced by its clip's fileName, which is what the playing clip's name is
        /// compared against. For example, "A" becomes GetUserSoundClip("A").fileName, while "7"
        /// stays "7". Clicking the key whose clip is playing stops it and destroys the source's
        /// GameObject; otherwise AudioManager plays the unchanged name.
        /// </summary>
        public void OnPlaybackButtonClicked(string spriteName, DisplayBackgroundPictureView displayBackgroundPictureView)
        {
            //We need the original string if a user sound is played, to not create nullpointerexception
            string OrgName = spriteName;
            ExtDebug.Log("trying to pass: "+ spriteName);

            int number;
            if (spriteName.Length == 1 && !Int32.TryParse(spriteName, out number))
            {
                ExtDebug.Log("Changing spritename " + spriteName);
                spriteName = MicrophoneController.Instance.GetUserSoundClip(spriteName).fileName;
                ExtDebug.Log("result " + spriteName);
            }

            if (DisplayBackgroundPictureView.PlayingSource != null)
            {
                ExtDebug.Log("spriteName: " +spriteName+ " -- PlayingSource clip name: " + DisplayBackgroundPictureView.PlayingSource.clip.name);
            } else
            {
                ExtDebug.Log("no current playingSource present");
            }
            //if we are still playing the clip we want to play, stop and return
            if (DisplayBackgroundPictureView.PlayingSource != null && DisplayBackgroundPictureView.PlayingSource.clip.name == spriteName)
            {
                DisplayBackgroundPictureView.PlayingSource.Stop();
                Destroy(DisplayBackgroundPictureView.PlayingSource.gameObject);
                DisplayBackgroundPictureView.PlayingSource = null;
                return;
            }

            //we need to pass the original, because normal sounds get renamed, but the manager still needs to get a number!
            ExtDebug.Log("playing clip " + OrgName + " in audioManager");

            // The icon-monitoring coroutine starts only when AudioManager returns a source.
            DisplayBackgroundPictureView.PlayingSource = AppManager.Instance.AudioManager.PlaySound(OrgName);
            if (DisplayBackgroundPictureView.PlayingSource != null)
            {
                ExtDebug.Log("Clip is named: " + DisplayBackgroundPictureView.PlayingSource.clip.name);
                StartCoroutine(MonitorPlaybackOfSource(DisplayBackgroundPictureView.PlayingSource, displayBackgroundPictureView));
            }
        }

        /// <summary>
        /// Opens the recording dialog for a key when no dialog is open, or always when overrule is
        /// true; otherwise it closes the open dialog, so the edit button toggles it.
        /// </summary>
        public void OnEditButtonClicked(string spriteName, DisplayBackgroundPictureView displayBackgroundPictureView, bool overrule = false)
        {
            if (DialogManager.Instance.CurrentDialog == null || overrule)
            {
                if (MicrophoneController.Instance && MicrophoneController.Instance.DrawWaveform)
                {
                    //Create waveform for the default volume
                    MicrophoneController.Instance.DrawWaveform.DrawWaveformToTexture(0, 6.0f);

                    //change texture of the preview based on the current compressor settings
                    RedrawUserPreview(displayBackgroundPictureView);

                }
                SelectionHighlighter.Instance.HideInstantly();
                DialogManager.Instance.DisplayAudioRecordingDialog(DialogManager.Instance.AudioDialogContainer, spriteName);
            }
            else
            {
                DialogManager.Instance.CurrentDialog.GetComponent<DialogPanel>().CloseDialog();
            }
        }

        /// <summary>
        /// Shows the stop icon while the source plays, checking once per frame. The loop also ends
        /// when the source is destroyed, since it then tests false, and the play icon comes back.
        /// </summary>
        IEnumerator MonitorPlaybackOfSource(AudioSource AudioSource, DisplayBackgroundPictureView view)
        {
            view.PlaybackContentButtonImage.sprite = view.StopButton;
            while (AudioSource && AudioSource.isPlaying)
            {
                yield return null;
            }

            view.PlaybackContentButtonImage.sprite = view.PlaybackButton;
        }

        //callback for the undolablemethod from appmanager/sound dialog
        public void RemoveUserSound(string letterIndex)
        {
            ExtDebug.Log("trying to remove " + letterIndex + " from adorner");
            // Removes only the first key whose name matches and returns at once, so no iteration
            // continues after userPreviews changes. With no match, nothing changes.
            for (int index = 0; index < userPreviews.Count; index++)
            {
                DisplayBackgroundPictureView disp = userPreviews[index];
                ExtDebug.Log(disp.name + " compared to " + letterIndex);
                if (userPreviews[index].name.Equals(letterIndex))
                {
                    ExtDebug.Log("Success, deleting: " +letterIndex);
                    views.Remove(disp);
                    userPreviews.Remove(disp);
                    UnityEngine.Object.Destroy(disp.gameObject);
                    return;
                }

            }
        }

        /// <summary>
        /// Only names that do not parse as integers, the user sounds, are reported to
        /// MicrophoneController.
        /// </summary>
        public override void SelectView(DisplayBackgroundPictureView view, bool autoScroll)
        {
            base.SelectView(view, autoScroll);
            int number;
            if (!Int32.TryParse(view.name, out number))
            {
                ExtDebug.Log(view.name + " selected. Need to inform MicrophoneController");
                //inform microphonecontroller about tha soundclip change!
                MicrophoneController.Instance.SelectUserSound(view.name);
            }
        }
    }
}
