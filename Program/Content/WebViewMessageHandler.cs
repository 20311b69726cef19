/*
 * Dispatches messages that the embedded web content posts to a WebViewManager. Each WebViewMessage
 * carries a Type and a string Args map. Handle first drops a message whose timestamp is not newer
 * than the last one of the same type, then routes it by Type to the manager's callbacks, UI
 * singletons, analytics actions, or a JavaScript reply built by concatenating values into window.*
 * calls. When ActivelyRequestMessages is on, each handled or skipped message ends with a request
 * for the page's next one, so the page is drained one message at a time. Platform info storage and
 * argument logging are static helpers that need no instance.
 */
namespace Content
{
    using Model;
    using Model.Project;
    using Managers;
    using UnityEngine;
    using System;
    using System.Collections;
    using UI;
    using Utils;

    /// <summary>
    /// Helper object that processes messages received by a WebViewManager instance
    /// </summary>
    public class WebViewMessageHandler
    {
        /// <summary>
        /// Manager that receives the dispatched callbacks and through which every JavaScript reply
        /// is sent; it is set once in the constructor.
        /// </summary>
        private WebViewManager webViewManager;

		/// <summary>
		/// Gets or sets a value indicating whether this WebViewMessageHandler should ask for messages from the WebContent.
		/// </summary>
		/// <value><c>true</c> if actively requesting messages; otherwise, <c>false</c>.</value>
		public bool ActivelyRequestMessages { get; set; }

		/// <summary>
		/// Type and timestamp of the last accepted timestamped message, compared together for
		/// dedup. With these starting values, the first message is only treated as a duplicate if
		/// its type is empty and its timestamp is 0 or less.
		/// </summary>
		private string lastMessageType = "";
		private long lastTimestamp = 0;
		public WebViewMessageHandler(WebViewManager webViewManager)
		{
			// Off by default, so no follow-up requests are sent until a caller sets it.
			ActivelyRequestMessages = false;
            this.webViewManager = webViewManager;
		}

