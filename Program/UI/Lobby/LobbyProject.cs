/*
 * A lobby entry holding its project's ID and name; UpdateName renames it both in memory and in the
 * project file.
 */
using System;
using Model.Project;
using UnityEngine;

namespace UI.Lobby
{
    public class LobbyProject : MonoBehaviour
    {
        public Guid ProjectID;
        public string Name;
        public LobbyProjectEditPanel EditPanel;

        // Renames the project and saves the new name in its project file.
        public void UpdateName(string name)
        {
            this.Name = name;
            string path = PersisterUtilities.GetProjectFilePath(this.ProjectID);
            // The file is loaded whole and saved back with only Name changed.
            ProjectFile projectFile = PersisterUtilities.LoadProjectFile(path);
            projectFile.Name = name;
            PersisterUtilities.SaveProjectFile(path, projectFile);
            Debug.Log("LobbyProject :: Saved the name " + name);
        }
    }
}
