/*
 * Keeps a hub light's color and color index current from JSON messages and tells light delegates
 * about changes. UpdateServiceData merges both from ServiceData and keeps any missing value. Each
 * DidUpdate method reads its value from the message's top level and passes the old and new values
 * to every ILEGORGBLightDelegate.
 */
using UnityEngine;

namespace LEGODeviceUnitySDK
{
    /// <summary>
    /// The hub's light: Color as {"Red":0-255,"Green":0-255,"Blue":0-255}, ColorIndex as a number.
    /// </summary>
    public class LEGORGBLight : LEGOService
    {
        public Color Color { get; private set; }
        public int ColorIndex { get; private set; }

        public LEGORGBLight(JSONNode jsonData, ILEGODevice legoDevice) : base(jsonData, legoDevice) {}

        public override void UpdateServiceData(JSONNode jsonData)
        {
            base.UpdateServiceData(jsonData);
            Color = ReadColor(ServiceDataValue(jsonData, "Color")) ?? Color;
            ColorIndex = ServiceDataValue(jsonData, "ColorIndex")?.GetInt() ?? ColorIndex;
        }

        internal void DidUpdateColor(JSONNode jsonData)
        {
            Color oldColor = Color;
            // The message must carry a Color object, because a null from ReadColor makes .Value
            // throw.
            Color = ReadColor(jsonData.GetDictionary().GetNode("Color")).Value;
            TellDelegates<ILEGORGBLightDelegate>(serviceDelegate => serviceDelegate.DidUpdateColor(this, oldColor, Color));
        }

        internal void DidUpdateColorIndex(JSONNode jsonData)
        {
            int oldColorIndex = ColorIndex;
            ColorIndex = jsonData.GetDictionary().GetNode("ColorIndex").GetInt();
            TellDelegates<ILEGORGBLightDelegate>(serviceDelegate => serviceDelegate.DidUpdateColorIndex(this, oldColorIndex, ColorIndex));
        }

        private static Color? ReadColor(JSONNode jsonColor)
        {
            var rgb = jsonColor?.GetDictionary();
            // Each 0-255 channel is divided by 255 into Unity's 0-1 range, and alpha is always 1.
            // For example, Red 255, Green 51, Blue 0 gives (1, 0.2, 0, 1).
            return rgb == null ? (Color?)null : new Color(rgb["Red"].GetInt() / 255f, rgb["Green"].GetInt() / 255f, rgb["Blue"].GetInt() / 255f, 1f);
        }
    }
}
