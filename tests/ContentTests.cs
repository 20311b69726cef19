using System;
using System.IO;
using System.Linq;
using Content;
using LEGODeviceUnitySDK;
using Managers;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

public class ContentTests
{
    readonly WebViewManager manager;

    public ContentTests()
    {
        SceneFixture.Scene();
        SceneFixture.Log.Clear();
        // Tests use the top bar's own manager, so message handling and size state are the ones the
        // scene actually uses.
        manager = TopBar.Instance.WebViewManager;
    }

    // What the native stand-ins print while the commands run.
    static string Native(params string[] commands)
    {
        return SceneFixture.Native(() => { foreach (string command in commands) SceneFixture.Run(command); });
    }

    static void Page(string message) => SceneFixture.Run("page app://" + message);

    static WevViewConfiguration Config => WebViewConfigurationController.CurrentConfiguration;

    static void Reload()
    {
        WebViewConfigurationController.Init();
        // Two frames pass after Init so the reload has run before a test reads Config or
        // ConfigurationRequestComplete.
        SceneFixture.Frames(2);
    }

    [Fact]
    public void ConfigurationIsRead()
    {
        Assert.True(ConfigurationManager.Instance.ConfigurationRequestComplete);
        Assert.Equal("file://" + Application.streamingAssetsPath + "/html/index.html", Config.InitURL);
        Assert.Equal("#/media-preview", Config.MediaPreviewURL);
        Assert.Equal(Application.streamingAssetsPath + "/html/", Config.PrefixedAbsoluteProjectsFolder);
    }

    [Theory]
    [InlineData(RuntimePlatform.WindowsPlayer, "file://{sa}/html/")]
    [InlineData(RuntimePlatform.IPhonePlayer, "{sa}/html/")]
    [InlineData(RuntimePlatform.Android, "file:///android_asset/html/")]
    [InlineData(RuntimePlatform.WSAPlayerX64, "/Data/StreamingAssets/html/")]
    [InlineData(RuntimePlatform.WebGLPlayer, "https://authtool.internal.example/ct/")]
    public void ProjectFolderFollowsThePlatform(RuntimePlatform platform, string expected)
    {
        try
        {
            Application.platform = platform;
            Reload();
            Assert.Equal(expected.Replace("{sa}", Application.streamingAssetsPath), Config.PrefixedAbsoluteProjectsFolder);
        }
        finally
        {
            // The platform is reset to OSXPlayer, the platform the other tests expect, rather than
            // to a saved value.
            Application.platform = RuntimePlatform.OSXPlayer;
            Reload();
        }
    }

    [Fact]
    public void MalformedFileEndsTheLoadWithEmptyFields()
    {
        string path = Application.streamingAssetsPath + "/webview_configuration.json";
        // The original text is kept so finally can write it back; otherwise later tests would read
        // the broken file.
        string text = File.ReadAllText(path);
        try
        {
            // The file is cut off mid-object, so it is not valid JSON.
            File.WriteAllText(path, "{\"FolderName\": ");
            Reload();
            // The load still reports completion, and fields it could not read come back as empty
            // strings rather than null.
            Assert.True(ConfigurationManager.Instance.ConfigurationRequestComplete);
            Assert.Equal("", Config.ContentLibraryURL);
        }
        finally
        {
            File.WriteAllText(path, text);
            Reload();
        }
    }

    [Fact]
    public void StoreAndReleaseBuildsUseTheirOnlineFolders()
    {
        try
        {
            PlatformDefines.StoreBuild = true;
            Reload();
            // With StoreBuild set, the online folder comes from the store setting after the
            // reload.
            string store = Config.OnlineAbsoluteProjectsFolder;
            Assert.Equal("https://cdn.example/wedo/2.4.6/", store);
            WebViewConfigurationController.ChangeConfigurationAbsoluteProjectFolderURL("https://127.0.0.1/debug/");
            // While the build is still a debug build, the change request leaves the store folder
            // in place.
            Assert.Equal(store, Config.OnlineAbsoluteProjectsFolder);
            Debug.isDebugBuild = false;
            // Once isDebugBuild is false, the same kind of request does replace the folder.
            WebViewConfigurationController.ChangeConfigurationAbsoluteProjectFolderURL("https://127.0.0.1/release/");
            Assert.Equal("https://127.0.0.1/release/", Config.OnlineAbsoluteProjectsFolder);
        }
        finally
        {
            PlatformDefines.StoreBuild = false;
            // Both flags are restored before reloading, so later tests get the default folder
            // again.
            Debug.isDebugBuild = true;
            Reload();
        }
    }

