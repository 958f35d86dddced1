using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.Text;

namespace Tests
{
  /// <summary>
  /// WPF and Windows Forms do not run on Linux, but the JIT must resolve their types to compile a
  /// method that calls them on a path the tests do not take (a message box in a catch, say). This
  /// loads the reference assemblies that the build copies beside the tests, with the name of their
  /// ReferenceAssemblyAttribute changed so that the runtime accepts them; their bodies only throw.
  /// They get a context of their own, as WindowsBase also stands, older, in the base framework.
  /// </summary>
  internal class WindowsDesktopResolver : AssemblyLoadContext
  {
    static readonly WindowsDesktopResolver context = new WindowsDesktopResolver();

    [ModuleInitializer]
    internal static void Init()
    {
      Default.Resolving += (defaultContext, name) => File.Exists(PathOf(name)) ? context.LoadFromAssemblyName(name) : null;
    }

    static string PathOf(AssemblyName name)
    {
      return Path.Combine(AppContext.BaseDirectory, "windowsdesktop", name.Name + ".dll");
    }

    protected override Assembly Load(AssemblyName name)
    {
      string path = PathOf(name);
      if (!File.Exists(path))
        return null;
      byte[] image = File.ReadAllBytes(path);
      byte[] mark = Encoding.ASCII.GetBytes("ReferenceAssemblyAttribute\0");
      int at = image.AsSpan().IndexOf(mark);
      if (at >= 0)
        image[at + mark.Length - 2] = (byte)'X';
      return LoadFromStream(new MemoryStream(image));
    }
  }
}
