/*
 * Static file helpers for whole-text and line-based reading and writing, plus stream, existence
 * and delete wrappers. The text and line methods swallow exceptions, and failed loads return null.
 * The stream, Exists and Delete methods let exceptions reach the caller.
 */
using System.IO;

namespace EvtaDor.Store
{
    public class FileUtils02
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

        public static void SaveAsLines(string filename, string[] text)
        {
            try
            {
                // WriteAllLines ends every line, including the last one, with a newline.
                File.WriteAllLines(filename, text);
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

        public static string[] LoadAsLines(string filename)
        {
            try
            {
                return File.ReadAllLines(filename);
            }
            catch
            {
                return null;
            }
        }

        public static Stream OpenRead(string path)
        {
            // The caller owns the returned stream and must dispose it.
            return File.OpenRead(path);
        }

        public static Stream OpenWrite(string path)
        {
            // OpenWrite does not truncate, so writing shorter content leaves the old bytes at the
            // end of the file.
            return File.OpenWrite(path);
        }

        public static bool Exists(string path)
        {
            return File.Exists(path);
        }

        public static void Delete(string path)
        {
            File.Delete(path);
        }

        #endregion

    }
}
