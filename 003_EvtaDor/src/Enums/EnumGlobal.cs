using System.Collections.Generic;
using EvtaDor.Enum;

namespace EvtaDor.Enums
{
    public class EnumGlobal
    {
        /// <summary>
        /// Each member of the enum T with its text ("Name(Description)", or the member name where
        /// it has no DescriptionAttribute).
        /// </summary>
        public static List<KeyValuePair<T, string>> GetItems<T>()
        {
            List<KeyValuePair<T, string>> items = new List<KeyValuePair<T, string>>();
            foreach (T t in Enum01.GetEnumValues<T>())
                items.Add(new KeyValuePair<T, string>(t, Enum01.EnumToString(t) ?? t.ToString()));
            return items;
        }
    }
}
