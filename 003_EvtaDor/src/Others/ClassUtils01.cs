/*
 * Returns the item-th object of type T in a list, counting from zero over matching objects only,
 * or default(T) if there are fewer matches.
 */
using System.Collections.Generic;

namespace EvtaDor.Others
{
  public class ClassUtils01
  {

    public static T GetClassFromList<T>(List<object> list, int item = 0)
    {
      foreach (object o in list)
      {
        if (o is T)
        {
          item--;
          if (item < 0)
          {
            return (T)o;
          }
        }
      }
      return default(T);
    }
  }
}
