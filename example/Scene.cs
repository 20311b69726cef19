using Managers;
using UnityEngine;

/// <summary>
/// Builds the scene that Unity would load: the app's GameObjects with their scripts, wired as the scene wires them.
/// Each part of the app adds its objects in its own Scene*.cs file.
/// </summary>
public static partial class Scene
{
    public static void Build()
    {
        new GameObject("AppManager").AddComponent<AppManager>();
        BuildLego();
        BuildContent();
        BuildAdorners();
        BuildVideo();
        BuildCapture();
        BuildLobby();
        EngineLoop.RunFrame();
    }

    // A new GameObject under the parent, as the scene nests its objects.
    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
