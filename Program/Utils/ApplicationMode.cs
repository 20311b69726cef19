/*
 * Names the app's two modes: the project lobby and programming.
 */
namespace Utils
{
    public enum ApplicationMode
    {
        Lobby,
        Programming
    }
}
