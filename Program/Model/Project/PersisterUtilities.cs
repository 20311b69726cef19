/*
 * Derives every project path from ProjectsFolder and a project GUID by appending names to folder
 * strings that end in a slash. It loads and saves ProjectFile as JSON with Json.NET. It also lists
 * a project's recorded sounds and resolves the media folder through AppManager's current project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Managers;
using Newtonsoft.Json;
using UnityEngine;

namespace Model.Project
{
    /// <summary>
    /// Where projects live: Projects/&lt;id&gt;/ under the persistent data path, with project.json, the user's sounds in
    /// UserSounds/ and the picked or captured media beside them.
    /// </summary>
    public static class PersisterUtilities
    {
        public static string ProjectsFolder
        {
            get { return Application.persistentDataPath + "/Projects/"; }
        }

        public static string GetProjectFolder(Guid projectID)
        {
            return ProjectsFolder + projectID + "/";
        }

        public static string GetProjectFilePath(Guid projectID)
        {
            return GetProjectFolder(projectID) + "project.json";
        }

        public static string GetUserSoundsFolder(Guid projectID)
        {
            return GetProjectFolder(projectID) + "UserSounds/";
        }

        public static ProjectFile LoadProjectFile(string path)
        {
            // File.ReadAllText throws when the file is missing, so callers should check that it
            // exists first.
            return JsonConvert.DeserializeObject<ProjectFile>(File.ReadAllText(path));
        }

        public static void SaveProjectFile(string path, ProjectFile projectFile)
        {
            // Creating the folder first lets the first save of a new project succeed. It is a
            // no-op for an existing folder.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(projectFile));
        }

        public static List<string> GetUserClipNamesForProjectID(Guid projectID)
        {
            List<string> clipNames = new List<string>();
            // A project without a UserSounds folder yields an empty list instead of an exception.
            if (Directory.Exists(GetUserSoundsFolder(projectID)))
            {
                foreach (string file in Directory.GetFiles(GetUserSoundsFolder(projectID), "*.wav"))
                {
                    clipNames.Add(Path.GetFileNameWithoutExtension(file));
                }
            }
            // Ordinal sorting orders by character code regardless of culture, so "B" comes before
            // "a" and "10" before "2".
            clipNames.Sort(StringComparer.Ordinal);
            return clipNames;
        }

        public static string GetMediaStorageLocation()
        {
            // This is GetProjectFolder for the current project, so media sit beside project.json.
            return AppManager.Instance.CurrentProjectSavePath;
        }
    }
}