    [Fact]
    public void PageMessageGoesThroughTheReceiverIntoHandle()
    {
        string output = Native("page app://UpdateWebViewSize?Size=Half", "page app://UpdateWebViewSize?Size=Full");
        // Half makes the width half the screen with integer division (a 1025-pixel screen gives
        // 512) and keeps the full height. The following Full message restores the full width.
        Assert.Contains("OSXWebViewChangeSize OSX 0 0 " + Screen.width / 2 + " " + Screen.height, output);
        Assert.Equal(Screen.width, manager.CurrentResolutionInsets.Width);
    }

    [Fact]
    public void TopBarGroupsSelectAndReturnToTheirLocations()
    {
        // Nullable, so "never raised" can be told apart from any group value.
        TopBar.TopBarGroups? raised = null;
        Action<TopBar.TopBarGroups> listener = group => raised = group;
        TopBar.Instance.OnTopBarSelectionChange += listener;
        try
        {
            // Going to the lobby dismisses the web view, raises GoToLobby and switches the app
            // mode to Lobby.
            Assert.Contains("OSXWebViewDismiss OSX", Native("page app://NavigateToLobby"));
            Assert.Equal(TopBar.TopBarGroups.GoToLobby, raised);
            Assert.Equal(ApplicationMode.Lobby, AppManager.Instance.ApplicationMode);
            // Clicking a content group shows the web view again and puts the app in Programming
            // mode.
            Assert.Contains("OSXWebViewShow OSX", Native("click ContentModels"));
            Assert.Equal(ApplicationMode.Programming, AppManager.Instance.ApplicationMode);
            // The return URL arrives percent-encoded; %23%2F decodes to "#/", giving
            // "#/models/ct-page".
            Page("UpdateReturnURL?URL=%23%2Fmodels%2Fct-page");
            // The library click goes to the library URL. Returning to models goes to the stored
            // return URL, and the location request answers with it once more.
            string output = Native("click ContentLibrary", "click ContentModels", "page app://CurrentLocationRequest");
            Assert.Equal(TopBar.TopBarGroups.ContentModels, raised);
            Assert.Contains("window.goTo('" + Config.ContentLibraryURL + "')", output);
            // Split gives one more part than the number of matches, so 3 parts means the goTo to
            // the return URL appeared twice.
            Assert.Equal(2, output.Split("window.goTo('#/models/ct-page')").Length - 1);
        }
        finally
        {
            // The listener is removed so it does not outlive this test object.
            TopBar.Instance.OnTopBarSelectionChange -= listener;
        }
    }

    [Fact]
    public void UpdateButtonStateSwitchesTheGroupButton()
    {
        Button button = GameObject.Find("ContentLibrary").GetComponent<Button>();
        Page("UpdateButtonState?DisableButton=ContentLibrary");
        Assert.False(button.interactable);
        Page("UpdateButtonState?EnableButton=ContentLibrary");
        Assert.True(button.interactable);
        Page("UpdateButtonState?EnableButton=NoSuchButton");
        // An unknown button name is logged rather than thrown.
        Assert.Contains("TopBar: no application button NoSuchButton", SceneFixture.Log);
    }

    [Theory]
    [InlineData("Language?Request=Current", "window.setLanguage('{language}') 0")]
    [InlineData("ApplicationDataPath", "window.setSDTPath('file://{project}') 0")]
    [InlineData("ProjectDataPath", "window.setProjectPath('{sa}/html/') 0")]
    [InlineData("LoadProject", "window.loadProject(")]
    [InlineData("LockedStatus", "window.setLockedStatus(false) 0")]
    [InlineData("Export?Type=Image", "window.getExportImage() 1")]
    [InlineData("Export?Type=PDF", "window.getExportPDF() 1")]
    public void RequestsAreAnsweredWithJavaScript(string message, string expected)
    {
        // The placeholders are filled with the current language, project save path and streaming
        // assets path before matching.
        expected = expected.Replace("{language}", UI.LanguageManager.CurrentLanguage)
            .Replace("{project}", AppManager.Instance.CurrentProjectSavePath).Replace("{sa}", Application.streamingAssetsPath);
        // The match is a substring check, so the LoadProject case checks only the start of the
        // call.
        Assert.Contains("OSXWebViewEvaluatingJavaScript OSX " + expected, Native("page app://" + message));
    }

    [Fact]
    public void ContentClickAndDragHintReachTheirParts()
    {
        // The callback is saved and restored in finally, so later tests keep the manager's real
        // handler.
        Action saved = manager.OnContentClicked;
        int clicks = 0;
        manager.OnContentClicked = () => clicks++;
        try
        {
            Page("ContentInteraction?InteractionType=Clicked");
            // Swiped is not a supported interaction: it is logged and does not count as a click.
            Page("ContentInteraction?InteractionType=Swiped");
        }
        finally
        {
            manager.OnContentClicked = saved;
        }
        // The count is checked after restoring, so a failed assertion still leaves the handler
        // restored.
        Assert.Equal(1, clicks);
        Assert.Contains("Unsupported InteractionType for ContentInteraction", SceneFixture.Log);
        Page("ShowBlockDragHint?StartBlock=ct-block");
        Assert.Equal("ct-block", AppManager.Instance.GhostHandAssistantManager.StartBlock);
    }

