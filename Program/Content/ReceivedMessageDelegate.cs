/*
 * The handler type of IWebView.OnReceivedMessage, carrying an already parsed WebViewMessage.
 */
namespace Content
{
    public delegate void ReceivedMessageDelegate(IWebView webView, WebViewMessage message);
}