        /// <summary>
        /// Handles message received by the WebContent as represented by a WebViewMessage instance.
        /// </summary>
        /// <param name="message">Message.</param>
        public void Handle(WebViewMessage message)
        {
			// Every message, duplicates included, is logged with all its arguments before any
			// handling.
			WebViewMessageHandler.LogWebViewMessageInformation(message);

			// Dedup applies only when a timestamp argument is present and parses as a long;
			// otherwise the message is handled and the stored type and timestamp stay unchanged.
			if (message.Args.ContainsKey("timestamp")) {
				long timestamp = 0;
				if (long.TryParse (message.Args ["timestamp"], out timestamp)) {
					// Example: after a Language message with timestamp 100, another Language at
					// 100 or 99 is skipped, and one at 101 is handled and stored. A LockedStatus
					// at 50 is handled because the type differs, and it becomes the new reference.
					if (lastTimestamp >= timestamp && message.Type == lastMessageType) {
						// A skipped message still asks for the next one; without this the pull
						// loop would stop on a duplicate.
						if (ActivelyRequestMessages) {
							webViewManager.EvaluatingJavaScript("requestNextUniWebViewMessage()");
						}
						return; // skip dupe message
					}
					this.lastMessageType = message.Type;
					this.lastTimestamp = timestamp;
				}
			}

            // Cases whose required argument is missing log the message and break, so they still
            // reach the follow-up request at the end.
            switch (message.Type)
            {
                case "NavigateToLobby":
                    // Acts as if the lobby button in the top bar had been clicked.
                    TopBar.Instance.TopBarGroupInstances[TopBar.TopBarGroups.GoToLobby].OnClick();
                    break;

                case "UpdateReturnURL":
					if (!message.Args.ContainsKey("URL")) { LogWebViewMessageInformation(message); break; }
                    if (webViewManager.OnReturnURLUpdated != null) webViewManager.OnReturnURLUpdated(message.Args["URL"]);
                    break;

                case "UpdateButtonState":
                    if (!message.Args.ContainsKey("EnableButton") && !message.Args.ContainsKey("DisableButton")) { LogWebViewMessageInformation(message); break; }

                    // If both EnableButton and DisableButton are present, only EnableButton is
                    // applied; the key's value is passed along with true or false.
                    if (message.Args.ContainsKey("EnableButton"))
                    {
                        if (webViewManager.OnUpdateApplicationButton != null) webViewManager.OnUpdateApplicationButton(true, message.Args["EnableButton"]);
                    }
                    else if (message.Args.ContainsKey("DisableButton"))
                    {
                        if (webViewManager.OnUpdateApplicationButton != null) webViewManager.OnUpdateApplicationButton(false, message.Args["DisableButton"]);
                    }

                    break;

                case "ViewLoadingComplete":

                    if (webViewManager.OnViewLoaded != null)
                    {
                        //check that there is a view id, else pass null
                        string viewId = message.Args.ContainsKey("ViewId") ? message.Args["ViewId"] : null;

                        webViewManager.OnViewLoaded(viewId);
                    }

                    break;

                case "FormatAdorner":
					if (!message.Args.ContainsKey("State")) { LogWebViewMessageInformation(message); break; }
                    // Any State other than exactly "Show" (case-sensitive) hides the adorner.
                    AdornerManager.Instance.ShowFormatAdorner(message.Args["State"] == "Show");
                    break;

                case "UpdateWebViewSize":
					if (!message.Args.ContainsKey("Size")) { LogWebViewMessageInformation(message); break; }

                    // An unrecognised Size leaves CurrentWebViewSize as it was, but the insets
                    // below are still reapplied and the resize callback still fires.
                    if (message.Args["Size"] == "Half")
                    {
                        //this is for when the html element size is 50%
                        webViewManager.CurrentWebViewSize = WebViewManager.WebViewSize.Half;
                    }
                    else if (message.Args["Size"] == "Full")
                    {
                        //this is for when html element is full width/height

						webViewManager.CurrentWebViewSize = WebViewManager.WebViewSize.Full;
                    }
                    else if (message.Args["Size"] == "Quarter")
                    {
                        //this is for when the html element size is 75%
                        webViewManager.CurrentWebViewSize = WebViewManager.WebViewSize.ThreeQuater;
                    }

                    // Runs after the size field is set, so CurrentResolutionInsets is read after
                    // the change.
                    webViewManager.WebView.SetInsets(webViewManager.CurrentResolutionInsets);

                    if (webViewManager.OnBackgroundResizeMessage != null) webViewManager.OnBackgroundResizeMessage();

                    break;

                case "ShowMediaPicker" :
                    // Both Type and ElementID are required; a Type other than Image or Video does
                    // nothing.
                    if (!message.Args.ContainsKey("Type") || !message.Args.ContainsKey("ElementID")) { LogWebViewMessageInformation(message); break; }

                    string elementID = message.Args["ElementID"];

                    if (message.Args["Type"] == "Image")
                    {
                        CaptureToolPane.Instance.SelectImage(elementID);
                    }
                    else if(message.Args["Type"] == "Video")
                    {
                        CaptureToolPane.Instance.SelectVideo(elementID);
                    }

                    break;

                case "DeleteMedia":
					if (!message.Args.ContainsKey("Path")) { LogWebViewMessageInformation(message); break; }
                    CaptureToolPane.Instance.RemoveMedia(message.Args["Path"]);
                    break;

				case "ContentInteraction":
					if (!message.Args.ContainsKey("InteractionType")) { LogWebViewMessageInformation(message); break; }

					switch (message.Args["InteractionType"])
					{
                        case "Clicked":
    					    if (webViewManager.OnContentClicked != null) webViewManager.OnContentClicked();
                            break;

                        default:
                            Debug.LogError("Unsupported InteractionType for " + message.Type);
                            break;

					}
				break;

                case "LoadProject":
                    // Loads the project file at the path built from AppManager's CurrentProjectID
                    // and takes its StudentDocumentationToolProject text.
                    string projectXML = PersisterUtilities.LoadProjectFile(PersisterUtilities.GetProjectFilePath(AppManager.Instance.CurrentProjectID)).StudentDocumentationToolProject;
					// The URL-unescaped text is inserted unquoted as the argument of
					// window.loadProject, so it must already form a valid JavaScript expression.
					webViewManager.EvaluatingJavaScript(
						"window.loadProject(" + UnityEngine.WWW.UnEscapeURL(projectXML) + ")"
					);

                    break;

                case "ApplicationDataPath":
                    // The SDT folder path is placed between single quotes, so it reaches the page
                    // as a JavaScript string literal.
                    string sdtPath = WebViewConfigurationController.CurrentConfiguration.PrefixedAbsoluteSDTFolder;

					webViewManager.EvaluatingJavaScript(
						"window.setSDTPath('" + sdtPath + "')"
					);

                break;

                // The coroutine is started on AppManager because this handler is a plain class. If
                // the configuration is already complete, StartCoroutine runs through to
                // SetProjectPath at once; otherwise the reply comes on a later frame.
                case "ProjectDataPath":
                    //We need to delay this to wait for the configuration to be retrieved as it could not be done at the start.
					AppManager.Instance.StartCoroutine(this.ReplyProjectPathDelayed());

                break;

                case "CurrentLocationRequest":
                    webViewManager.SendLastGotoMessage();
                    break;

                case "LockedStatus":
					// The lock status text is lowercased and inserted unquoted into
					// window.setLockedStatus.
					webViewManager.EvaluatingJavaScript(
						"window.setLockedStatus(" +TopBar.Instance.GetSDTLockStatus().ToString().ToLower() + ")"
					);

                break;

                case "Language":
					if (!message.Args.ContainsKey("Request")) { LogWebViewMessageInformation(message); break; }
                    // Only a Request of "Current" triggers SetWebContentLanguage; other values are
                    // ignored.
                    if (message.Args["Request"] == "Current") {
                        webViewManager.SetWebContentLanguage();
                    }
                break;

                case "AnalyticStateHelp":
                    // Each analytics case wraps its tracking call in a lambda passed to
                    // AddAdobeLoggerAction; the lambda captures message, so Args are read whenever
                    // the action is invoked.
                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.Programming.HelpPressed(message.Args["Section"]));
                break;

                case "AnalyticStateProjectLibrary":
                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.Navigation.TrackState("Project Library"));
                break;

