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
        project.Name = PersisterUtilities.LoadProjectFile(PersisterUtilities.GetProjectFilePath(project.ProjectID)).Name;

        GameObject editPanelObject = new GameObject("LobbyProjectEditPanel");
        editPanelObject.transform.SetParent(projectObject.transform, false);
        project.EditPanel = editPanelObject.AddComponent<LobbyProjectEditPanel>();
        editPanelObject.SetActive(false);

        GameObject titleObject = new GameObject("LobbyProjectTitle");
        titleObject.transform.SetParent(projectObject.transform, false);
        LobbyProjectTitle title = titleObject.AddComponent<LobbyProjectTitle>();
        title.LobbyProject = project;
        title.Title = AddLobbyChild<Text>(titleObject, "LobbyProjectTitleText");
        title.InputFieldBackground = AddLobbyChild<Image>(titleObject, "LobbyProjectTitleInputBackground");
        title.TitleInput = AddLobbyChild<InputField>(title.InputFieldBackground.gameObject, "LobbyProjectTitleInput");
        title.Title.text = project.Name;
        title.TitleInput.text = project.Name;
        title.TitleInput.onEndEdit.AddListener(title.EndEdit);
        title.TitleInput.onValueChanged.AddListener(title.OnChangeValue);
    }

    static T AddLobbyChild<T>(GameObject parent, string name) where T : Component
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child.AddComponent<T>();
    }
}
