using Content;
using UnityEngine;
using Views;

namespace UI
{
    /// <summary>
    /// A parameter input panel ("adorner") shown by the AdornerManager.
    /// </summary>
    public class InputPanel : MonoBehaviour
    {
        public bool CloseOnMouseClickOutside = true;
        public bool Hidden = true;
        public int LastShowRequestFrameCount;

        public ParameterBlockView ActiveParameterView { get; protected set; }

        public virtual void ShowPanel(ParameterBlockView parameterView)
        {
            ActiveParameterView = parameterView;
            gameObject.SetActive(true);
            Hidden = false;
            LastShowRequestFrameCount = Time.frameCount;

            //a click into the web content hides the shown panel, as a click outside of it does
            TopBar.Instance.WebViewManager.OnContentClicked = AdornerManager.Instance.HideOnBlockDrag;
        }

        public virtual bool HidePanel()
        {
            gameObject.SetActive(false);
            Hidden = true;
            return true;
        }

        public bool ContainsPoint(Vector2 point)
        {
            return GetComponent<RectTransform>().ContainsScreenPoint(point);
        }
    }
}
