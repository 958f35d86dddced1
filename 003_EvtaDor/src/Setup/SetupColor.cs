/*
 * Keeps one color for XML settings. The serializer sees only Value, a uint converted to and from
 * Color through GraphicsUtils01, while Color and Brush are for use in code.
 */
namespace EvtaDor.Setup
{
    using System;
    using System.Windows.Media;
    using System.Xml.Serialization;
    using EvtaDor.Graphics;
    using EvtaDor.Xml;

    /// <summary>
    /// Konfig pre zapamatanie stavu farby.
    /// Pamata sa color ako UInt32
    /// 2016-03-15
    /// </summary>
	[XmlRoot("Color")]
	public class SetupColor
	{
        [XmlAttribute("Value")]
        public uint Value
        {
            get { return GraphicsUtils01.MediaColorToUInt32(Color); }
            set { Color = GraphicsUtils01.UInt32ToMediaColor(value); }
        }

        [XmlIgnore]
        public Brush Brush
        {
            get { return EvtaDor.Graphics.Brushes.GetSolidColorBrush(Color); }
        }

        [XmlIgnore]
        public Color Color { get; set; } = Color.FromRgb(0xff, 0x50, 0x50);

        public void CopyTo(SetupColor setupColor)
        {
            // The copy goes through Value, so the color passes through the uint conversion.
            setupColor.Value = Value;
        }
	}
}