                case "AnalyticStateModelLibrary":
                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.Navigation.TrackState("Model Library"));
                break;

                case "AnalyticStateProgramLibrary":
                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.Navigation.TrackState("Program Library"));
                break;

                case "AnalyticStateSDT":
                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.Navigation.TrackState("SDT"));
                break;

                case "AnalyticOpenProject":
                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.TrackCustom(
                            "Project Library", new System.Collections.Generic.Dictionary<string, object>(){
                                {"projectName", message.Args["Name"]}
                            }));
                break;

                case "AnalyticProjectChangePage":
                    int pageNumber = -1;
                    // TryParse writes 0 into pageNumber when Page is not an integer, so "abc" is
                    // tracked as 0. The Name argument becomes the dictionary key.
                    int.TryParse(message.Args["Page"], out pageNumber);

                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.Navigation.TrackState("Project Library", new System.Collections.Generic.Dictionary<string, int>(){
                            {message.Args["Name"], pageNumber}
                    }));
                break;

                case "AnalyticOpenTeacherAssistant":
                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.Programming.OpenTeacherAssistant());
                break;

                case "AnalyticPlayProjectVideo":
                    // Id is read here, before the lambda is created, unlike the lookups inside the
                    // other lambdas.
                    string videoID = message.Args["Id"];
                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.Programming.VideoPlay(videoID));
                break;

                case "AnalyticOpenBuildingInstructions":
                    int progress = -1;
                    int.TryParse(message.Args["Page"], out progress);

                    AnalyticsLogger.Instance.AddAdobeLoggerAction(() =>
                        AnalyticsLogger.Instance.AdobeLogger.tracker.Navigation.TrackState("Building Instruction", new System.Collections.Generic.Dictionary<string, int>(){
                            {"Progress", progress}
                    }));
                break;

                case "ShowConnectionCenter":
                    DialogManager.Instance.DisplayConnectionDialog();
                    break;

                case "ShowBlockDragHint":
                    //calls the ghost hand assistant manager to initialize
                    AppManager.Instance.GhostHandAssistantManager.Initialize(message.Args["StartBlock"]);
                    break;

                case "Export":
                    if (!message.Args.ContainsKey("Type")) {
						LogWebViewMessageInformation(message);
						break;
					}
					// Both export requests pass true as the second argument of
					// EvaluatingJavaScript; other Type values do nothing.
					if (message.Args["Type"] == "Image") {
						webViewManager.EvaluatingJavaScript("window.getExportImage()", true);
					} else if (message.Args["Type"] == "PDF") {
						webViewManager.EvaluatingJavaScript("window.getExportPDF()", true);
					}
                    break;
                case "PlayVideo":
                    if (!message.Args.ContainsKey("Path")) {
                        LogWebViewMessageInformation(message);
                        break;
                    }
                    string uri = message.Args["Path"];
                    // The web view is hidden while the video plays. TopBar's WebViewManager.Show
                    // is handed to the player as a callback for bringing it back.
                    TopBar.Instance.WebViewManager.Hide();

                    VideoPlayerController.Instance.PlayVideo(
                        uri,
                        webViewManager.CurrentResolutionInsets,
                        TopBar.Instance.WebViewManager.Show);

                    break;
                    
                case "NoOp":
                    // This event is thrown every time the window gets resized. We don't do anything here but whatever is hooked to the webview does.
                    break;

                default:
                    Debug.LogError("Received Message with unknown method " + message.Type);
                    WebViewMessageHandler.LogWebViewMessageInformation(message);
                    break;
            }

			// When active, the page is asked for its next message only after this one has been
			// handled, so messages are processed one at a time.
			if (ActivelyRequestMessages) {
				webViewManager.EvaluatingJavaScript("requestNextUniWebViewMessage()");
			}
        }

		/// <summary>
		/// Helper IEnumerator that ensures the project path is sent logically.
		/// Happens too early to initialize the configurationManager config on its own.
		/// </summary>
		public IEnumerator ReplyProjectPathDelayed()
		{
			// Polls every quarter second with no time limit; if the configuration request never
			// completes, the path is never sent.
			while (!ConfigurationManager.Instance.ConfigurationRequestComplete) {
				yield return new WaitForSeconds(0.25f);
			}
			SetProjectPath ();
		}

		/// <summary>
		/// Tells the page whether any hub is connected. The flag is sent as the quoted string
		/// 'true' or 'false', not as a boolean literal.
		/// </summary>
		public void SetConnectedState(bool oneOrMoreHubsConnected) {
			webViewManager.EvaluatingJavaScript(
				"window.setConnectedState('" + (oneOrMoreHubsConnected ? "true" : "false") + "')"
			);
		}

		/// <summary>
		/// Tells the WebContent the current project path.
		/// </summary>
		public void SetProjectPath()
		{
			// The projects folder path is inserted between single quotes, so it reaches the page
			// as a JavaScript string.
			webViewManager.EvaluatingJavaScript(
				"window.setProjectPath('" + WebViewConfigurationController.CurrentConfiguration.PrefixedAbsoluteProjectsFolder + "')"
			);
		}

		/// <summary>
		/// On the Chrome app only, stores one base64 JSON field on ChromeAppManager per message.
		/// The first key present, checked in the order platformInfo, systemCpu, systemMemory,
		/// language, wins, and a message with none of them is logged. Other platforms ignore the
		/// message, and a null message returns at once.
		/// </summary>
		public static void HandlePlatformInfoMessage(WebViewMessage message)
		{
			if (message == null) { return; }

			if (PlatformDefines.IsChromeApp()) {
				if (message.Args.ContainsKey("platformInfo")) {
					ChromeAppManager.PlatformInfoBase64Json = message.Args["platformInfo"];
				} else if (message.Args.ContainsKey("systemCpu")) {
					ChromeAppManager.PlatformInfoCpuBase64Json = message.Args["systemCpu"];
				} else if (message.Args.ContainsKey("systemMemory")) {
					ChromeAppManager.PlatformInfoMemoryBase64Json = message.Args["systemMemory"];
				} else if (message.Args.ContainsKey("language")) {
					ChromeAppManager.PlatformInfoLanguageBase64Json = message.Args["language"];
				} else {
					LogWebViewMessageInformation(message);
				}
			}
		}

		/// <summary>
		/// Writes the type once, then one log line per argument key and value.
		/// </summary>
		public static void LogWebViewMessageInformation(WebViewMessage message) {
			Debug.Log("Logging WebViewMessage for type " + message.Type);
			foreach(System.Collections.Generic.KeyValuePair<string, string> argument in message.Args) {
				Debug.Log("    " + message.Type + " :: Arg Key: " + argument.Key + " with value " + argument.Value);
			}
		}
    }
}
