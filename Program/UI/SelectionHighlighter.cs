using UnityEngine;

namespace UI
{
    /// <summary>
    /// The highlight of the selected block.
    /// </summary>
    public class SelectionHighlighter : MonoBehaviour
    {
        public static SelectionHighlighter Instance;

        void Awake()
        {
            Instance = this;
        }

        public void HideInstantly()
        {
            gameObject.SetActive(false);
        }
    }
}
