/* Stand-in for the macOS camera recorder plug-in: each call prints one line,
   standin_send delivers a message as the camera would. */
#include <stdio.h>

#define S(x) ((x) ? (x) : "(null)")
#define LOG(...) (printf("OSXRecorderController: " __VA_ARGS__), putchar('\n'), fflush(stdout))

typedef void (*message_cb)(const char *receiverName, const char *method, const char *parameter);
static message_cb callback;

void ManagerStartSession(void) { LOG("ManagerStartSession"); }
void ManagerStopSession(void) { LOG("ManagerStopSession"); }
void ManagerToggleFrontBackCamera(void) { LOG("ManagerToggleFrontBackCamera"); }
void ManagerCaptureImage(const char *path) { LOG("ManagerCaptureImage %s", S(path)); }
void ManagerStartRecording(const char *path) { LOG("ManagerStartRecording %s", S(path)); }
void ManagerStopRecording(const char *path) { LOG("ManagerStopRecording %s", S(path)); }

void SetManagerPreviewPosition(int x, int y, int width, int height, int screenWidth, int screenHeight)
{
    LOG("SetManagerPreviewPosition %d %d %d %d %d %d", x, y, width, height, screenWidth, screenHeight);
}

void SetManagerCallback(message_cb cb) { LOG("SetManagerCallback %s", cb ? "callback" : "(null)"); callback = cb; }

void standin_send(const char *receiverName, const char *method, const char *parameter)
{
    if (callback)
        callback(receiverName, method, parameter);
    else
        LOG("standin_send: no callback set");
}
