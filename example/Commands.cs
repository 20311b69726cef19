/*
 * Turns each text line into one action on the app and then one frame. The action is a message into
 * a native library for the device, page or camera, a click or tap on a named object, mouse or key
 * input, extra frames, or quit. A key command returns early and holds its key through the next
 * command.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The example's commands: what the hub, the web page, the camera and the user do, one line each; a frame runs after
/// each command.
/// </summary>
public static class Commands
{
    [DllImport("LEGODevice-OSX", EntryPoint = "standin_send")]
    private static extern void DeviceSend(string objectName, string commandName, string commandData);

    [DllImport("LEGODevice-OSX", EntryPoint = "standin_set_devices")]
    private static extern void SetDevices(string json);

    [DllImport("OSXWebView", EntryPoint = "standin_send")]
    private static extern void PageSend(string message);

    [DllImport("OSXRecorderController", EntryPoint = "standin_send")]
    private static extern void CameraSend(string receiverName, string method, string parameter);

    private static KeyCode heldKey = KeyCode.None;

    /// <summary>Runs one command line; false once the line is `quit`.</summary>
    public static bool Run(string line)
    {
        // The command word and the rest of the line; args splits the rest into at most three
        // parts, so the last part keeps its spaces.
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string rest = words.Length > 1 ? words[1] : "";
        string[] args = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        // Read before the switch, so a key set by an earlier key command stays down through this
        // command's frame and is released after it.
        KeyCode keyForThisCommand = heldKey;
        switch (words[0])
        {
            case "device":
                DeviceSend(args[0], args[1], args.Length > 2 ? args[2] : "");
                break;
            case "devices":
                SetDevices(rest);
                break;
            case "page":
                PageSend(rest);
                break;
            case "camera":
                args = rest.Split(' ', 2);
                CameraSend("CaptureToolPane", args[0], args.Length > 1 ? args[1] : "");
                break;
            case "send":
                args = rest.Split(' ', 3);
                bool flag;
                // A third word of true or false is sent as a bool, any other third word as a
                // string, and a missing third word sends null.
                Find(args[0])?.SendMessage(args[1], args.Length < 3 ? null : bool.TryParse(args[2], out flag) ? flag : (object)args[2]);
                break;
            case "click":
                Find(rest)?.GetComponent<Button>().onClick.Invoke();
                break;
            case "tap":
                foreach (IPointerClickHandler handler in Find(rest)?.GetComponents<IPointerClickHandler>() ?? new IPointerClickHandler[0])
                {
                    handler.OnPointerClick(new PointerEventData(EventSystem.current));
                }
                break;
            case "mouse":
                // Parsed with the invariant culture, so coordinates use a dot as the decimal point
                // whatever the system locale.
                Input.SetMouseUp(new Vector2(float.Parse(args[0], CultureInfo.InvariantCulture), float.Parse(args[1], CultureInfo.InvariantCulture)));
                break;
            case "key":
                heldKey = (KeyCode)Enum.Parse(typeof(KeyCode), rest);
                Input.SetKey(heldKey, true);
                return true;
            case "frames":
                // With the frame after the switch, "frames n" runs n frames.
                EngineLoop.RunFrames(int.Parse(rest) - 1);
                break;
            case "quit":
                EngineLoop.Quit();
                return false;
            default:
                Console.WriteLine("Unknown command: " + words[0]);
                // Unknown commands run no frame and leave a held key pressed.
                return true;
        }
        EngineLoop.RunFrame();
        if (keyForThisCommand != KeyCode.None)
        {
            Input.SetKey(keyForThisCommand, false);
            heldKey = KeyCode.None;
        }
        return true;
    }

    private static GameObject Find(string name)
    {
        GameObject found = GameObject.Find(name);
        // GameObject.Find sees active objects only; a null result turns the ?. calls above into
        // no-ops.
        if (found == null) Console.WriteLine("No active object named " + name);
        return found;
    }
}
