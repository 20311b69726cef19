/*
 * Passes existence checks, copies and whole-file text reads straight to System.IO.File with the
 * same arguments.
 */
using System.Text;

namespace IOUtil
{
    /// <summary>
    /// File access for the app, over System.IO.
    /// </summary>
    public static class File
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static void Copy(string sourceFileName, string destFileName)
        {
            // Copy has no overwrite flag, so System.IO throws when the destination file already
            // exists.
            System.IO.File.Copy(sourceFileName, destFileName);
        }

        public static string ReadAllText(string path, Encoding encoding)
        {
            return System.IO.File.ReadAllText(path, encoding);
        }
    }
}