    [Theory]
    [InlineData("UpdateReturnURL")]
    [InlineData("UpdateButtonState")]
    [InlineData("FormatAdorner")]
    [InlineData("UpdateWebViewSize")]
    [InlineData("ShowMediaPicker?Type=Image")]
    [InlineData("DeleteMedia")]
    [InlineData("ContentInteraction")]
    [InlineData("Language")]
    [InlineData("Export")]
    [InlineData("PlayVideo")]
    public void MessageMissingItsArgumentIsLogged(string message)
    {
        // The type is the text before '?'; for example, "ShowMediaPicker?Type=Image" gives
        // "ShowMediaPicker".
        string type = message.Split('?')[0];
        Page(message);
        // The test expects the type's logging line exactly twice for a message that lacks its
        // argument.
        Assert.Equal(2, SceneFixture.Log.Count(line => line == "Logging WebViewMessage for type " + type));
    }

    [Fact]
    public void UnknownTypesLoggedAndRepeatedTimestampsSkipped()
    {
        Page("NoSuchType?a=1");
        Assert.Contains("Received Message with unknown method NoSuchType", SceneFixture.Log);
        // The same timestamp is sent twice; the second message carrying it must not be applied.
        long timestamp = DateTime.UtcNow.Ticks;
        Page("UpdateWebViewSize?Size=Half&timestamp=" + timestamp);
        manager.MessageHandler.ActivelyRequestMessages = true;
        try
        {
            // Even though the repeated message is skipped, the handler still emits its request
            // call while ActivelyRequestMessages is on.
            Assert.Contains("requestNextUniWebViewMessage()", Native("page app://UpdateWebViewSize?Size=Full&timestamp=" + timestamp));
        }
        finally
        {
            manager.MessageHandler.ActivelyRequestMessages = false;
        }
        // The size stays Half, which shows that the second message was skipped.
        Assert.Equal(WebViewManager.WebViewSize.Half, manager.CurrentWebViewSize);
        // This resets the size to Full so later tests start from the full view.
        Page("UpdateWebViewSize?Size=Full");
    }

    [Fact]
    public void PlatformInfoIsKeptOnlyOnTheChromeApp()
    {
        var message = new WebViewMessage("app://PlatformInfo?systemCpu=Y3B1");
        WebViewMessageHandler.HandlePlatformInfoMessage(message);
        // On the OSX scene the platform info is ignored and the field stays null.
        Assert.Null(ChromeAppManager.PlatformInfoCpuBase64Json);
        try
        {
            Application.platform = RuntimePlatform.WebGLPlayer;
            // Only with the platform set to WebGLPlayer is the value from the message stored.
            WebViewMessageHandler.HandlePlatformInfoMessage(message);
            Assert.Equal("Y3B1", ChromeAppManager.PlatformInfoCpuBase64Json);
        }
        finally
        {
            Application.platform = RuntimePlatform.OSXPlayer;
        }
    }

    [Fact]
    public void PageHearsTheHubStateOnChangeAndViewLoad()
    {
        SceneFixture.Run("device LEGODeviceManager LEDeviceManagerDeviceDidAppear {\"DeviceID\":\"ct-hub\"}");
        // ConnectingState 4 together with finished interrogation marks the hub as connected, and
        // the page is told 'true'.
        string connected = Native("device LEGODeviceManager LEDeviceManagerDidFinishInterrogatingDevice {\"DeviceID\":\"ct-hub\",\"ConnectingState\":4,\"DeviceInfo\":{\"FirmwareRevision\":\"1.0\"}}");
        Assert.Contains("window.setConnectedState('true')", connected);
        string disconnected = Native("device LEGODeviceManager LEDeviceManagerDidDisconnectFromDevice {\"DeviceID\":\"ct-hub\",\"ConnectingState\":1}");
        // The manager is shared across tests, so after this hub disconnects the expected state
        // depends on whether any other device is still connected.
        bool others = UnityEngine.Object.FindObjectOfType<LEGODeviceManager>().DevicesInState(DeviceState.Connected).Any();
        string state = "window.setConnectedState('" + (others ? "true" : "false") + "')";
        Assert.Contains(state, disconnected);
        // The page is sent the same state again when a view finishes loading.
        Assert.Contains(state, Native("page app://ViewLoadingComplete?ViewId=ct-view"));
    }
}
