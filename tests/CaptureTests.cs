/*
 * Tests the media capture flow end to end through the scene fixture. Page messages ask for a
 * picker or a deletion, click and send commands drive the pane and its plug-in, and the results
 * are checked in the project folder, the shared log and Application.LastOpenedURL. The constructor
 * sets up the scene, records the project save path and clears the log. Dispose unsets the picker
 * variable and closes the pane, so no test inherits either from the one before.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Managers;
using UI;
using UnityEngine;
using Xunit;

public class CaptureTests : IDisposable
{
    // The native picker stand-in reads the process environment, not .NET's copy of it.
    [DllImport("libc")]
    static extern int setenv(string name, string value, int overwrite);

    [DllImport("libc")]
    static extern int unsetenv(string name);

    /// <summary>
    /// This is the same list object as SceneFixture.Log, so clearing it in the constructor also
    /// clears what other test classes read.
    /// </summary>
    readonly List<string> log = SceneFixture.Log;
    readonly string project;

    public CaptureTests()
    {
        SceneFixture.Scene();
        project = AppManager.Instance.CurrentProjectSavePath;
        log.Clear();
    }

    public void Dispose()
    {
        // Without this, a path set by one test would make the picker in a later test return that
        // file instead of cancelling.
        unsetenv("OPENFILE_STANDIN_PATH");
        if (CaptureToolPane.Instance.gameObject.activeSelf)
        {
            CaptureToolPane.Instance.Close();
        }
    }

    [Fact]
    public void PickedImageIsCopiedIntoTheProjectAndHandedToThePage()
    {
        string picked = Path.Combine(Path.GetTempPath(), "capture-tests-picked.png");
        File.WriteAllText(picked, "picked image");
        setenv("OPENFILE_STANDIN_PATH", picked, 1);
        // This snapshot lets the copy be found later as the one new file in the folder.
        string[] before = Directory.GetFiles(project);

        SceneFixture.Run("page app://ShowMediaPicker?Type=Image&ElementID=capture-image");

        // Single fails if the handler wrote no file or more than one.
        string copy = Directory.GetFiles(project).Except(before).Single();
        // The copy gets a fresh name: the prefix, then 36 hex digits and hyphens (the length of a
        // hyphenated GUID), then the original extension.
        Assert.Matches("^SDTImage[0-9a-f-]{36}\\.png$", Path.GetFileName(copy));
        Assert.Equal("picked image", File.ReadAllText(copy));
        Assert.Contains("Image picked for capture-image: " + copy, log);
        // The copy is deleted so the project folder is left as it was found.
        File.Delete(copy);
    }

    [Fact]
    public void CancelledPickTellsThePageNothingWasPicked()
    {
        unsetenv("OPENFILE_STANDIN_PATH");
        string[] before = Directory.GetFiles(project);

        SceneFixture.Run("page app://ShowMediaPicker?Type=Video&ElementID=capture-cancelled");

        Assert.Equal(before, Directory.GetFiles(project));
        Assert.Contains("Nothing picked for capture-cancelled", log);
    }

    [Fact]
    public void DeleteMediaRemovesTheFileFromTheProject()
    {
        string media = Path.Combine(project, "SDTImage-capture-tests-delete.png");
        File.WriteAllText(media, "media");

        SceneFixture.Run("page app://DeleteMedia?Path=file://" + media);

        Assert.False(File.Exists(media));
    }

    [Fact]
    public void CameraCallsReachThePlugInAndItsMessagesThePane()
    {
        unsetenv("OPENFILE_STANDIN_PATH");
        // Opening the picker first records capture-camera as the element that the later camera
        // result is reported for.
        SceneFixture.Run("page app://ShowMediaPicker?Type=Image&ElementID=capture-camera");
        string plugIn = SceneFixture.Native(() =>
        {
            SceneFixture.Run("click CaptureToolButton");
            SceneFixture.Run("send CaptureToolPane CaptureImage");
        });
        Assert.Contains("OSXRecorderController: ManagerStartSession", plugIn);
        Assert.Contains("OSXRecorderController: ManagerCaptureImage " + project, plugIn);
        // No file is written here; the test only checks that this path is reported for the
        // element.
        string captured = project + "SDTImage-capture-tests-camera.png";

        SceneFixture.Run("camera OnImageCaptured " + captured);

        Assert.Contains("Image captured for capture-camera: " + captured, log);
    }

    [Fact]
    public void FilesAndURLsOpenInOtherApps()
    {
        SceneFixture.Run("click CaptureToolButton");
        SceneFixture.Run("send CaptureToolPane PresentPDF /tmp/capture tests.pdf");
        Assert.Equal("file:///tmp/capture%20tests.pdf", Application.LastOpenedURL);

        SceneFixture.Run("send CaptureToolPane OpenURL http://127.0.0.1/help");
        Assert.Equal("http://127.0.0.1/help", Application.LastOpenedURL);
    }

    [Theory]
    [InlineData(RuntimePlatform.OSXPlayer, typeof(CaptureManagerOSX))]
    [InlineData(RuntimePlatform.WindowsPlayer, typeof(CaptureManagerWindows))]
    [InlineData(RuntimePlatform.WSAPlayerX64, typeof(CaptureManagerWSA))]
    [InlineData(RuntimePlatform.LinuxPlayer, null)]
    public void TheCaptureManagerIsChosenByPlatform(RuntimePlatform platform, Type managerType)
    {
        // The scene's platform is saved so that finally can restore it; otherwise later tests
        // would run as the swapped platform.
        RuntimePlatform scenePlatform = Application.platform;
        try
        {
            Application.platform = platform;
            // The ?. turns "no manager" into null, which is what the Linux case expects.
            Assert.Equal(managerType, CaptureToolPane.CreateCaptureManager()?.GetType());
        }
        finally
        {
            Application.platform = scenePlatform;
        }
    }
}
