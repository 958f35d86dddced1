/*
 * Helpers that turn enum types into value lists, display strings and WPF ComboBox items, and back
 * again. Values come from reflection over an enum's public static literal fields. Display text
 * comes either from a Description attribute's Name and Description or from a caller-supplied
 * string delegate. There are two ComboBox styles: Enum02<T> fills ItemsSource with an
 * EnumComboBox<T> array and selects by index, while EnumComboToFromBox fills Items with
 * DataItem<T> wrappers. A box filled by one style must be read by the same style, because each
 * casts to its own item type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using EvtaDor.Controls;
using EvtaDor.Enums;

namespace EvtaDor.Enum
{
    public class Enum02
    {
        /// <summary>
        /// 27.10.2015 Preklop namesto T
        /// </summary>
        /// <param name="enumStr">Zadani retezec</param>
        public static T Parse<T>(string enumStr)
        {
            // Enum.Parse needs an exact member name or a numeric string; any other name throws.
            return (T)System.Enum.Parse(typeof(T), enumStr);
        }


    }
    public class Enum01
    {

        public static void SetEnumValue<T>(T t1, T t2)
        {
        }
        public static T[] GetEnumValues<T>()
        {
            var enumType = typeof(T);
            // The enum check comes first, so a non-enum T fails here rather than inside the
            // reflection query.
            if (!enumType.IsEnum) throw new ArgumentException("Type '" + enumType.Name + "' is not an enum");
            // Only static literal fields are returned, so the instance backing field of the enum
            // is excluded; every named member appears, including members that share a numeric
            // value.
            return enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public).Where(field => field.IsLiteral).Select(field => (T)field.GetValue(null)).ToArray();

        }
        public static string EnumToString<T>(T value)
        {
            // The value's ToString name is looked up as a field, so value must be a single named
            // member rather than a combined flag or an unnamed number.
            System.Reflection.FieldInfo fi = value.GetType().GetRuntimeField(value.ToString());

            // Uses the Description attribute from EvtaDor.Controls.
            DescriptionAttribute attribute = (DescriptionAttribute)fi.GetCustomAttributes(typeof(DescriptionAttribute)).SingleOrDefault();
            // A null result marks a member with no attribute; EnumToStrings relies on this to drop
            // such members.
            if (attribute == null) return null;
            // For example, Name "Error(Server)" with no Description gives "Error(Server)"; with
            // Description "x" it gives "Error(Server)(x)", with no space before the bracket.
            return attribute.Name + (String.IsNullOrWhiteSpace(attribute.Description) ? String.Empty : "(" + attribute.Description + ")");
        }
        public static string[] EnumToStrings<T>()
        {
            // For EnumValidationState this yields 16 strings, because None and DataOK carry no
            // attribute.
            var query =
            from t in GetEnumValues<T>()                        //  Kazdy znazornen enumeraci
            let vval = new { a = t, b = EnumToString(t) }       //  Enumerace a jiz existujici text                   
            where vval.b != null
            select vval.b;
            return query.ToArray();
        }

        /// <summary>
        /// Compares each member's display text with value and returns the first match; when nothing
        /// matches it returns default(T), which is the same as a real zero member such as None.
        /// </summary>
        public static T StringToEnum<T>(string value)
        {
            foreach (var t in GetEnumValues<T>())
            {
                if (EnumToString(t) == value)
                {
                    return t;
                }
            }
            return default(T);
        }

        public static T EnumStrToEnum<T>(string value)
        {
            return (T)System.Enum.Parse(typeof(T), value);
        }
    }

    public class EnumComboBox<T>
    {
        /// <summary>
        /// Pairs a value with its display text; ToString returns the text, so the ComboBox shows
        /// it.
        /// </summary>
        public T t;
        public string text = String.Empty;
        public override string ToString()
        {
            return text;
        }
    }

    public class Enum02<T>
    {
        #region Combobox

        /// <summary>
        /// The delegate is called unconditionally, so it must not be null; with prefix "cb" and
        /// member First, it receives "cbFirst".
        /// </summary>
        public static EnumComboBox<T>[] ToComboBox(string prefix, EvtaDor.Delegates.DelegatesUniversal.DelegateUniversalStringToString delegat)
        {

            Type enumType = typeof(T);
            if (!enumType.IsEnum) throw new ArgumentException("Type '" + enumType.Name + "' is not an enum");
            List<EnumComboBox<T>> list = new List<EnumComboBox<T>>();
            foreach (T t in Enum01.GetEnumValues<T>())
            {
                list.Add(new EnumComboBox<T>() { t = t, text = delegat(prefix + t.ToString()) });
            }
            return list.ToArray();

        }
        public static void SelectComboBox(ComboBox comboBox, T t)
        {
            // ItemsSource must hold the EnumComboBox<T> array set by ToComboBox; anything else
            // fails the cast.
            EnumComboBox<T>[] items = (EnumComboBox<T>[])comboBox.ItemsSource;
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].t.Equals(t))
                {
                    comboBox.SelectedIndex = i;
                    return;
                }
            }
            // When the value is not found, the first item is selected, so a non-empty box never
            // stays unselected.
            if (comboBox.Items.Count > 0) comboBox.SelectedIndex = 0;
        }
        public static void ToComboBox(ComboBox comboBox, T t, EvtaDor.Delegates.DelegatesUniversal.DelegateUniversalStringToString delegat, bool sort = false)
        {
            List<EnumComboBox<T>> list = new List<EnumComboBox<T>>();
            foreach (T tt in System.Enum.GetValues(typeof(T)))
            {
                // Members whose names start with "_" are never listed.
                if (tt.ToString().StartsWith("_")) continue;
                // The delegate key is the box name plus the member name, so a box named "cbMode"
                // with member String sends "cbModeString"; a null delegate shows the raw name.
                list.Add(new EnumComboBox<T>() { t = tt, text = delegat == null ? tt.ToString() : delegat(comboBox.Name + tt.ToString()) });
            }
            EnumComboBox<T>[] x = list.ToArray();
            // Sorting happens before SelectComboBox because selection works by index into this
            // array.
            if (sort) Array.Sort(x, (a, b) => a.text.CompareTo(b.text));
            comboBox.ItemsSource = x;
            SelectComboBox(comboBox, t);
        }

        public static void ToComboBoxAdd(ComboBox comboBox, T t, EvtaDor.Delegates.DelegatesUniversal.DelegateUniversalStringToString delegat)
        {
            // Adds to Items, which WPF rejects while ItemsSource is set.
            comboBox.Items.Add(new EnumComboBox<T>() { t = t, text = delegat == null ? t.ToString() : delegat(comboBox.Name + t.ToString()) });
        }

        public static T FromComboBox(ComboBox comboBox)
        {
            // A missing selection or a foreign item type returns default(T) instead of throwing.
            try { return ((EnumComboBox<T>)comboBox.SelectedItem).t; }
            catch { return default(T); }
        }

        #endregion

    }
    public class EnumComboToFromBox
    {
        public class DataItem<T>
        {
            public T value;

            public EvtaDor.Controls.DescriptionAttribute da = null;

            public override string ToString()
            {
                // For Name "Error(Server)" and Description "net", this gives "Error(Server)
                // (net)"; "---" can only appear for a DataItem created outside To and Add, since
                // both skip members without the attribute.
                return (da != null ? da.Name : "---") +
                    (da != null && !String.IsNullOrWhiteSpace(da.Description) ? " (" + da.Description + ")" : "");
            }
        }
        public static void To<T>(ComboBox comboBox, T valueActual)
        {
            // Items must be usable, so ItemsSource has to be unset; members without a Description
            // are skipped.
            comboBox.Items.Clear();
            foreach (T e in Enum01.GetEnumValues<T>())
            {
                DataItem<T> di = new DataItem<T>();
                di.da = AttributesUtils.GetDescriptionAttribute(e);
                if (di.da != null)
                {
                    di.value = e;
                    comboBox.Items.Add(di);
                    // The current value is marked by setting Text to its display string, not
                    // SelectedItem.
                    if (valueActual.Equals(e)) comboBox.Text = di.ToString();
                }
            }
        }

        public static void Add<T>(ComboBox comboBox, T valueAdd)
        {
            DataItem<T> di = new DataItem<T>();
            di.da = AttributesUtils.GetDescriptionAttribute(valueAdd);
            if (di.da != null)
            {
                di.value = valueAdd;
                comboBox.Items.Add(di);
            }
        }

        public static bool Set<T>(ComboBox comboBox, T valueSet)
        {
            // Every item is cast to DataItem<T>, so T must match the type used to fill the box;
            // the method returns false for a value that was never added.
            foreach (DataItem<T> dataItem in comboBox.Items)
            {
                if (dataItem.value.Equals(valueSet))
                {
                    comboBox.SelectedItem = dataItem;
                    return true;
                }
            }
            return false;
        }
        public static T From<T>(ComboBox comboBox)
        {
            // A null selection returns default(T).
            DataItem<T> dataItem = (DataItem<T>)comboBox.SelectedItem;
            if (dataItem != null)
                return dataItem.value;
            return default(T);
        }
    }
    public class EnumTest<T>
    {

        /// <summary>
        /// Items is rebuilt on every get and is excluded from XML, so only Value is serialized, as
        /// the attribute "Value".
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<KeyValuePair<T, String>> Items { get { return EvtaDor.Enums.EnumGlobal.GetItems<T>(); } }


        [System.Xml.Serialization.XmlAttribute("Value")]
        public T Value { get; set; }
    }
}
