/*
 * Tests that ending an edit of the lobby project title renames the project, updates the shown text
 * and writes the new name to the project file. All tests share one scene that is built once, so
 * the project keeps whatever name the previous test left. The constructor finds the title
 * component and its project, and SavedName reads the name back from disk to check what was saved.
 */
using System;
using Model.Project;
using UI.Lobby;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    readonly LobbyProjectTitle title;
    readonly LobbyProject project;

    public LobbyTests()
    {
        // The scene is built only once per run, so every test instance gets the same title and
        // project.
        SceneFixture.Scene();
        title = GameObject.Find("LobbyProjectTitle").GetComponent<LobbyProjectTitle>();
        project = title.LobbyProject;
    }

    string SavedName()
    {
        // Reads the project file back from disk, so the assertions check the saved name and not
        // just the in-memory one.
        return PersisterUtilities.LoadProjectFile(PersisterUtilities.GetProjectFilePath(project.ProjectID)).Name;
    }

    [Fact]
    public void EndEditWithReturnRenamesSavesAndClosesTheEditPanel()
    {
        project.EditPanel.ShowEditPanel(true);
        SceneFixture.Run("key Return");
        SceneFixture.Run("send LobbyProjectTitle EndEdit Lobby renamed");

        Assert.Equal("Lobby renamed", project.Name);
        Assert.Equal("Lobby renamed", title.Title.text);
        Assert.Equal("Lobby renamed", SavedName());
        Assert.False(project.EditPanel.gameObject.activeSelf);
    }

    [Fact]
    public void BlankNameFallsBackToTheProjectName()
    {
        // Sets a known name first, because the shared scene still holds the name an earlier test
        // left.
        SceneFixture.Run("send LobbyProjectTitle EndEdit Lobby before blank");
        // Whitespace-only text is sent straight to the component, and one frame runs before the
        // assertions.
        GameObject.Find("LobbyProjectTitle").SendMessage("EndEdit", "   ");
        SceneFixture.Frames(1);

        Assert.Equal("Lobby before blank", project.Name);
        Assert.Equal("Lobby before blank", title.TitleInput.text);
        Assert.Equal("Lobby before blank", SavedName());
    }

    [Fact]
    public void NameTakenByAnotherProjectGetsANumberSuffix()
    {
        GameObject other = new GameObject("LobbyTestsOtherProject");
        try
        {
            LobbyProject otherProject = other.AddComponent<LobbyProject>();
            // A fresh Guid keeps this second project distinct from the lobby project.
            otherProject.ProjectID = Guid.NewGuid();
            otherProject.Name = "Lobby taken";
            // The leading spaces are trimmed, so the name "Lobby taken" clashes with the other
            // project and becomes "Lobby taken 2".
            SceneFixture.Run("send LobbyProjectTitle EndEdit   Lobby taken");

            Assert.Equal("Lobby taken 2", project.Name);
            Assert.Equal("Lobby taken 2", title.Title.text);
            Assert.Equal("Lobby taken 2", SavedName());
        }
        finally
        {
            // Destroyed in finally so the clashing project is removed even when an assertion
            // fails.
            UnityEngine.Object.Destroy(other);
        }
    }
}
