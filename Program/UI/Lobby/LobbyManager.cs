using System.Collections.Generic;
using Managers;
using UnityEngine;

namespace UI.Lobby
{
    public class LobbyManager : MonoBehaviour
    {
        public static LobbyManager Instance;

        void Awake()
        {
            Instance = this;
        }

        // The trimmed name, made unique among the lobby's other projects (the current project is
        // the one being renamed) by a number suffix: "Name", "Name 2", "Name 3", ...
        public string ValidateProjectName(string name)
        {
            List<string> takenNames = new List<string>();
            foreach (LobbyProject project in FindObjectsOfType<LobbyProject>())
            {
                if (project.ProjectID != AppManager.Instance.CurrentProjectID)
                {
                    takenNames.Add(project.Name);
                }
            }

            string trimmedName = name.Trim();
            string validName = trimmedName;
            for (int number = 2; takenNames.Contains(validName); number++)
            {
                validName = trimmedName + " " + number;
            }
            return validName;
        }
    }
}
