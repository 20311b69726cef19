/*
 * The handler type of IWebView.OnLoadComplete: the view, a success flag and an error message.
 */
namespace Content
{
    public delegate void LoadCompleteDelegate(IWebView webView, bool success, string errorMessage);
}
