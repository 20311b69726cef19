// Stand-in for the ScratchExtensions library that VideoPlayerController imports; nothing of it is used, so only
// its namespace is here.
namespace ScratchExtensions
{
    internal static class Namespace
    {
    }
}
