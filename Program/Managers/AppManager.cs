/*
 * Unity script that sets up app-wide state in Awake, opening the first valid project on disk or
 * creating one, and publishes itself through Instance. Start initializes the web view
 * configuration and adds the project's user sounds to the sound panel, so the project has to be
 * chosen first. Each frame it ticks the LAN controller, pausing it when the app pauses and
 * initializing it when unpaused.
 */
using System;
using System.IO;
using Messaging;
using Model.Project;
using UnityEngine;
using Utils;

namespace Managers
{
    /// <summary>
    /// The app's root script: it holds the current project and the app-wide managers, loads the web view
    /// configuration at start and drives the LAN messages each frame.
    /// </summary>
    public class AppManager : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it is null until this object has awoken.
        /// </summary>
        public static AppManager Instance;

        public Guid CurrentProjectID { get; private set; }
        public AudioManager AudioManager { get; private set; }
        public GhostHandAssistantManager GhostHandAssistantManager { get; private set; }
        public ApplicationMode ApplicationMode { get; set; }

        public string CurrentProjectSavePath
        {
            get { return PersisterUtilities.GetProjectFolder(CurrentProjectID); }
        }

        public string CurrentProjectSavePathRelative
        {
            // The same folder as CurrentProjectSavePath, taken relative to the persistent data
            // path.
            get { return "Projects/" + CurrentProjectID + "/"; }
        }

        void Awake()
        {
            Instance = this;
            AudioManager = new AudioManager();
            GhostHandAssistantManager = new GhostHandAssistantManager();
            ApplicationMode = ApplicationMode.Programming;
            // Done in Awake so that CurrentProjectID is set before any Start runs, including this
            // one.
            OpenFirstProject();
        }

        void Start()
        {
            WebViewConfigurationController.Init();
            // The opened project's recorded sounds join the sound panel's keys.
            UI.AdornerManager adornerManager = FindObjectOfType<UI.AdornerManager>();
            // A missing AdornerManager compares as false, so scenes without one skip the sound
            // panel.
            if (adornerManager)
            {
                adornerManager.AudioAdornerKeyboard.AddUserSoundsToKeyPanel(CurrentProjectID);
            }
        }

        void Update()
        {
            LANController.Instance.Tick();
        }

        void OnApplicationPause(bool paused)
        {
            if (paused)
            {
                LANController.Instance.Pause();
            }
            else
            {
                LANController.Instance.Initialize();
            }
        }

        private void OpenFirstProject()
        {
            // Creating the root first stops GetDirectories from throwing on a first launch. It
            // does nothing when the folder already exists.
            Directory.CreateDirectory(PersisterUtilities.ProjectsFolder);
            // The folder order is whatever the file system returns, so "first" means the first
            // listed folder that qualifies.
            foreach (string folder in Directory.GetDirectories(PersisterUtilities.ProjectsFolder))
            {
                Guid projectID;
                // Folders whose name is not a GUID, or that lack project.json, are skipped.
                if (Guid.TryParse(Path.GetFileName(folder), out projectID) && File.Exists(PersisterUtilities.GetProjectFilePath(projectID)))
                {
                    CurrentProjectID = projectID;
                    Debug.Log("AppManager :: Opened project " + projectID);
                    return;
                }
            }
            // Reached only when no folder qualifies. A new GUID gets a project.json named "My
            // Project", and SaveProjectFile creates its folder.
            CurrentProjectID = Guid.NewGuid();
            PersisterUtilities.SaveProjectFile(PersisterUtilities.GetProjectFilePath(CurrentProjectID), new ProjectFile { Name = "My Project" });
            Debug.Log("AppManager :: Created project " + CurrentProjectID);
        }
    }
}
