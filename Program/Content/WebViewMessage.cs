/*
 * Splits one raw message string into Scheme, Type and Args, all in the constructor.
 * OSXWebViewCallbackReceiver builds one per queued message and hands it to WebViewManager's
 * MessageHandler.
 */
using System.Collections.Generic;
using System.Net;

namespace Content
{
    /// <summary>
    /// A message from the web content, sent as "scheme://Type?key=value&amp;key=value".
    /// Keys and values are URL-decoded; a key without "=" gets an empty value.
    /// </summary>
    public class WebViewMessage
    {
        public string RawMessage { get; private set; }
        public string Scheme { get; private set; }
        public string Type { get; private set; }
        public Dictionary<string, string> Args { get; private set; }

        public WebViewMessage(string rawMessage)
        {
            RawMessage = rawMessage;
            Scheme = "";
            Args = new Dictionary<string, string>();

            string rest = rawMessage;
            // Without "://", Scheme stays empty and the whole string is read as type and query.
            int schemeEnd = rest.IndexOf("://");
            if (schemeEnd >= 0)
            {
                Scheme = rest.Substring(0, schemeEnd);
                rest = rest.Substring(schemeEnd + 3);
            }

            int queryStart = rest.IndexOf('?');
            Type = WebUtility.UrlDecode(queryStart >= 0 ? rest.Substring(0, queryStart) : rest);
            if (queryStart < 0)
            {
                return;
            }

            foreach (string pair in rest.Substring(queryStart + 1).Split('&'))
            {
                // Empty pieces, as from "&&" or a trailing "&", add no key.
                if (pair.Length == 0)
                {
                    continue;
                }
                int equals = pair.IndexOf('=');
                string key = WebUtility.UrlDecode(equals >= 0 ? pair.Substring(0, equals) : pair);
                // A key that appears twice keeps its last value.
                Args[key] = equals >= 0 ? WebUtility.UrlDecode(pair.Substring(equals + 1)) : "";
            }
        }
    }
}
