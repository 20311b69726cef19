namespace Managers
{
    /// <summary>
    /// The platform information the Chrome app's page reports, each as base64-encoded JSON.
    /// </summary>
    public static class ChromeAppManager
    {
        public static string PlatformInfoBase64Json { get; set; }
        public static string PlatformInfoCpuBase64Json { get; set; }
        public static string PlatformInfoMemoryBase64Json { get; set; }
        public static string PlatformInfoLanguageBase64Json { get; set; }
    }
}
