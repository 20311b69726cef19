using UnityEngine;
using UnityEngine.UI;
using Views;

namespace UI
{
    /// <summary>
    /// Keys named by their digit. The first key after the panel opens replaces the parameter's
    /// value, the following keys append their digit to it.
    /// </summary>
    public class NumericalKeyboardPanel : InputPanel
    {
        private bool replaceValue;

        void Awake()
        {
            foreach (Button key in GetComponentsInChildren<Button>())
            {
                Button pressedKey = key;
                key.onClick.AddListener(delegate { KeyPressed(pressedKey.name); });
            }
        }

        public override void ShowPanel(ParameterBlockView parameterView)
        {
            base.ShowPanel(parameterView);
            replaceValue = true;
        }

        public void KeyPressed(string digit)
        {
            ActiveParameterView.Parameter.Value = replaceValue ? digit : ActiveParameterView.Parameter.Value + digit;
            replaceValue = false;
        }
    }
}
