/*
 * Kinds of adorner: numeric keyboard, picture, audio preview, color and format.
 */
namespace UI
{
    public enum AdornerType
    {
        NumericalKeyboard,
        Picture,
        AudioPreview,
        Color,
        Format
    }
}
