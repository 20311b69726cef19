using UnityEngine;

namespace UI
{
    /// <summary>
    /// Base of the UI elements that build their parts from prefabs when they awake.
    /// </summary>
    public abstract class BaseUIElement : MonoBehaviour
    {
        protected virtual void Awake()
        {
            InitializeFromAwake();
        }

        public abstract void InitializeFromAwake();

        /// <summary>
        /// Instantiates the prefab under this element and returns the clone.
        /// </summary>
        protected GameObject InitializeElement(GameObject prefab)
        {
            return Instantiate(prefab, transform);
        }
    }
}
