/* Stand-in for the macOS LEGO hub SDK plug-in: each call prints one line,
   standin_send delivers a message as the hub SDK would, standin_set_devices sets what allDevices lists. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define S(x) ((x) ? (x) : "(null)")
#define LOG(...) (printf("LEGODevice-OSX: " __VA_ARGS__), putchar('\n'), fflush(stdout))

typedef void (*message_cb)(const char *objectName, const char *commandName, const char *commandData);
static message_cb callback;
static char *devices;

static char *copy(const char *s) { return strcpy(malloc(strlen(s) + 1), s); }

void LEGODeviceManager_scan(void) { LOG("LEGODeviceManager_scan"); }
void LEGODeviceManager_stopScanning(void) { LOG("LEGODeviceManager_stopScanning"); }
void LEGODeviceManager_connectToDevice(const char *id) { LOG("LEGODeviceManager_connectToDevice %s", S(id)); }
void LEGODeviceManager_disconnectDevice(const char *id) { LOG("LEGODeviceManager_disconnectDevice %s", S(id)); }

char *LEGODeviceManager_allDevices(void)
{
    LOG("LEGODeviceManager_allDevices");
    return copy(devices ? devices : "[]");
}

void LEGOLogger_setLogLevel(int level) { LOG("LEGOLogger_setLogLevel %d", level); }

void LEGODeviceSDK_setOSXUnityMessageCallback(message_cb cb)
{
    LOG("LEGODeviceSDK_setOSXUnityMessageCallback %s", cb ? "callback" : "(null)");
    callback = cb;
}

void LEGOService_run(const char *id, const char *connectID, const char *direction, const char *power)
{
    LOG("LEGOService_run %s %s %s %s", S(id), S(connectID), S(direction), S(power));
}

void LEGOService_brake(const char *id, const char *connectID) { LOG("LEGOService_brake %s %s", S(id), S(connectID)); }
void LEGOService_drift(const char *id, const char *connectID) { LOG("LEGOService_drift %s %s", S(id), S(connectID)); }

void standin_set_devices(const char *json)
{
    free(devices);
    devices = json ? copy(json) : NULL;
}

void standin_send(const char *objectName, const char *commandName, const char *commandData)
{
    if (callback)
        callback(objectName, commandName, commandData);
    else
        LOG("standin_send: no callback set");
}
