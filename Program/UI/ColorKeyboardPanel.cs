/*
 * Offers eleven color buttons for a parameter and writes the chosen button's index, as text, into
 * the parameter's value. Init loads a normal and a pushed sprite for each color into two parallel
 * lists and creates one button per color. buttonImages maps each button to its Image so the
 * sprites can be swapped. Showing the panel marks the button matching the current value as pushed,
 * clicking sets the value and moves the pushed mark, and hiding always succeeds.
 */
using System.Collections.Generic;
using Managers;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Views;
namespace UI
{
    public class ColorKeyboardPanel : InputPanel
    {
        public GameObject ButtonPrefab;

        public Transform Content;

        /// <summary>
        /// Parallel lists: position i holds the normal and pushed sprites of the same color. For
        /// white the pushed sprite is added first, but each still lands at position 10 in its own
        /// list.
        /// </summary>
        private List<Sprite> normalColors = new List<Sprite>();
        private List<Sprite> pushedColors = new List<Sprite>();
        private Dictionary<Button, Image> buttonImages = new Dictionary<Button, Image>();

        public void Init()
        {
            //add the 11 colors to the lists
            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersBlack"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersBlackPushed"));

            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersMagenta"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersMagentaPushed"));

            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersPurple"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersPurplePushed"));

            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersDarkBlue"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersDarkBluePushed"));

            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersCyan"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersCyanPushed"));

            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersGreen"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersGreenPushed"));


            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersLimeGreen"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersLimeGreenPushed"));

            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersYellow"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersYellowPushed"));


            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersOrange"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersOrangePushed"));

            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersRed"));
            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersRedPushed"));

            pushedColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersWhitePushed"));
            normalColors.Add(ApplicationSpriteManager.Instance.Load("RGBAdornersWhite"));


            //instantiate one button for each of the colors
            for (int index = 0; index < normalColors.Count; index++)
            {
                GameObject element = Instantiate(ButtonPrefab);

                Button button = element.GetComponent<Button>();

                Image img = element.GetComponent<Image>();

                buttonImages.Add(button, img);
                // With worldPositionStays false, the button keeps its prefab-local layout values
                // under Content.
                element.transform.SetParent(Content, false);
                img.sprite = normalColors[index];

                // Buttons are named and labeled 0 to 10 with no leading zero; that name is the
                // value later stored in the parameter.
                button.GetComponentInChildren<Text>().text = index.ToString("0");
                button.name = index.ToString("0");

                // The delegate captures this iteration's button, so each listener reports its own
                // button.
                button.onClick.AddListener(delegate { ButtonClicked(button); });
            }
        }

        /// <summary>
        /// Stores the button's name, for example "4", as the parameter value of the view the panel
        /// was last shown for. It then walks buttonImages with a counter, giving the clicked button
        /// the pushed sprite at that position and every other button its normal sprite.
        /// </summary>
        public void ButtonClicked(Button buttonSelected)
        {
            ActiveParameterView.Parameter.Value = buttonSelected.name;

            int counter = 0;
            foreach (KeyValuePair<Button, Image> buttonPreview in buttonImages)
            {
                buttonPreview.Value.sprite = buttonPreview.Key == buttonSelected ? pushedColors[counter] : normalColors[counter];
                counter++;
            }
        }

        public override void ShowPanel(ParameterBlockView parameterView)
        {
            base.ShowPanel(parameterView);

            //update the button colors so only the selected one is checked
            int counter = 0;
            foreach (KeyValuePair<Button, Image> buttonPreview in buttonImages)
            {
                // The Image's name equals the button's name because both sit on the same
                // GameObject, so a value of "4" pushes the button named "4".
                buttonPreview.Value.sprite = ActiveParameterView.Parameter.Value == buttonPreview.Value.name ? pushedColors[counter] : normalColors[counter];
                counter++;
            }
        }

        public override bool HidePanel()
        {
            // The base result is ignored and true is returned, so AdornerManager always switches
            // away from this panel; clearing ActiveParameterView detaches the panel from its
            // parameter.
            base.HidePanel();
            ActiveParameterView = null;
            return true;
        }
    }
}
