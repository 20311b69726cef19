/*
 * Builds one instance of each input panel (numerical keyboard, picture palette, audio preview,
 * color keyboard, format adorner) and keeps them in a dictionary keyed by adorner type, with at
 * most one tracked as shown. A parameter click goes through ShowAdornerBasedOnParameter, which
 * picks a panel from the parameter's instruction type and hands it the parameter's view. The
 * format adorner is shown or hidden by its own call. Every switch goes through
 * CurrentlyShownPanel, whose setter asks the old panel to hide and keeps it if the panel refuses.
 * Each frame, Update closes the tracked panel after a touch or mouse release outside it.
 */
using Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using Utils;
using Model;
using System.Collections.Generic;
namespace UI
{
    // singleton class, initialized in the editor and set to static instance in Start()
    public class AdornerManager : BaseUIElement
    {
        /// <summary>
        /// Set in Start, so code that runs before this component's Start sees null.
        /// </summary>
        public static AdornerManager Instance;
        [Header("Assignments in Editor")]
        public GameObject NumericalKeyboardPrefab;
        public GameObject PicturePalettePrefab;
        public GameObject AudioPreviewPrefab;
        public GameObject ColorPalettePrefab;
        public GameObject FormatAdornerPrefab;

        public AudioPreviewAdornerPanel AudioAdornerKeyboard;

        /// <summary>
        /// Filled by InitializeFromAwake; every lookup below uses the indexer, which throws
        /// KeyNotFoundException for a type that was never added.
        /// </summary>
        private Dictionary<AdornerType, InputPanel> adorners = new Dictionary<AdornerType, InputPanel>();

        private InputPanel currentlyShownPanel;
        /// <summary>
        /// When a different panel, or null, is assigned while one is tracked, the old panel's
        /// HidePanel decides: if it returns false, the old panel stays tracked and the assignment
        /// is dropped. Assigning the same panel again, or any panel while nothing is tracked, is
        /// stored directly without a hide call.
        /// </summary>
        private InputPanel CurrentlyShownPanel
        {
            get { return currentlyShownPanel; }
            set
            {
                if (currentlyShownPanel)
                {
                    if (!value || currentlyShownPanel != value)
                    {
                        if (currentlyShownPanel.HidePanel())
                        {
                            currentlyShownPanel = value;
                        }
                        return;
                    }
                }

                currentlyShownPanel = value;
            }
        }

        //declare the return value as a rect transform to avoid working with component
        public RectTransform FormatAdornerRectTransform
        {
            get
            {
                // Throws if read before InitializeFromAwake has registered the format adorner.
                InputPanel formatAdorner = adorners[AdornerType.Format];

                //only return the formatAdorner if it is active
                return formatAdorner.Hidden ? null : formatAdorner.GetComponent<RectTransform>();
            }

        }

