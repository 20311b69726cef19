using Content;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
    // The TopBar object carries the web view and its message receiver; each group is a child
    // with a Button, named after its group.
    static void BuildContent()
    {
        GameObject topBarObject = new GameObject("TopBar");
        topBarObject.AddComponent<ScreenResolutionManager>();
        topBarObject.AddComponent<WebViewOSXWebViewImpl>();
        topBarObject.AddComponent<OSXWebViewCallbackReceiver>();
        TopBar topBar = topBarObject.AddComponent<TopBar>();
        topBar.WebViewManager = topBarObject.AddComponent<WebViewManager>();

        foreach (TopBar.TopBarGroups group in System.Enum.GetValues(typeof(TopBar.TopBarGroups)))
        {
            GameObject groupObject = Child(topBarObject, group.ToString());
            groupObject.AddComponent<Button>();
            groupObject.AddComponent<TopBarGroup>().Group = group;
        }
    }
}
