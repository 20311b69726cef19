/*
 * Loads the web view configuration from a JSON file in the streaming assets and keeps it as one
 * static configuration object, reading the file by a route chosen per platform. Init starts the
 * load as a coroutine on the app manager. The parse step builds a fresh configuration, fills its
 * URLs from the JSON, then works out the project folder paths for the running platform. Other code
 * reads the result through CurrentConfiguration, which stays null until the first parse ends, and
 * can later swap in an online project folder URL. A two-level dictionary whose indexer creates
 * inner dictionaries on demand sits alongside.
 */
using System.Collections.Generic;
using System.Text;
using Utils;
using UnityEngine;
using Content;
using UI;
using Managers;
using MiniJSON;
using System.Collections;

public class WebViewConfigurationController
{

    /// <summary>
    /// Null until the first parse. Each parse replaces it with a new object, which drops any URL
    /// set earlier through ChangeConfigurationAbsoluteProjectFolderURL.
    /// </summary>
    private static WevViewConfiguration currentConfiguration;

    public static WevViewConfiguration CurrentConfiguration
    {
        get { return currentConfiguration; }
    }
    private static bool loadingConfiguration = false;

    /// <summary>
    /// Windows Store is tested before Android, and any other platform falls back to Unity's
    /// streaming assets path.
    /// </summary>
    public static string WebViewStreamingAssetsPath
    {
        get
        {
            if (PlatformDefines.IsWindowsStoreApp())
            {
                return "/Data/StreamingAssets";
            }
            else if(PlatformDefines.IsAndroidApp())
            {
                return "file:///android_asset";
            }
            else
            {
                return Application.streamingAssetsPath;
            }
        }

    }

