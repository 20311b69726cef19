/*
 * Lazily created singleton that answers one question: whether the web view configuration has
 * finished loading and produced a result.
 */
namespace Managers
{
    /// <summary>
    /// Tells whether the web view configuration has been read.
    /// </summary>
    public class ConfigurationManager
    {
        private static ConfigurationManager instance;

        public static ConfigurationManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ConfigurationManager();
                }
                return instance;
            }
        }

        public bool ConfigurationRequestComplete
        {
            // Both conditions are needed, because a finished load that left CurrentConfiguration
            // null still counts as incomplete.
            get { return !WebViewConfigurationController.LoadingConfiguration && WebViewConfigurationController.CurrentConfiguration != null; }
        }
    }
}
