/*
 * Filters a service's delegates to those implementing one interface and returns them as a new
 * list.
 */
using System.Collections.Generic;
using System.Linq;

namespace LEGODeviceUnitySDK
{
    public static class ServiceDelegateListExtensions
    {
        public static List<T> OfType<T>(this List<ILEGOServiceDelegate> delegates)
        {
            return Enumerable.OfType<T>(delegates).ToList();
        }
    }
}
