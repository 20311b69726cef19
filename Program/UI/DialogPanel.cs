using Managers;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// The root of a dialog shown by the DialogManager.
    /// </summary>
    public class DialogPanel : MonoBehaviour
    {
        public void CloseDialog()
        {
            DialogManager.Instance.CloseDialog();
        }
    }
}
