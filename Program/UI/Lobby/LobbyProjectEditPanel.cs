/*
 * Shows or hides a project's edit panel by activating its GameObject.
 */
using UnityEngine;

namespace UI.Lobby
{
    public class LobbyProjectEditPanel : MonoBehaviour
    {
        public void ShowEditPanel(bool show)
        {
            this.gameObject.SetActive(show);
        }
    }
}
