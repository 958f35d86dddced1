/*
 * Static wrappers that test for a directory and create it. Creating an existing directory does
 * nothing.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;

namespace EvtaDor.Store
{
    public class DirUtils
    {
        public static bool Exists(string dir)
        {
            return System.IO.Directory.Exists(dir);
        }

        public static void Create(string dir)
        {
            System.IO.Directory.CreateDirectory(dir);
        }
    }
}
