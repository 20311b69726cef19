/*
 * The handler type of IWebView.OnWebViewShouldClose; the handler answers with a bool.
 */
namespace Content
{
    public delegate bool WebViewShouldCloseDelegate(IWebView webView);
}