        void Start()
        {
            // Publishes this component as the shared instance used by other code.
            Instance = this;

            //deactivate all panels until they are needed
            foreach (KeyValuePair<AdornerType, InputPanel> adorner in adorners)
            {
                adorner.Value.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Builds the five panels from their prefabs and registers each under its type; a second
        /// run would throw from Dictionary.Add on the first duplicate key. The picture and audio
        /// sprite lists are sorted in place before Init, so the lists held by
        /// ApplicationSpriteManager keep that order afterwards.
        /// </summary>
        public override void InitializeFromAwake()
        {
            NumericalKeyboardPanel numericalKeyboardPanel = InitializeElement(NumericalKeyboardPrefab).GetComponent<NumericalKeyboardPanel>();
            adorners.Add(AdornerType.NumericalKeyboard, numericalKeyboardPanel);

            PictureAdornerPanel picturePalette = InitializeElement(PicturePalettePrefab).GetComponent<PictureAdornerPanel>();
            ApplicationSpriteManager.Instance.DisplayPaneSpriteManager.sprites.Sort(CompareSpriteWithZeroPadding);
            picturePalette.Init(ApplicationSpriteManager.Instance.DisplayPaneSpriteManager.sprites, true);
            adorners.Add(AdornerType.Picture, picturePalette);

            AudioAdornerKeyboard = InitializeElement(AudioPreviewPrefab).GetComponent<AudioPreviewAdornerPanel>();
            ApplicationSpriteManager.Instance.AudioPaneSpriteManager.sprites.Sort(CompareSpriteWithZeroPadding);
            AudioAdornerKeyboard.Init(ApplicationSpriteManager.Instance.AudioPaneSpriteManager.sprites, true);
            adorners.Add(AdornerType.AudioPreview, AudioAdornerKeyboard);

            ColorKeyboardPanel colorKeyboardPanel = InitializeElement(ColorPalettePrefab).GetComponent<ColorKeyboardPanel>();
            colorKeyboardPanel.Init();
            adorners.Add(AdornerType.Color, colorKeyboardPanel);

            FormatAdorner formatAdorner = InitializeElement(FormatAdornerPrefab).GetComponent<FormatAdorner>();
            formatAdorner.Init();
            adorners.Add(AdornerType.Format, formatAdorner);
        }

        /// <summary>
        /// Left-pads names to two characters with '0' so one-digit names sort before two-digit
        /// ones: "3" against "10" compares "03" with "10", so 3 comes first. Names of two or more
        /// characters are compared unchanged.
        /// </summary>
        private static int CompareSpriteWithZeroPadding(Sprite x, Sprite y)
        {
            return x.name.PadLeft(2, '0').CompareTo(y.name.PadLeft(2, '0'));
        }

        /// <summary>
        /// Show or hide the format adorner independently of any view elements
        /// </summary>
        /// <param name="show">if TRUE, format adorner is shown, otherwise it is hidden</param>
        public void ShowFormatAdorner(bool show)
        {
            if (show)
            {
                CurrentlyShownPanel = adorners[AdornerType.Format];
                adorners[AdornerType.Format].ShowPanel(null);
            }
            else
            {
                //only hide the panel if it is still shown
                if (CurrentlyShownPanel == adorners[AdornerType.Format])
                {
                    // Going through the setter runs the format adorner's HidePanel; if that
                    // refuses, the adorner stays tracked.
                    CurrentlyShownPanel = null;
                }
            }
        }

        /// <summary>
        /// Only a pointer event that is not part of a drag opens a panel; anything else is logged
        /// as an error. Light instructions get the color keyboard, PlaySound the audio preview,
        /// DisplayBackground the picture palette, and every other instruction, or a parameter with
        /// no instruction, the numerical keyboard.
        /// </summary>
        public void ShowAdornerBasedOnParameter(BaseEventData eventData, Model.Parameter parameterModel)
        {
            var evData = eventData as PointerEventData;
            if (evData != null && !evData.dragging)
            {
                if (parameterModel.Instruction != null)
                {
                    switch (parameterModel.Instruction.InstructionTypeDefinition.InstructionType)
                    {
                        case InstructionType.Light:
                            ShowPanelOfType(AdornerType.Color, parameterModel);

                            break;

                        case InstructionType.PlaySound:
                            ShowPanelOfType(AdornerType.AudioPreview, parameterModel);
                            break;

                        case InstructionType.DisplayBackground:
                            ShowPanelOfType(AdornerType.Picture, parameterModel);
                            break;

                        default:
                            ShowPanelOfType(AdornerType.NumericalKeyboard, parameterModel);
                            break;
                    }
                }
                else
                {
                    ShowPanelOfType(AdornerType.NumericalKeyboard, parameterModel);
                }
            }
            else
            {
                Debug.LogError("[AdornerManager] Shouldn't try to Show Adorner here");
            }
        }

        /// <summary>
        /// The setter runs first, so the previous panel is asked to hide before the new one is
        /// shown with the parameter's view.
        /// </summary>
        private void ShowPanelOfType(AdornerType type, Model.Parameter parameterModel)
        {
            CurrentlyShownPanel = adorners[type];
            adorners[type].ShowPanel(parameterModel.View);
        }

        /// <summary>
        /// this handles the hiding of the adorner as soon as the user clicks somewhere outside of the active adorner
        /// </summary>
        protected virtual void Update()
        {
            if (CurrentlyShownPanel && CurrentlyShownPanel.CloseOnMouseClickOutside)
            {
                //5 frame delay after a new show request. touchscreens will stay pressed until the finger is lifted off
                if (!CurrentlyShownPanel.Hidden &&
                    CurrentlyShownPanel.LastShowRequestFrameCount + 5 < Time.frameCount)
                {
                    // Stationary is the default, so a frame with neither a touch nor a mouse
                    // release leaves the panel open. Worked example of the frame guard above: a
                    // panel shown on frame 100 can first close on frame 106.
                    TouchPhase phase = TouchPhase.Stationary;
                    Vector2 position = Vector2.zero;

                    // A touch takes precedence over the mouse, and only the first touch is read.
                    if (Input.touchCount > 0)
                    {
                        Touch touch = Input.GetTouch(0);
                        phase = touch.phase;
                        position = touch.position;
                    }
                    else if (Input.mousePresent && Input.GetMouseButtonUp(0))
                    {
                        // This branch is reached only when the button was released this frame, so
                        // the result here is Ended.
                        phase = Input.GetMouseButtonUp(0) ? TouchPhase.Ended : TouchPhase.Moved;
                        position = Input.mousePosition;
                    }

                    // Closing needs a release whose screen position lies outside the panel, as
                    // tested by ContainsPoint.
                    if (phase == TouchPhase.Ended && !CurrentlyShownPanel.ContainsPoint(position))
                    {
                        HideOnBlockDrag();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the tracked panel through the setter, so the panel's own HidePanel decides
        /// whether it actually closes.
        /// </summary>
        public void HideOnBlockDrag()
        {
            if (CurrentlyShownPanel)
            {
                CurrentlyShownPanel = null;
            }
        }
    }
}
