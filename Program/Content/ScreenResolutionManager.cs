using UnityEngine;

namespace Content
{
    /// <summary>
    /// The screen size the web view is laid out in.
    /// </summary>
    public class ScreenResolutionManager : MonoBehaviour
    {
        public static ScreenResolutionManager Instance { get; private set; }

        public int Width
        {
            get { return Screen.width; }
        }

        public int Height
        {
            get { return Screen.height; }
        }

        void Awake()
        {
            Instance = this;
        }
    }
}
