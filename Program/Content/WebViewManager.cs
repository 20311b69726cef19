using System;
using System.Collections;
using System.Linq;
using LEGODeviceUnitySDK;
using Managers;
using UI;
using UnityEngine;

namespace Content
{
    /// <summary>
    /// Drives the IWebView on its GameObject: loads the configured start page once the
    /// configuration is read, passes JavaScript to it and tells it when hubs connect.
    /// The delegate fields are set by the parts they serve and invoked by WebViewMessageHandler.
    /// </summary>
    public class WebViewManager : MonoBehaviour, ILEGODeviceManagerDelegate
    {
        public enum WebViewSize
        {
            Half,
            Full,
            ThreeQuater
        }

        public Action<string> OnReturnURLUpdated;
        public Action<bool, string> OnUpdateApplicationButton;
        public Action<string> OnViewLoaded;
        public Action OnBackgroundResizeMessage;
        public Action OnContentClicked;

        public WebViewSize CurrentWebViewSize = WebViewSize.Full;

        public IWebView WebView { get; private set; }

        public WebViewMessageHandler MessageHandler { get; private set; }

        // The place the web content was last sent to or last reported.
        public string LastLocation { get; set; }

        private LEGODeviceManager deviceManager;

        public WebViewInsets CurrentResolutionInsets
        {
            get
            {
                float share = CurrentWebViewSize == WebViewSize.Half ? 0.5f : CurrentWebViewSize == WebViewSize.ThreeQuater ? 0.75f : 1f;
                WebViewInsets insets = new WebViewInsets();
                insets.Width = Mathf.RoundToInt(ScreenResolutionManager.Instance.Width * share);
                insets.Height = ScreenResolutionManager.Instance.Height;
                return insets;
            }
        }

        void Awake()
        {
            MessageHandler = new WebViewMessageHandler(this);
            // A newly loaded view learns whether hubs are connected.
            OnViewLoaded = viewId => MessageHandler.SetConnectedState(AnyHubConnected(null));
        }

        IEnumerator Start()
        {
            WebView = GetComponent<IWebView>();
            WebView.Init();

            deviceManager = UnityEngine.Object.FindObjectOfType<LEGODeviceManager>();
            if (deviceManager != null)
            {
                deviceManager.RegisterDelegate(this);
            }

            while (!ConfigurationManager.Instance.ConfigurationRequestComplete)
            {
                yield return null;
            }
            WebView.SetLocalUrl(WebViewConfigurationController.CurrentConfiguration.InitURL);
            WebView.Load();
            WebView.Show();
        }

        public void Show()
        {
            WebView.Show();
        }

        public void Hide()
        {
            Hide(true);
        }

        // The native web view hides at once; there is no fade to leave out.
        public void Hide(bool fade)
        {
            WebView.Hide();
        }

        public void EvaluatingJavaScript(string javaScript)
        {
            EvaluatingJavaScript(javaScript, false);
        }

        public void EvaluatingJavaScript(string javaScript, bool requiresCallback)
        {
            WebView.EvaluatingJavaScript(javaScript, requiresCallback);
        }

        public void SendGotoMessage(string url)
        {
            LastLocation = url;
            EvaluatingJavaScript("window.goTo('" + url + "')");
        }

        public void SendLastGotoMessage()
        {
            if (string.IsNullOrEmpty(LastLocation))
            {
                Debug.Log("WebViewManager: no location to send yet");
                return;
            }
            SendGotoMessage(LastLocation);
        }

        public void SetWebContentLanguage()
        {
            EvaluatingJavaScript("window.setLanguage('" + LanguageManager.CurrentLanguage + "')");
        }

        private bool AnyHubConnected(ILEGODevice except)
        {
            return deviceManager != null && deviceManager.DevicesInState(DeviceState.Connected).Any(device => device != except);
        }

        public void DeviceDidAppear(ILEGODevice device)
        {
        }

        public void DeviceDidDisappear(ILEGODevice device)
        {
        }

        public void DidFailToConnectToDevice(ILEGODevice device)
        {
        }

        public void DidConnectoToDevice(ILEGODevice device)
        {
            MessageHandler.SetConnectedState(true);
        }

        // The hub going away may not be marked disconnected yet, so it is left out.
        public void DidDisconnectFromDevice(ILEGODevice device)
        {
            MessageHandler.SetConnectedState(AnyHubConnected(device));
        }
    }
}
