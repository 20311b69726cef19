using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// One key per sprite; a key writes its name into the parameter.
    /// </summary>
    public class PictureAdornerPanel : InputPanel
    {
        public RectTransform DisplayPicture;
        public Transform Content;

        protected List<DisplayBackgroundPictureView> views = new List<DisplayBackgroundPictureView>();

        public virtual void Init(List<Sprite> sortedSprites, bool destroyPlaybackButton = true)
        {
            foreach (Sprite sprite in sortedSprites)
            {
                RectTransform key = Instantiate(DisplayPicture, Content);
                DisplayBackgroundPictureView view = key.GetComponent<DisplayBackgroundPictureView>();
                view.name = sprite.name;
                view.DisplayBackgroundImage.sprite = sprite;
                view.Mirror.sprite = sprite;
                view.ImageText.text = sprite.name;

                //only user sounds can be edited
                Destroy(view.EditContentButton.gameObject);
                if (destroyPlaybackButton)
                {
                    Destroy(view.PlaybackContentButton.gameObject);
                }

                string spriteName = sprite.name;
                DisplayBackgroundPictureView viewToSet = view;
                view.InteractionButton.onClick.AddListener(delegate
                {
                    OnButtonClicked(spriteName, viewToSet);
                });
                views.Add(view);
            }
        }

        public virtual void OnButtonClicked(string spriteName, DisplayBackgroundPictureView displayBackgroundPictureView, bool autoScroll = false)
        {
            SelectView(displayBackgroundPictureView, autoScroll);
        }

        /// <summary>
        /// Writes the view's name into the parameter. The panel has no scroll view, so autoScroll
        /// changes nothing.
        /// </summary>
        public virtual void SelectView(DisplayBackgroundPictureView view, bool autoScroll)
        {
            ActiveParameterView.Parameter.Value = view.name;
        }
    }
}
