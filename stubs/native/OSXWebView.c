/* Stand-in for the macOS web view plug-in: each call prints one line,
   standin_send delivers a message as the page would. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define S(x) ((x) ? (x) : "(null)")
#define LOG(...) (printf("OSXWebView: " __VA_ARGS__), putchar('\n'), fflush(stdout))

typedef void (*message_cb)(const char *message);
static message_cb callback;
static char *url;       /* last URL loaded (any name) */
static char *userAgent;

static char *copy(const char *s) { return strcpy(malloc(strlen(s) + 1), s); }
static void keep(char **slot, const char *s) { free(*slot); *slot = s ? copy(s) : NULL; }

void OSXWebViewInit(const char *name, int top, int left, int bottom, int right)
{
    LOG("OSXWebViewInit %s %d %d %d %d", S(name), top, left, bottom, right);
}

void OSXWebViewChangeSize(const char *name, int top, int left, int bottom, int right, int width, int height)
{
    LOG("OSXWebViewChangeSize %s %d %d %d %d %d %d", S(name), top, left, bottom, right, width, height);
}

void OSXWebViewLoad(const char *name, const char *u) { LOG("OSXWebViewLoad %s %s", S(name), S(u)); keep(&url, u); }

void OSXWebViewLoadHTMLString(const char *name, const char *html, const char *baseUrl)
{
    LOG("OSXWebViewLoadHTMLString %s %s %s", S(name), S(html), S(baseUrl));
}

void OSXWebViewReload(const char *name) { LOG("OSXWebViewReload %s", S(name)); }
void OSXWebViewStop(const char *name) { LOG("OSXWebViewStop %s", S(name)); }
void OSXWebViewShow(const char *name) { LOG("OSXWebViewShow %s", S(name)); }

void OSXWebViewEvaluatingJavaScript(const char *name, const char *js, int cb)
{
    LOG("OSXWebViewEvaluatingJavaScript %s %s %d", S(name), S(js), cb);
}

void OSXWebViewDismiss(const char *name) { LOG("OSXWebViewDismiss %s", S(name)); }
void OSXWebViewCleanCache(const char *name) { LOG("OSXWebViewCleanCache %s", S(name)); }
void OSXWebViewCleanCookie(const char *name, const char *key) { LOG("OSXWebViewCleanCookie %s %s", S(name), S(key)); }
void OSXWebViewDestroy(const char *name) { LOG("OSXWebViewDestroy %s", S(name)); }
void OSXWebViewTransparentBackground(const char *name, int t) { LOG("OSXWebViewTransparentBackground %s %d", S(name), t); }

void OSXWebViewSetBackgroundColor(const char *name, float r, float g, float b, float a)
{
    LOG("OSXWebViewSetBackgroundColor %s %g %g %g %g", S(name), r, g, b, a);
}

char *OSXWebViewGetCurrentUrl(const char *name)
{
    LOG("OSXWebViewGetCurrentUrl %s", S(name));
    return url ? copy(url) : NULL;
}

void OSXWebViewSetBounces(const char *name, int bounces) { LOG("OSXWebViewSetBounces %s %d", S(name), bounces); }
void OSXWebViewSetZoomEnable(const char *name, int enable) { LOG("OSXWebViewSetZoomEnable %s %d", S(name), enable); }
void OSXWebViewAddUrlScheme(const char *name, const char *s) { LOG("OSXWebViewAddUrlScheme %s %s", S(name), S(s)); }
void OSXWebViewRemoveUrlScheme(const char *name, const char *s) { LOG("OSXWebViewRemoveUrlScheme %s %s", S(name), S(s)); }
void OSXWebViewSetUserAgent(const char *ua) { LOG("OSXWebViewSetUserAgent %s", S(ua)); keep(&userAgent, ua); }

char *OSXWebViewGetUserAgent(const char *name)
{
    LOG("OSXWebViewGetUserAgent %s", S(name));
    return copy(userAgent ? userAgent : "");
}

void SetManagerCallback(message_cb cb) { LOG("SetManagerCallback %s", cb ? "callback" : "(null)"); callback = cb; }

void standin_send(const char *message)
{
    if (callback)
        callback(message);
    else
        LOG("standin_send: no callback set");
}
