/*
 * Converts enum values to and from strings through their Description attributes, for use as a
 * TypeConverter. Converting to a string looks up the field named by the value and returns its
 * description, or the plain member name when there is none. Converting from a string scans every
 * field for a matching description and otherwise parses the text as a member name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace EvtaDor.Enums
{
    /// <summary>
    /// Konvertor Enum a description a naopak
    /// </summary>
    public class UtilsEnumConverter : EnumConverter
    {
        private Type enumType;

        public UtilsEnumConverter(Type type)
            : base(type)
        {
            enumType = type;
        }

        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(String);
        }

        public override Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value, Type destType)
        {
            // Example: a member Red with Description "Červená" converts to "Červená"; a member
            // without the attribute converts to "Red".
            FieldInfo fi = enumType.GetField(System.Enum.GetName(enumType, value));
            DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

            if (dna != null)
                return dna.Description;
            else
                return value.ToString();
        }

        public override Boolean CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(String);
        }

        public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value)
        {
            // GetFields also returns the enum's instance value__ field, which carries no
            // description and so never matches.
            foreach (FieldInfo fi in enumType.GetFields())
            {
                DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                if ((dna != null) && ((String)value == dna.Description))
                    return System.Enum.Parse(enumType, fi.Name);
            }

            // Reached when no description matches. Enum.Parse then accepts a member name or a
            // numeric string and throws on anything else.
            return System.Enum.Parse(enumType, (String)value);
        }
    }
}
