/*
 * Wrap a WPF Color in a new SolidColorBrush; GetByColor only forwards, so every call returns a
 * fresh brush.
 */
using System.Windows.Media;

namespace EvtaDor.Graphics
{
  public class Brushes
  {
    public static Brush GetSolidColorBrush(Color color)
    {
      return new SolidColorBrush(color);
    }
  }

  public class SolidColorBrushes
  {
    public static Brush GetByColor(Color color)
    {
      return Brushes.GetSolidColorBrush(color);
    }
  }
}
