/*
 * Static helpers to test whether a directory exists and to create it, including any missing parent
 * directories.
 */
using System.IO;

namespace EvtaDor.Store
{
    public class DirUtils02
    {
        public static bool Exists(string dir)
        {
            return Directory.Exists(dir);
        }

        public static void Create(string dir)
        {
            Directory.CreateDirectory(dir);
        }
    }
}
