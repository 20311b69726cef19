namespace UI
{
    public class FormatAdorner : InputPanel
    {
        /// <summary>
        /// The web content shows and hides the format adorner (ShowFormatAdorner), so a click
        /// outside of it does not close it.
        /// </summary>
        public void Init()
        {
            CloseOnMouseClickOutside = false;
        }
    }
}
