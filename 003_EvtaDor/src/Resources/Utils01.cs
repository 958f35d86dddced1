/*
 * Helpers that build WPF images from files or embedded resources, list embedded resource names and
 * let the dispatcher run pending work.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Media.Imaging;
using System.Resources;

namespace EvtaDor.Resources
{
    public class Utils01
    {
        public static BitmapImage LoadImage(params string[] pathAndName)
        {
            return new BitmapImage (new Uri (Path.Combine (pathAndName), UriKind.RelativeOrAbsolute));
        }


        public static BitmapFrame ResourceToImage(Assembly assembly, params string[] pathsAndName)
        {
            // Joins the parts with dots into a manifest resource name, so 'App', 'Img', 'a.png'
            // gives 'App.Img.a.png'; a null assembly means the one calling this method.
            StringBuilder sb = new StringBuilder();
            foreach (string p in pathsAndName) {
                if (sb.Length > 0) {
                    sb.Append(".");
                }
                sb.Append(p);
            }

            if (assembly == null) {
                assembly = Assembly.GetCallingAssembly();
            }

            using (Stream resoSt = assembly.GetManifestResourceStream(sb.ToString())) {
                // OnLoad decodes the whole image here, so the frame stays usable after the stream
                // is disposed.
                return BitmapFrame.Create(resoSt, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
        }       // of public static BitmapFrame ResourceToImage...


        public static void DoEevent()
        {
            // Invoking an empty action at Background priority waits until the dispatcher has run
            // queued work of higher priority, such as rendering.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(delegate { }));
        }

        public static string[] GetResourceFilesNames(string directory, string extension, Assembly assembly = null)
        {
            if (assembly == null) {
                assembly = Assembly.GetCallingAssembly();
            }

            // Strips the directory and the one separator after it, so directory 'App.Texts' turns
            // 'App.Texts.cs.txt' into 'cs.txt'; a null extension keeps every match.
            return assembly.GetManifestResourceNames()
                .Where(r => r.StartsWith(directory)).Where(r => extension == null || r.EndsWith(extension))
                .Select(r => r.Substring(directory.Length + 1))
                .ToArray();
        }

    }   // of class Utils01

}
