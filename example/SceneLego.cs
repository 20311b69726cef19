using LEGODeviceUnitySDK;
using UnityEngine;

public static partial class Scene
{
    // The hub SDK's messages are sent to the GameObject named LEGODeviceManager; its callbacks
    // components need the manager beside them.
    static void BuildLego()
    {
        GameObject legoDeviceManager = new GameObject("LEGODeviceManager");
        legoDeviceManager.AddComponent<LEGODeviceManager>();
        legoDeviceManager.AddComponent<LEGODeviceCallbacks>();
        legoDeviceManager.AddComponent<LEGOServiceCallbacks>();
    }
}
