/*
 * Static text-file helpers that swallow every exception. Saving or deleting fails silently, and
 * loading returns null on any error.
 */
using System.IO;

namespace EvtaDor.Store
{
    public class FileUtils
    {
        #region Utils

        public static void SaveAsText(string filename, string text)
        {
            try
            {
                File.WriteAllText(filename, text);
            }
            catch
            {
            }
        }

        public static string LoadAsText(string filename)
        {
            try
            {
                return File.ReadAllText(filename);
            }
            catch
            {
                return null;
            }
        }

        public static void Delete(string filename)
        {
            try
            {
                // File.Delete does not throw for a missing file; only errors such as a locked file
                // or an invalid path reach the catch.
                File.Delete(filename);
            }
            catch
            {
            }
        }

        #endregion
    }
}
