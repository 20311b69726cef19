using UnityEngine;

namespace Managers
{
    /// <summary>
    /// The hint that shows how to drag a block onto the canvas.
    /// </summary>
    public class GhostHandAssistantManager
    {
        public string StartBlock { get; private set; }

        public void Initialize(string startBlock)
        {
            StartBlock = startBlock;
            Debug.Log("GhostHandAssistantManager: showing the drag hint from block " + startBlock);
        }
    }
}
