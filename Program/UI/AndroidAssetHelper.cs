using System.Text;

namespace UI
{
    public static class AndroidAssetHelper
    {
        // Here the assets are plain files.
        public static string ReadFile(string path)
        {
            return IOUtil.File.ReadAllText(path, Encoding.UTF8);
        }
    }
}
