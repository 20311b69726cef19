/*
 * Implements IWebView on macOS by forwarding each call to the native OSXWebView plug-in,
 * addressing a single native view by the name "OSX". Init creates the native view from the
 * manager's current insets and registers a static callback; messages the plug-in posts through it
 * are queued on OSXWebViewCallbackReceiver for later handling. SetLocalUrl must run before Load,
 * which marks the view as loaded and asks the plug-in to open that URL. OnDestroy destroys the
 * native view when the component is destroyed.
 */
using UnityEngine;
using Content;
using UI;

namespace Content
{
    public class WebViewOSXWebViewImpl : MonoBehaviour, IWebView
    {
        /// <summary>
        /// Key passed as the first argument of every per-view native call.
        /// </summary>
        private string webViewName = "OSX";

        public event LoadCompleteDelegate OnLoadComplete;
        public event ReceivedMessageDelegate OnReceivedMessage;
        public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
        public event WebViewShouldCloseDelegate OnWebViewShouldClose;

        /// <summary>
        /// The attribute lets native code call this static method in AOT builds. The method only
        /// enqueues the message text; if no receiver instance exists, it logs an error and drops
        /// the message.
        /// </summary>
        [AOT.MonoPInvokeCallback (typeof (OSXWebViewCallback))]
        public static void PassCallbackToMessageReceiver(string message)
        {
            if(OSXWebViewCallbackReceiver.Instance) {
                OSXWebViewCallbackReceiver.Instance.MessageQueue.Enqueue(new OSXWebViewCallbackReceiver.MessageItem(message));
            } else {
                Debug.LogError("Receiver not found");
            }
        }

        public delegate void OSXWebViewCallback(string message);
        // Held here so the delegate handed to native code is never collected.
        private static OSXWebViewCallback managerCallback = PassCallbackToMessageReceiver;
        // Wraps the plug-in and forwards the call.
        [System.Runtime.InteropServices.DllImport("OSXWebView")]
        private static extern void OSXWebViewInit (string name, int top, int left, int bottom, int right);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewChangeSize(string name, int top, int left, int bottom, int right, int width, int height);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewLoad (string name, string url);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewLoadHTMLString(string name, string htmlString, string baseUrl);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewReload (string name);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewStop (string name);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewShow (string name);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewEvaluatingJavaScript (string name, string javascript, bool callback);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewDismiss (string name);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewCleanCache(string name);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewCleanCookie(string name, string key);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewDestroy (string name);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewTransparentBackground (string name, bool transparent);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewSetBackgroundColor (string name, float r, float g, float b, float a);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern string OSXWebViewGetCurrentUrl (string name);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewSetBounces (string name, bool bounces);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewSetZoomEnable (string name, bool enable);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewAddUrlScheme(string name, string scheme);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewRemoveUrlScheme(string name, string scheme);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern void OSXWebViewSetUserAgent(string userAgent);

        [System.Runtime.InteropServices.DllImport ("OSXWebView")]
        private static extern string OSXWebViewGetUserAgent(string name);

		/// <summary>
		/// Registers the managed callback with the plug-in; Init passes the static managerCallback,
		/// so the delegate outlives the call.
		/// </summary>
		[System.Runtime.InteropServices.DllImport ("OSXWebView")]
		private static extern void SetManagerCallback(OSXWebViewCallback callback);

        void OnDestroy ()
        {
            OSXWebViewDestroy(this.webViewName);
        }

        public void Init() 
        {
            // Init reads the insets from TopBar's WebViewManager, so that manager must already
            // exist when this runs.
            WebViewInsets insets = TopBar.Instance.WebViewManager.CurrentResolutionInsets;

            OSXWebViewInit(
                this.webViewName,
                insets.Left,
                insets.Bottom,
                insets.Width,
                insets.Height
            );

            // Registered after OSXWebViewInit; each Init call registers the same static delegate
            // again.
            SetManagerCallback(managerCallback);
        }

        public bool Loaded() {
            return this.loaded;
        }


        public void SetTransparentBackground(bool transparent) {
        }

        /// <summary>
        /// Also passes the current screen width and height from ScreenResolutionManager alongside
        /// the insets.
        /// </summary>
        public void SetInsets(WebViewInsets insets) {
            OSXWebViewChangeSize(
                this.webViewName,
                insets.Left,
                insets.Bottom,
                insets.Width,
                insets.Height,
                ScreenResolutionManager.Instance.Width,
                ScreenResolutionManager.Instance.Height
            );
        }

        public void SetLocalUrl(string url) {
            this.localURL = url;
        }

        public void AutoShowWhenLoadComplete(bool autoShow) {
        }

        public void AddUrlScheme(string scheme) {
        }

        public WebViewInsets GetInsets() {
            return default(WebViewInsets);
        }

        /// <summary>
        /// loaded becomes true as soon as loading is requested, before the page finishes, and it
        /// stays true. Without a prior SetLocalUrl, the empty string is passed as the URL.
        /// </summary>
        public void Load() {
            this.loaded = true;
            OSXWebViewLoad(this.webViewName, this.localURL);
        }

        /// <summary>
        /// Hiding uses the plug-in's dismiss call; Show brings the same named native view back.
        /// </summary>
        public void Hide() {
            OSXWebViewDismiss(this.webViewName);
        }

        public void Show() {
            OSXWebViewShow(this.webViewName);
        }

        /// <summary>
        /// requiresCallback is passed unchanged to the plug-in.
        /// </summary>
        public void EvaluatingJavaScript(string javaScript, bool requiresCallback) {
            OSXWebViewEvaluatingJavaScript(this.webViewName, javaScript, requiresCallback);
        }

        private bool loaded = false;

        private string localURL = "";
    }
}
