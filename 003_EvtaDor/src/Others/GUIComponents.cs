/*
 * Searches a WPF visual tree for descendants, either every one of a given type or the first one
 * with a given Name. Both walk depth first through VisualTreeHelper; the name search also falls
 * back to the Content of a Window, UserControl or GroupBox that has no visual children.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace EvtaDor.Others
{
  public class GUIComponents
  {
    /// <summary>
    /// Lazily yields every descendant of type T in depth-first pre-order, a child before its own
    /// children; depObj itself is never yielded, and null yields nothing.
    /// </summary>
    public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj)
              where T : DependencyObject
    {
      if (depObj != null)
      {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
        {
          DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
          if (child != null && child is T)
          {
            yield return (T)child;
          }

          foreach (T childOfChild in FindVisualChildren<T>(child))
          {
            yield return childOfChild;
          }
        }
      }
    }

    public static T FindVisualChildByName<T>(DependencyObject parent, string name) where T : DependencyObject
    {
      // A node with no visual children is searched through its Content instead; only Window,
      // UserControl and GroupBox are handled this way, any other such node gives null.
      if (VisualTreeHelper.GetChildrenCount(parent) == 0)
      {
        if (parent is Window)
        {
          DependencyObject wd = (DependencyObject)((Window)parent).Content;
          string wdName = (wd.GetValue(FrameworkElement.NameProperty) as string);
          if (wdName == name)
          {
            return wd as T;
          }
          else
          {
            T wdT = FindVisualChildByName<T>(wd, name);
            if (wdT != null)
              return wdT;
            else
            {
              return null;
            }
          }
        }
        else if (parent is UserControl)
        {
          DependencyObject wd = (DependencyObject)((UserControl)parent).Content;
          string wdName = (wd.GetValue(FrameworkElement.NameProperty) as string);
          if (wdName == name)
          {
            return wd as T;
          }
          else
          {
            T wdT = FindVisualChildByName<T>(wd, name);
            if (wdT != null)
              return wdT;
            else
            {
              return null;
            }
          }
        }
        else if (parent is GroupBox)
        {
          DependencyObject wd = (DependencyObject)((GroupBox)parent).Content;
          string wdName = (wd.GetValue(FrameworkElement.NameProperty) as string);
          if (wdName == name)
          {
            return wd as T;
          }
          else
          {
            T wdT = FindVisualChildByName<T>(wd, name);
            if (wdT != null)
              return wdT;
            else
            {
              return null;
            }
          }
        }
        else
        {
          return null;
        }
      }
      else
      {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
          DependencyObject child = VisualTreeHelper.GetChild(parent, i);
          string childName = child.GetValue(FrameworkElement.NameProperty) as string;

          // Names are compared exactly and case-sensitively. The first element with a matching
          // Name ends the search; if it is not a T, the cast gives null and later siblings are not
          // tried.
          if (childName == name)
          {
            return child as T;
          }
          else
          {
            T childOfChild = FindVisualChildByName<T>(child, name);
            if (childOfChild != null)
              return childOfChild;
          }
        }

        return null;
      }
    }

  }
}
