using System.Windows;

namespace Commun
{
    /// <summary>
    /// Commun on its own: opens the Commun window.
    /// </summary>
    public partial class App : Application
    {
    }
}
