/*
 * Plain property holders pairing a name with a string or object value, and a date with a typed
 * value; they hold no logic.
 */
using System;

namespace EvtaDor.Others {

  public class NameValue
  {
    public string Name { get; set; }
    public string Value{ get; set; }
  }

  public class NameValueObj
  {
    public string Name { get; set; }
    public object Value { get; set; }
  }


  public class DateTimeToValue<T>
  {
    public DateTime Date { get; set; }
    public T Value { get; set; }
  }

}
