/*
 * Assembles the adorner objects in dependency order. Components are added and their fields wired
 * first, and AsPrefab then turns the finished objects into the prefabs the managers hold. The
 * AdornerManager is switched on only after all its panel prefab fields are set, and the block
 * parameter views come last.
 */
using Managers;
using Model;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Views;

public static partial class Scene
{
    // The AdornerManager with its five panel prefabs (400x300 at the screen's corner), the dialogs, the microphone,
    // the selection highlight and one block parameter view per kind of parameter.
    static void BuildAdorners()
    {
        T Panel<T>(string name) where T : Component
        {
            GameObject panel = new GameObject(name);
            panel.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 300);
            return panel.AddComponent<T>();
        }

        GameObject mic = new GameObject("MicrophoneController");
        // DrawWaveform sits on the same object and is linked into the controller; DrawWaveform in
        // turn reaches back through MicrophoneController.Instance for the sound clip.
        mic.AddComponent<MicrophoneController>().DrawWaveform = mic.AddComponent<DrawWaveform>();
        new GameObject("SelectionHighlighter").AddComponent<SelectionHighlighter>();

        DialogManager dialogs = new GameObject("DialogManager").AddComponent<DialogManager>();
        dialogs.AudioDialogContainer = Child(dialogs.gameObject, "AudioDialogContainer");
        dialogs.ConnectionDialogPrefab = Panel<DialogPanel>("ConnectionDialog").gameObject.AsPrefab();
        DialogPanel audioDialog = Panel<DialogPanel>("AudioRecordingDialog");
        // The recording panel is nested under the dialog object before that object becomes the
        // prefab.
        Child(audioDialog.gameObject, "AudioRecordingPanel").AddComponent<AudioRecordingPanel>();
        dialogs.AudioRecordingDialogPrefab = audioDialog.gameObject.AsPrefab();

        // the key prefab of the picture and sound panels
        GameObject key = new GameObject("DisplayPicture");
        DisplayBackgroundPictureView view = key.AddComponent<DisplayBackgroundPictureView>();
        view.InteractionButton = key.AddComponent<Button>();
        view.DisplayBackgroundImage = key.AddComponent<Image>();
        view.Mirror = Child(key, "Mirror").AddComponent<Image>();
        view.ImageText = Child(key, "Text").AddComponent<Text>();
        GameObject play = Child(key, "PlaySound");
        view.PlaybackContentButton = play.AddComponent<Button>();
        view.PlaybackContentButtonImage = play.AddComponent<Image>();
        view.EditContentButton = Child(key, "EditSound").AddComponent<Button>();
        // These are the sprites the key swaps between for playback and stop, by the same names
        // CaptureToolPreviewDialog loads.
        view.PlaybackButton = ApplicationSpriteManager.Instance.Load("Playback");
        view.StopButton = ApplicationSpriteManager.Instance.Load("Stop");
        // Made a prefab only once every child and field is set, because PictureAdornerPanel.Init
        // fills Mirror and ImageText and destroys EditContentButton and PlaybackContentButton on
        // each copy.
        RectTransform keyPrefab = key.AsPrefab().GetComponent<RectTransform>();

        // inactive until its fields are set, for its Awake
        GameObject managerObject = new GameObject("AdornerManager");
        managerObject.SetActive(false);
        AdornerManager manager = managerObject.AddComponent<AdornerManager>();

        NumericalKeyboardPanel numbers = Panel<NumericalKeyboardPanel>("NumericalKeyboard");
        // Ten buttons named "0" to "9", since NumericalKeyboardPanel's Awake uses each button's
        // name as the digit it types.
        for (int digit = 0; digit < 10; digit++) Child(numbers.gameObject, digit.ToString()).AddComponent<Button>();
        manager.NumericalKeyboardPrefab = numbers.gameObject.AsPrefab();

        PictureAdornerPanel pictures = Panel<PictureAdornerPanel>("PicturePalette");
        // PictureAdornerPanel.Init instantiates this key under Content once per sprite.
        pictures.DisplayPicture = keyPrefab;
        pictures.Content = Child(pictures.gameObject, "Content").transform;
        manager.PicturePalettePrefab = pictures.gameObject.AsPrefab();

        AudioPreviewAdornerPanel sounds = Panel<AudioPreviewAdornerPanel>("AudioPreview");
        sounds.DisplayPicture = keyPrefab;
        sounds.Content = Child(sounds.gameObject, "Content").transform;
        sounds.overlay = Child(sounds.gameObject, "Overlay");
        manager.AudioPreviewPrefab = sounds.gameObject.AsPrefab();

        ColorKeyboardPanel colors = Panel<ColorKeyboardPanel>("ColorPalette");
        colors.Content = Child(colors.gameObject, "Content").transform;
        GameObject colorButton = new GameObject("ColorButton");
        colorButton.AddComponent<Button>();
        colorButton.AddComponent<Image>();
        Child(colorButton, "Text").AddComponent<Text>();
        colors.ButtonPrefab = colorButton.AsPrefab();
        manager.ColorPalettePrefab = colors.gameObject.AsPrefab();

        manager.FormatAdornerPrefab = Panel<FormatAdorner>("FormatAdorner").gameObject.AsPrefab();
        managerObject.SetActive(true);

        // Links both ways, the view's Parameter and the parameter's View, so a tap on the view
        // reaches AdornerManager.ShowAdornerBasedOnParameter with this parameter.
        void BlockParameter(string name, InstructionType type, string value)
        {
            ParameterBlockView block = new GameObject(name).AddComponent<ParameterBlockView>();
            block.Parameter = new Parameter(new Instruction(new InstructionTypeDefinition(type)), value);
            block.Parameter.View = block;
        }

        // The tap command finds these views by their object names; the values are the parameters'
        // starting values.
        BlockParameter("LightParameter", InstructionType.Light, "0");
        BlockParameter("PlaySoundParameter", InstructionType.PlaySound, "1");
        BlockParameter("DisplayBackgroundParameter", InstructionType.DisplayBackground, "1");
        BlockParameter("NumberParameter", InstructionType.Wait, "1");
    }
}
