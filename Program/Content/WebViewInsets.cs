namespace Content
{
    /// <summary>
    /// The web view's rectangle on screen, in pixels from the bottom left corner.
    /// </summary>
    public struct WebViewInsets
    {
        public int Left;
        public int Bottom;
        public int Width;
        public int Height;
    }
}
