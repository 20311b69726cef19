/*
 * Builds the lobby part of the scene: a LobbyManager object, then one LobbyProject object for the
 * current project, whose name is read from that project's saved file. The project object gets a
 * hidden edit panel child and a title child. The title child holds the text label, the background
 * image and, nested under that image, the rename input field. The label and the field both start
 * from the loaded name, and the field's end-edit and value-change events go to the title
 * component.
 */
using Managers;
using Model.Project;
using UI.Lobby;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    // The lobby's tile of the current project: its edit panel (hidden) and its title with the
    // label, the rename field and the field's background; and the lobby manager.
    static void BuildLobby()
    {
        new GameObject("LobbyManager").AddComponent<LobbyManager>();

        GameObject projectObject = new GameObject("LobbyProject");
        LobbyProject project = projectObject.AddComponent<LobbyProject>();
        project.ProjectID = AppManager.Instance.CurrentProjectID;
        // The ID must be set first, because the file path is built from it; the whole project file
        // is loaded only to take its name.
        project.Name = PersisterUtilities.LoadProjectFile(PersisterUtilities.GetProjectFilePath(project.ProjectID)).Name;

        GameObject editPanelObject = Child(projectObject, "LobbyProjectEditPanel");
        project.EditPanel = editPanelObject.AddComponent<LobbyProjectEditPanel>();
        editPanelObject.SetActive(false);

        GameObject titleObject = Child(projectObject, "LobbyProjectTitle");
        LobbyProjectTitle title = titleObject.AddComponent<LobbyProjectTitle>();
        title.LobbyProject = project;
        title.Title = Child(titleObject, "LobbyProjectTitleText").AddComponent<Text>();
        title.InputFieldBackground = Child(titleObject, "LobbyProjectTitleInputBackground").AddComponent<Image>();
        // The field is a child of its background image, not of the title, so hiding or moving the
        // background carries the field with it.
        title.TitleInput = Child(title.InputFieldBackground.gameObject, "LobbyProjectTitleInput").AddComponent<InputField>();
        title.Title.text = project.Name;
        title.TitleInput.text = project.Name;
        title.TitleInput.onEndEdit.AddListener(title.EndEdit);
        title.TitleInput.onValueChanged.AddListener(title.OnChangeValue);
    }
}
