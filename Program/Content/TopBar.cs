using System;
using System.Collections.Generic;
using Managers;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Content
{
    /// <summary>
    /// The bar of groups above the web view. Selecting a content group sends the web content to
    /// the place it last reported for that group (its return URL), else to the group's configured URL.
    /// Going to the lobby hides the web view over the lobby's project tiles; a content group shows it again.
    /// </summary>
    public class TopBar : MonoBehaviour
    {
        public enum TopBarGroups
        {
            GoToLobby,
            ContentLibrary,
            ContentModels
        }

        public static TopBar Instance { get; private set; }

        public WebViewManager WebViewManager;

        public bool SDTLocked;

        public Dictionary<TopBarGroups, TopBarGroup> TopBarGroupInstances = new Dictionary<TopBarGroups, TopBarGroup>();

        public event Action<TopBarGroups> OnTopBarSelectionChange;

        // The web content opens in the content library.
        public TopBarGroups SelectedGroup { get; private set; } = TopBarGroups.ContentLibrary;

        private Dictionary<TopBarGroups, string> returnURLs = new Dictionary<TopBarGroups, string>();

        void Awake()
        {
            Instance = this;
        }

        void Start()
        {
            foreach (TopBarGroup group in GetComponentsInChildren<TopBarGroup>())
            {
                TopBarGroupInstances[group.Group] = group;
            }
            WebViewManager.OnReturnURLUpdated = OnReturnURLUpdated;
            WebViewManager.OnUpdateApplicationButton = OnUpdateApplicationButton;
        }

        public void SelectGroup(TopBarGroups group)
        {
            SelectedGroup = group;
            if (group == TopBarGroups.GoToLobby)
            {
                AppManager.Instance.ApplicationMode = ApplicationMode.Lobby;
                WebViewManager.Hide();
            }
            else
            {
                if (AppManager.Instance.ApplicationMode == ApplicationMode.Lobby)
                {
                    AppManager.Instance.ApplicationMode = ApplicationMode.Programming;
                    WebViewManager.Show();
                }
                string url;
                if (!returnURLs.TryGetValue(group, out url))
                {
                    WevViewConfiguration configuration = WebViewConfigurationController.CurrentConfiguration;
                    url = group == TopBarGroups.ContentLibrary ? configuration.ContentLibraryURL : configuration.ModelLibraryInspirationURL;
                }
                WebViewManager.SendGotoMessage(url);
            }
            if (OnTopBarSelectionChange != null)
            {
                OnTopBarSelectionChange(group);
            }
        }

        public bool GetSDTLockStatus()
        {
            return SDTLocked;
        }

        private void OnReturnURLUpdated(string url)
        {
            returnURLs[SelectedGroup] = url;
            WebViewManager.LastLocation = url;
        }

        // The web content names the button by its group.
        private void OnUpdateApplicationButton(bool enable, string buttonName)
        {
            TopBarGroups group;
            if (Enum.TryParse(buttonName, out group) && TopBarGroupInstances.ContainsKey(group))
            {
                TopBarGroupInstances[group].GetComponent<Button>().interactable = enable;
            }
            else
            {
                Debug.LogWarning("TopBar: no application button " + buttonName);
            }
        }
    }
}
