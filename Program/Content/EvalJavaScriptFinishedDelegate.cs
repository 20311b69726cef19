/*
 * The handler type of IWebView.OnEvalJavaScriptFinished, given the view and the script's result
 * string.
 */
namespace Content
{
    public delegate void EvalJavaScriptFinishedDelegate(IWebView webView, string result);
}
