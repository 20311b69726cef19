using Model;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Views
{
    /// <summary>
    /// A parameter on a block; a click on it opens the input panel for its parameter.
    /// </summary>
    public class ParameterBlockView : MonoBehaviour, IPointerClickHandler
    {
        public Parameter Parameter;

        public void OnPointerClick(PointerEventData eventData)
        {
            AdornerManager.Instance.ShowAdornerBasedOnParameter(eventData, Parameter);
        }
    }
}