    public static void Init()
    {
        // Returns at once, before the configuration exists; on Chrome apps outside the editor the
        // parse comes at least one frame later, because the coroutine waits for the web request.
        AppManager.Instance.StartCoroutine(LoadConfiguration());
    }
    /// <summary>
    /// A null or empty url is ignored. Otherwise the online folder changes only on store-built
    /// Chrome apps or on any non-debug build. The configuration must already be parsed, or the
    /// assignment meets a null reference.
    /// </summary>
    public static void ChangeConfigurationAbsoluteProjectFolderURL(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            Debug.Log("ChangeConfigurationAbsoluteProjectFolderURL: Updating ProjectFolder URL to " + url);
            if ((PlatformDefines.IsChromeApp() && PlatformDefines.IsStoreBuild()) || !PlatformDefines.IsDebugBuild())
            {
                currentConfiguration.OnlineAbsoluteProjectsFolder = url;
            }
        }
    }

	public static bool LoadingConfiguration
	{
		get
		{
			return loadingConfiguration;
		}

		private set
		{
			loadingConfiguration = value;
		}
	}

    private static IEnumerator LoadConfiguration()
	{
		// A call made while a load is running ends without reading, so only one load is in flight
		// at a time.
		if (loadingConfiguration)
		{
			yield break;
		}
		string configPath = Application.streamingAssetsPath + "/webview_configuration.json";
		string jsonString = "";
		LoadingConfiguration = true;
		
		if (PlatformDefines.IsChromeApp() && !PlatformDefines.IsEditor())
        {
            using (WWW webViewConfigurationWWW = new WWW (configPath))
            {
                yield return webViewConfigurationWWW;
                jsonString = webViewConfigurationWWW.text;
            }
		}
		else
        {
            // Android outside the editor reads through the asset helper, since its streaming
            // assets sit inside the package; the editor and other platforms take the plain file
            // read.
            if (PlatformDefines.IsAndroidApp() && !PlatformDefines.IsEditor())
            {
                jsonString = AndroidAssetHelper.ReadFile(configPath);
            }
            else
            {
                jsonString = IOUtil.File.ReadAllText(configPath, Encoding.UTF8);
            }

		}

		// LoadingConfiguration turns false only after the parse, so code polling it sees the
		// fields already set.
		ParseWebConfigurationJSON(jsonString);
		LoadingConfiguration = false;
    }

    private static void ParseWebConfigurationJSON(string jsonString)
    {
        // A missing key leaves its field at the empty default, and so does every key of text that
        // is not a JSON object. Note that the JSON key "MediaPreviewUrl" differs in case from the
        // field name.
        var dictionary = Json.Deserialize(jsonString) as Dictionary<string, object>;
        if (dictionary == null)
        {
            Debug.LogError("The web view configuration is not a JSON object");
            dictionary = new Dictionary<string, object>();
        }

        // Assigned before InitURL is parsed because CreateAbsoluteIndexHTMLURL reads
        // CurrentConfiguration.FolderName, which is why FolderName is also read first.
        currentConfiguration = new WevViewConfiguration();
        if (dictionary.ContainsKey("FolderName"))
        {
            currentConfiguration.FolderName = dictionary["FolderName"].ToString();
        }
        if (dictionary.ContainsKey("InitURL"))
        {
            // For example, on iOS with FolderName "content" and InitURL "index.html", this gives
            // the streaming assets path followed by "/content/index.html".
            currentConfiguration.InitURL = CreateAbsoluteIndexHTMLURL(dictionary["InitURL"].ToString());
        }
        if (dictionary.ContainsKey("ContentLibraryURL"))
        {
            currentConfiguration.ContentLibraryURL = dictionary["ContentLibraryURL"].ToString();
        }
        if (dictionary.ContainsKey("ModelLibraryInspirationURL"))
        {
            currentConfiguration.ModelLibraryInspirationURL = dictionary["ModelLibraryInspirationURL"].ToString();
        }
        if (dictionary.ContainsKey("ModelLibraryProgrammingURL"))
        {
            currentConfiguration.ModelLibraryProgrammingURL = dictionary["ModelLibraryProgrammingURL"].ToString();
        }
        if (dictionary.ContainsKey("ContentToolURL"))
        {
            currentConfiguration.ContentToolURL = dictionary["ContentToolURL"].ToString();
        }
        if (dictionary.ContainsKey("HelpURL"))
        {
            currentConfiguration.HelpURL = dictionary["HelpURL"].ToString();
        }
        if (dictionary.ContainsKey("MediaPreviewUrl"))
        {
            currentConfiguration.MediaPreviewURL = dictionary["MediaPreviewUrl"].ToString();
        }
        // Runs last because the local project paths are built from FolderName.
        CreateAbsoluteProjectFolderURL();
    }


    private static void CreateAbsoluteProjectFolderURL()
    {
        // The online folder depends only on whether this is a store build, not on the platform.
        if(PlatformDefines.IsStoreBuild() == false)
        {
            currentConfiguration.OnlineAbsoluteProjectsFolder = "https://authtool.internal.example/ct/";
        }
        else
        {
            currentConfiguration.OnlineAbsoluteProjectsFolder = "https://cdn.example/wedo/2.4.6/";
        }
        
        // Only the Windows desktop and standalone branches put the file prefix in front; iOS and
        // the fallback use the streaming path as is, and Android outside the editor uses the
        // packaged asset URL with the folder name.
        if (PlatformDefines.IsWindows10DesktopApp() || PlatformDefines.IsStandaloneWinApp())
        {
            currentConfiguration.PrefixedAbsoluteProjectsFolder = PrefixManager.GetCurrentFilePrefix() + WebViewStreamingAssetsPath + "/" + CurrentConfiguration.FolderName + "/"; // We need a static folder path to get Project Files
        }
        else if (PlatformDefines.IsIosApp())
        {
            currentConfiguration.PrefixedAbsoluteProjectsFolder = WebViewStreamingAssetsPath + "/" + CurrentConfiguration.FolderName + "/";
        }
        else if(PlatformDefines.IsAndroidApp() && !PlatformDefines.IsEditor())
        {
            if (AndroidPlatformHelper.IsObbBuild()) {
                currentConfiguration.PrefixedAbsoluteProjectsFolder = "file:///android_asset/" + CurrentConfiguration.FolderName + "/";
			}
			else
            {
                currentConfiguration.PrefixedAbsoluteProjectsFolder = "file:///android_asset/" + CurrentConfiguration.FolderName + "/";
            }
		}
		else{
			currentConfiguration.PrefixedAbsoluteProjectsFolder = WebViewStreamingAssetsPath + "/" + CurrentConfiguration.FolderName + "/";
		}
	}



	/// <summary>
	/// Creates the absolute SDT folder URL.
	/// </summary>
	/// <returns>The absolute SDT folder URL.</returns>
	public static string CreateAbsoluteSDTFolderURL()
	{
		// Windows Store apps take the relative save path and every other platform the full one,
		// both behind the user content prefix.
		if (PlatformDefines.IsWindowsStoreApp())
		{
			return PrefixManager.GetUserContentPrefix() + AppManager.Instance.CurrentProjectSavePathRelative;
		}
		return PrefixManager.GetUserContentPrefix() + AppManager.Instance.CurrentProjectSavePath;
	}

	public static string CreateAbsoluteIndexHTMLURL(string relativeInitURL)
	{
        // In the editor on standalone Windows the page comes from a folder three levels above the
        // data path instead of from the streaming assets.
        if (PlatformDefines.IsStandaloneWinApp() && PlatformDefines.IsEditor())
        {
            return PrefixManager.GetCurrentFilePrefix() + Application.dataPath + "/../../../html_wedo_git/" + relativeInitURL; 
        } 
        if (PlatformDefines.IsStandaloneWinApp() || PlatformDefines.IsStandaloneOSXApp())
        {
            return PrefixManager.GetCurrentFilePrefix() + WebViewStreamingAssetsPath + "/" + CurrentConfiguration.FolderName + "/" + relativeInitURL; 
        } 
        return WebViewStreamingAssetsPath + "/" + CurrentConfiguration.FolderName + "/" + relativeInitURL;
	}
}

