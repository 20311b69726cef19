using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// One key of the picture and sound panels.
    /// </summary>
    public class DisplayBackgroundPictureView : MonoBehaviour
    {
        //the sound preview that is playing, shared by all keys
        public static AudioSource PlayingSource { get; set; }

        public Button InteractionButton;
        public Button PlaybackContentButton;
        public Button EditContentButton;

        public Image DisplayBackgroundImage;
        public Image Mirror;
        public Image PlaybackContentButtonImage;
        public Text ImageText;

        public Sprite PlaybackButton;
        public Sprite StopButton;

        public bool userSound;
    }
}
