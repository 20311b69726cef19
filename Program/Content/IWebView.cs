/*
 * The calls a native web view must answer, plus its load, message, script-result and close events.
 * WebViewManager calls Init first, then, once the configuration is read, SetLocalUrl, Load and
 * Show in that order.
 */
namespace Content
{
    /// <summary>
    /// A platform's native web view, as WebViewManager drives it.
    /// </summary>
    public interface IWebView
    {
        event LoadCompleteDelegate OnLoadComplete;
        event ReceivedMessageDelegate OnReceivedMessage;
        event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
        event WebViewShouldCloseDelegate OnWebViewShouldClose;

        void Init();
        bool Loaded();
        void SetTransparentBackground(bool transparent);
        void SetInsets(WebViewInsets insets);
        void SetLocalUrl(string url);
        void AutoShowWhenLoadComplete(bool autoShow);
        void AddUrlScheme(string scheme);
        WebViewInsets GetInsets();
        void Load();
        void Hide();
        void Show();
        /// <summary>
        /// WebViewManager's one-argument overload passes false for requiresCallback.
        /// </summary>
        void EvaluatingJavaScript(string javaScript, bool requiresCallback);
    }
}