public class WevViewConfiguration
{
    public string PrefixedAbsoluteProjectsFolder
    {
        get
        {
            // Chrome apps get the online folder here whatever was stored through this setter.
            // Every read logs a warning, as does every read of OnlineAbsoluteProjectsFolder.
            string output = PlatformDefines.IsChromeApp() ? OnlineAbsoluteProjectsFolder : prefixedAbsoluteProjectsFolder;
            Debug.LogWarning("Using projectFolderPath: " + output);
            return output;
        }
        set { prefixedAbsoluteProjectsFolder = value; }
    }
	public string OnlineAbsoluteProjectsFolder
	{
		get
		{
            string output =  onlineAbsoluteProjectsFolder;
            Debug.LogWarning("Using projectFolderPath: " + output);
            return output;
		}
		set { onlineAbsoluteProjectsFolder = value; }
	}

	public string InitURL = "";
	public string FolderName = "";



	private string prefixedAbsoluteProjectsFolder = "";
	private string onlineAbsoluteProjectsFolder = "";

	public string PrefixedAbsoluteSDTFolder
	{
		get
		{
			// Recomputed on each read, so it follows the app manager's current project save path.
			return WebViewConfigurationController.CreateAbsoluteSDTFolderURL();
		}
	}
	public string ContentLibraryURL = "";
    public string ModelLibraryInspirationURL = "";
    public string ModelLibraryProgrammingURL = "";
    public string ContentToolURL = "";
    public string HelpURL = "";
	public string MediaPreviewURL = "";

}



public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
	/// <summary>
	/// Reading a missing key adds an empty inner dictionary and returns it, so even a lookup grows
	/// Count. This indexer has no setter; assigning through a plain Dictionary reference still
	/// reaches the base one.
	/// </summary>
	public new Dictionary<T2, T3> this[T1 key]
	{
		get
		{
			if (!base.ContainsKey(key))
				base.Add(key, new Dictionary<T2, T3>());
			Dictionary<T2, T3> retVal;
			base.TryGetValue(key, out retVal);
			return retVal;
		}
	}

	/// <summary>
	/// Unlike the indexer, this check adds nothing: a missing outer key returns false.
	/// </summary>
	public bool ContainsKey(T1 key1, T2 key2)
	{
		Dictionary<T2, T3> dict;
		base.TryGetValue(key1, out dict);
		if (dict == null)
			return false;
		return dict.ContainsKey(key2);
	}
}
