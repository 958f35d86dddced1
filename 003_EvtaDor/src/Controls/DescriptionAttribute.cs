using System;
using System.Reflection;

namespace EvtaDor.Controls
{
  /// <summary>
  /// Text of an enum member: Name is shown, Description is added in brackets where it is set.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)]
  public class DescriptionAttribute : Attribute
  {
    public string Name { get; set; }
    public string Description { get; set; }
  }

  public class AttributesUtils
  {
    /// <summary>
    /// The DescriptionAttribute of an enum member, or null where the member has none.
    /// </summary>
    public static DescriptionAttribute GetDescriptionAttribute<T>(T value)
    {
      FieldInfo fi = value.GetType().GetField(value.ToString());
      return fi == null ? null : fi.GetCustomAttribute<DescriptionAttribute>();
    }
  }
}
