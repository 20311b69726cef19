using UnityEngine;
using UnityEngine.UI;

namespace Content
{
    /// <summary>
    /// One group of the TopBar; a click on its Button selects it.
    /// </summary>
    public class TopBarGroup : MonoBehaviour
    {
        public TopBar.TopBarGroups Group;

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(OnClick);
        }

        public void OnClick()
        {
            TopBar.Instance.SelectGroup(Group);
        }
    }
}
