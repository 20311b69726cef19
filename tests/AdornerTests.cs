/*
 * xUnit tests of the adorner panels that open over a parameter block: the colour, picture and
 * sound key panels, the numerical keyboard, user sounds with their waveform keys, and the rules
 * that hide a panel. xUnit creates a new AdornerTests for each test, so the constructor's
 * SceneFixture.Scene() and HideOnBlockDrag() run before every one. Each test drives the stub scene
 * with SceneFixture.Run commands such as tap, click and mouse, and with SceneFixture.Frames. It
 * then checks objects found by name, reading a key's pushed or playing state from its sprite name.
 * WriteWav makes a short sound file for the user-sound test, which deletes it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Managers;
using Model;
using Model.Project;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Views;
using Xunit;

public class AdornerTests
{
    public AdornerTests()
    {
        SceneFixture.Scene();
        AdornerManager.Instance.HideOnBlockDrag();
    }

    private static Parameter ParameterOf(string viewName)
    {
        // GameObject.Find returns the first live, active object with exactly this name, so a
        // missing or inactive block gives null, and the GetComponent call then throws a
        // NullReferenceException.
        return GameObject.Find(viewName).GetComponent<ParameterBlockView>().Parameter;
    }

    private static bool Shown(string panel)
    {
        // The stub's Instantiate names a clone after its source plus "(Clone)", and Find sees only
        // active objects that are not destroyed, so a destroyed or deactivated panel counts as not
        // shown.
        return GameObject.Find(panel + "(Clone)") != null;
    }

    private static DisplayBackgroundPictureView Key(string name)
    {
        return GameObject.Find(name).GetComponent<DisplayBackgroundPictureView>();
    }

    [Fact]
    public void ColourPanelMarksTheCurrentColourAndAKeyWritesItsIndex()
    {
        // The value is set on the model before the tap, so the panel has to read the current
        // colour when it opens: key 5 must come up with its pushed sprite.
        ParameterOf("LightParameter").Value = "5";
        SceneFixture.Run("tap LightParameter");
        Assert.Equal("RGBAdornersGreenPushed", GameObject.Find("5").GetComponent<Image>().sprite.name);

        // After key 10 is clicked, only that key keeps a pushed sprite, and key 5 goes back to its
        // plain one.
        SceneFixture.Run("click 10");

        Assert.Equal("10", ParameterOf("LightParameter").Value);
        Assert.Equal("RGBAdornersWhitePushed", GameObject.Find("10").GetComponent<Image>().sprite.name);
        Assert.Equal("RGBAdornersGreen", GameObject.Find("5").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void PicturePanelListsTheSpritesInNumberOrderAndAKeyWritesItsName()
    {
        SceneFixture.Run("tap DisplayBackgroundParameter");
        Transform content = GameObject.Find("PicturePalette(Clone)").transform.Find("Content");
        string[] names = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).name).ToArray();
        // The order is numeric: "10", "11" and "12" come after "9", where a string sort would have
        // put them right after "1".
        Assert.Equal(Enumerable.Range(1, 12).Select(n => n.ToString()), names);

        SceneFixture.Run("click 10");

        Assert.Equal("10", ParameterOf("DisplayBackgroundParameter").Value);
    }

    [Fact]
    public void SoundKeySelectsAndItsPlayButtonPlaysUntilTheEndOrUntilPressedAgain()
    {
        SceneFixture.Run("tap PlaySoundParameter");
        SceneFixture.Run("click 4");
        Assert.Equal("4", ParameterOf("PlaySoundParameter").Value);
        // Only the selected key, 4, may show a play button, so key 3's button must be inactive.
        Assert.False(Key("3").PlaybackContentButton.gameObject.activeSelf);
        DisplayBackgroundPictureView key = Key("4");

        SceneFixture.Run("click PlaySound");
        Assert.Equal("4", DisplayBackgroundPictureView.PlayingSource.clip.name);
        Assert.Equal("Stop", key.PlaybackContentButtonImage.sprite.name);
        // This waits on the real clock and then runs one frame so that the end of playback is
        // noticed; the assertion after it holds only if clip 4 ends within those 300 ms.
        Thread.Sleep(300);
        SceneFixture.Frames(1);
        Assert.Equal("Playback", key.PlaybackContentButtonImage.sprite.name);

        SceneFixture.Run("click PlaySound");
        AudioSource source = DisplayBackgroundPictureView.PlayingSource;
        Assert.True(source.isPlaying);
        // A second press while the sound plays destroys the source. Assert.False(source) goes
        // through the stub's bool conversion, which is false for a destroyed Object, and
        // PlayingSource is cleared.
        SceneFixture.Run("click PlaySound");
        Assert.False(source);
        Assert.Null(DisplayBackgroundPictureView.PlayingSource);
        Assert.Equal("Playback", key.PlaybackContentButtonImage.sprite.name);
    }

    [Fact]
    public void NumberParameterGetsTheNumericalKeyboardInsteadOfTheShownPanel()
    {
        SceneFixture.Run("tap LightParameter");
        // Tapping a number parameter while the colour panel is open closes that panel. Keys 4 and
        // 2 then type digits that join into "42".
        SceneFixture.Run("tap NumberParameter");
        Assert.False(Shown("ColorPalette"));

        SceneFixture.Run("click 4");
        SceneFixture.Run("click 2");

        Assert.Equal("42", ParameterOf("NumberParameter").Value);
    }

    [Fact]
    public void UserSoundsGetKeysToSelectPlayEditAndRemove()
    {
        Guid project = AppManager.Instance.CurrentProjectID;
        Directory.CreateDirectory(PersisterUtilities.GetUserSoundsFolder(project));
        string path = PersisterUtilities.GetUserSoundsFolder(project) + "Beep.wav";
        // There are 4000 samples at 8000 Hz, which is 0.5 s, the clip length checked below. Each
        // sample is 16384, half of the 16-bit full scale of 32768.
        WriteWav(path, 8000, Enumerable.Repeat((short)16384, 4000).ToArray());
        try
        {
            // This runs after the file is written, so Beep.wav is in the user sounds folder when
            // the keys are added; the test then finds its key as "B".
            AdornerManager.Instance.AudioAdornerKeyboard.AddUserSoundsToKeyPanel(project);
            SceneFixture.Run("tap PlaySoundParameter");
            DisplayBackgroundPictureView key = Key("B");
            Assert.True(key.userSound);
            // half the full scale: the bar reaches about a quarter of the height above the middle
            Texture2D waveform = key.DisplayBackgroundImage.sprite.texture;
            // Row 70 must fall inside the bar, drawn in BlueColor, and row 90 above it, where the
            // blue channel is full.
            Assert.Equal(Utils.Consts.BlueColor.b, waveform.GetPixel(80, 70).b);
            Assert.Equal(1f, waveform.GetPixel(80, 90).b);

            SceneFixture.Run("click B");
            Assert.Equal("B", ParameterOf("PlaySoundParameter").Value);
            SceneFixture.Run("click PlaySound");
            Assert.Equal("Beep", DisplayBackgroundPictureView.PlayingSource.clip.name);
            // The length is compared to three decimals: 4000 / 8000 = 0.5 s.
            Assert.Equal(0.5f, DisplayBackgroundPictureView.PlayingSource.clip.length, 3);

            SceneFixture.Run("click EditSound");
            Assert.NotNull(DialogManager.Instance.CurrentDialog.GetComponentInChildren<AudioRecordingPanel>());
            // EditSound opens the recording dialog for the selected key, so the microphone
            // controller must hold "B". The dialog is closed again before the sound is removed.
            Assert.Equal("B", MicrophoneController.Instance.SelectedClipName);
            DialogManager.Instance.CurrentDialog.GetComponent<DialogPanel>().CloseDialog();

            AdornerManager.Instance.AudioAdornerKeyboard.RemoveUserSound("B");
            Assert.Null(GameObject.Find("B"));
        }
        finally
        {
            // The file is deleted even when an assertion fails; the folder created above stays.
            File.Delete(path);
        }
    }

    [Fact]
    public void ReleaseOutsideThePanelHidesItOnlyFiveFramesAfterItOpened()
    {
        SceneFixture.Run("tap LightParameter");
        // A release at 900,700 right after opening leaves the panel open. Five frames later the
        // same point hides it, while the release at 5,5 does not, so the test relies on 5,5 not
        // counting as outside the panel.
        SceneFixture.Run("mouse 900 700");
        Assert.True(Shown("ColorPalette"));

        SceneFixture.Frames(5);
        SceneFixture.Run("mouse 5 5");
        Assert.True(Shown("ColorPalette"));
        SceneFixture.Run("mouse 900 700");
        Assert.False(Shown("ColorPalette"));
    }

    [Fact]
    public void ClickOnTheWebContentHidesTheShownPanel()
    {
        SceneFixture.Run("tap NumberParameter");

        // The web view's handler is called directly instead of a simulated click on the page.
        Content.TopBar.Instance.WebViewManager.OnContentClicked();

        Assert.False(Shown("NumericalKeyboard"));
    }

    [Fact]
    public void ParameterWithoutInstructionGetsTheNumericalKeyboardAndADragOpensNothing()
    {
        ParameterBlockView view = new GameObject("AdornerTestsParameter").AddComponent<ParameterBlockView>();
        // A null instruction is the case this test covers; View is set so that the parameter and
        // its block point at each other.
        view.Parameter = new Parameter(null, "1") { View = view };

        // A click that ends a drag must open nothing; only the plain tap after it shows the
        // keyboard.
        view.OnPointerClick(new PointerEventData { dragging = true });
        Assert.False(Shown("NumericalKeyboard"));
        SceneFixture.Run("tap AdornerTestsParameter");
        Assert.True(Shown("NumericalKeyboard"));
        // The stub keeps every GameObject in one static list, so this block stays findable by name
        // until it is destroyed.
        UnityEngine.Object.Destroy(view.gameObject);
    }

    [Fact]
    public void FormatAdornerIsShownAndHiddenOnItsOwn()
    {
        Assert.Null(AdornerManager.Instance.FormatAdornerRectTransform);
        AdornerManager.Instance.ShowFormatAdorner(true);
        // More than five frames pass before the release at 900,700, which is the release that
        // hides a colour panel in the test above, yet the format adorner stays until
        // ShowFormatAdorner(false).
        SceneFixture.Frames(6);
        SceneFixture.Run("mouse 900 700");
        Assert.NotNull(AdornerManager.Instance.FormatAdornerRectTransform);

        AdornerManager.Instance.ShowFormatAdorner(false);

        Assert.Null(AdornerManager.Instance.FormatAdornerRectTransform);
    }

    [Fact]
    public void SoundPanelStaysOpenWhileTheRecordingDialogIsShown()
    {
        SceneFixture.Run("tap PlaySoundParameter");
        DialogManager.Instance.DisplayAudioRecordingDialog(DialogManager.Instance.AudioDialogContainer, "C");
        // While the recording dialog is shown, HideOnBlockDrag leaves the sound panel open; once
        // the dialog is closed, the same call hides it.
        AdornerManager.Instance.HideOnBlockDrag();
        Assert.True(Shown("AudioPreview"));

        DialogManager.Instance.CurrentDialog.GetComponent<DialogPanel>().CloseDialog();
        AdornerManager.Instance.HideOnBlockDrag();

        Assert.False(Shown("AudioPreview"));
    }

    private static void WriteWav(string path, int frequency, short[] samples)
    {
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            // BinaryWriter writes these ASCII characters one byte each, giving the four-byte RIFF
            // chunk tags.
            writer.Write("RIFF".ToCharArray());
            // The RIFF size counts everything after these first 8 bytes: 36 header bytes plus the
            // data. For example, 4000 samples give 36 + 8000 = 8036.
            writer.Write(36 + samples.Length * 2);
            writer.Write("WAVEfmt ".ToCharArray());
            writer.Write(16);
            // Format 1 (PCM) and 1 channel; with 16 bits per sample, a sample frame is 2 bytes.
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(frequency);
            // The byte rate is frequency × 2 bytes for mono 16-bit audio, so 8000 Hz gives 16000
            // bytes per second, and the block align after it is 2.
            writer.Write(frequency * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write("data".ToCharArray());
            // The data chunk size is two bytes per sample, written little-endian as the WAV format
            // expects.
            writer.Write(samples.Length * 2);
            foreach (short sample in samples)
            {
                writer.Write(sample);
            }
        }
    }
}
