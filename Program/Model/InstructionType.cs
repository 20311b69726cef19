/*
 * Kinds of instruction: light, sound, background, motor and wait.
 */
namespace Model
{
    public enum InstructionType
    {
        Light,
        PlaySound,
        DisplayBackground,
        Motor,
        Wait
    }
}
