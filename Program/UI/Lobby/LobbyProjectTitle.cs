/*
 * Shows a lobby project's name as a text label with an input field behind it, and keeps both in
 * step as the user types. When editing ends, it stores the name on the project. Start loads the
 * field's background sprite, waits one frame, then switches editing off. EnableEdit and EndRename
 * turn the edit layout on or off. IsFromLobby forces validation for a single commit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

namespace UI.Lobby
{
    public class LobbyProjectTitle : MonoBehaviour
    {
        public LobbyProject LobbyProject;
        public Text Title;
        public InputField TitleInput;
        public Image InputFieldBackground;
        public bool IsFromLobby = false;

        IEnumerator Start()
        {
            this.InputFieldBackground.sprite = ApplicationSpriteManager.Instance.Load("lobbyProjectRenameInputField");
            yield return null;
            this.EnableTitleEditing(false);
        }

        void OnEnable()
        {
        }

        void OnDisable()
        {
        }

        public void EndEdit(string value)
        {
            // A blank or whitespace-only entry falls back to the project's current name.
            if (string.IsNullOrEmpty(value.Trim()))
            {
                value = this.LobbyProject.Name;
            }
            bool languageIsChanged = value.Length == TitleInput.text.Length;

            if (value.Equals(TitleInput.text) && !IsFromLobby && !languageIsChanged)
            {
                value = TitleInput.text;
            }
            else
            {
                // Names pass through the lobby manager's validation before they are shown and
                // stored.
                value = LobbyManager.Instance.ValidateProjectName(value);
            }

            this.SetTitle(value);
            this.LobbyProject.UpdateName(value);

            // The edit panel closes only if Return or Escape is held when editing ends, so leaving
            // the field by clicking elsewhere keeps it open.
            if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.Escape))
            {
                this.LobbyProject.EditPanel.ShowEditPanel(false);
            }

            // Reset here so the flag affects only one commit.
            IsFromLobby = false;
        }

        public void OnChangeValue(string value)
        {
            this.SetTitle(value);
        }

        public void SetTitle(string title)
        {
            // The label gets the left-to-right compensated string, while the input field keeps the
            // raw title for further editing.
            LanguageManager.LocalizedString localizedTitle = LanguageManager.CompensateLeftToRight(title);
            this.Title.text = localizedTitle.Value;
            this.TitleInput.text = title;
        }

        /// <summary>
        /// Editing mode shows the input background, moves the label from (8, -121) to (16, -130)
        /// and lets it receive raycasts. Leaving editing mode also deactivates the input field.
        /// </summary>
        private void EnableTitleEditing(bool enable)
        {
            this.InputFieldBackground.gameObject.SetActive(enable);
            if (enable == true)
            {
                this.Title.GetComponent<RectTransform>().sizeDelta = new Vector2(166, 17);
                this.Title.GetComponent<RectTransform>().anchoredPosition = new Vector2(16, -130);
            }
            else
            {
                this.Title.GetComponent<RectTransform>().sizeDelta = new Vector2(166, 17);
                this.Title.GetComponent<RectTransform>().anchoredPosition = new Vector2(8, -121);
                this.TitleInput.DeactivateInputField();
            }
            this.Title.raycastTarget = enable;
        }

        public void EndRename()
        {
            this.EnableTitleEditing(false);
        }

        public void EnableEdit(bool show)
        {
            this.EnableTitleEditing(show);
        }
    }
}
