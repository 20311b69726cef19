/*
 * Told the old and new value when an RGB light's color or color index changes.
 */
using UnityEngine;

namespace LEGODeviceUnitySDK
{
    public interface ILEGORGBLightDelegate : ILEGOServiceDelegate
    {
        void DidUpdateColor(LEGORGBLight rgbLight, Color oldColor, Color newColor);
        void DidUpdateColorIndex(LEGORGBLight rgbLight, int oldColorIndex, int newColorIndex);
    }
}
