/*
 * Models one 8-bit register as an array of eight OneBit objects, where index i holds bit i, for
 * XML serialization and WPF binding. The byte is never stored by itself: GetBits builds it from
 * the bits and SetBits spreads it back, so ValueExt, ValueGUI and the D0–D7 flags all read and
 * write the same bit objects. Texts and Mask act only through their setters, which fill each bit's
 * label, enable state and preset from strings. Every value setter ends with Aktualizuj, which
 * raises PropertyChanged for ValueGUI and D7–D0 so all bound views refresh together.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using System.Xml.Serialization;
using EvtaDor.Graphics;

namespace ADSTester
{
    public class AdsRegister : INotifyPropertyChanged
    {

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Address")]
        public byte Address { get; set; }

        /// <summary>
        /// Filled in the constructor and never replaced, so every accessor can index bits[0..7]
        /// without a null check, including attribute setters that XmlSerializer runs after the
        /// parameterless constructor.
        /// </summary>
        OneBit[] bits = null;

        enum EnumChange : int
        {
            None = 0,
            NewExt = 1,
            NewValue = 2,
            NewBits = 3

        };

        /// <summary>
        /// Records which path last wrote the value. ValueGUI's getter resets it to None, and its
        /// setter marks NewValue only when the last write was not NewExt or NewBits.
        /// </summary>
        EnumChange change = EnumChange.None;



        public AdsRegister()
        {
            bits = new OneBit[8];
            for (int i = 0; i < 8; i++)
            {
                bits[i] = new OneBit();
            };
        }

        /// <summary>
        /// Serialized as the Value attribute. Setting it spreads the byte into the bits and marks
        /// the change as NewExt before notifying.
        /// </summary>
        [XmlAttribute("Value")]
        public byte ValueExt
        {
            get { return GetBits(); }
            set
            {
                SetBits(value);
                change = EnumChange.NewExt;
                Aktualizuj();
            }
        }

        [XmlIgnore]
        public string ValueGUI
        {
            // Reading for display clears the change marker and formats the value as two uppercase
            // hex digits, so bits 7 and 0 set gives "81".
            get { change = EnumChange.None; return GetBits().ToString("X2"); }
            set
            {
                byte oldValue = GetBits();
                // Input is parsed as bare hex with no 0x prefix, so "A5" sets bits 7, 5, 2 and 0.
                // Text that is not hex or is above FF, such as "1FF", throws. Empty or null text
                // also throws. The catch rewrites the previous byte, so the bits keep their old
                // state.
                try
                {
                    SetBits(Byte.Parse(value, System.Globalization.NumberStyles.AllowHexSpecifier));
                }
                catch
                {
                    SetBits(oldValue);
                }
                Aktualizuj();
                // The first notification is raised in every case. If a bound view read ValueGUI
                // during it, the marker is now None, so this branch sets NewValue and notifies a
                // second time.
                if (change != EnumChange.NewExt && change != EnumChange.NewBits)
                {
                    change = EnumChange.NewValue;
                    Aktualizuj();
                }
            }
        }



        /// <summary>
        /// Each Dn flag reads or writes bit n directly and then notifies all value properties, so
        /// setting D7 on 00 makes ValueGUI show 80.
        /// </summary>
        [XmlIgnore]
        public bool D7
        {
            get { return GetBitValue(7); }
            set { SetBitValue(7, value); Aktualizuj(); }
        }

        [XmlIgnore]
        public bool D6
        {
            get { return GetBitValue(6); }
            set { SetBitValue(6, value); Aktualizuj(); }
        }

        [XmlIgnore]
        public bool D5
        {
            get { return GetBitValue(5); }
            set { SetBitValue(5, value); Aktualizuj(); }
        }

        [XmlIgnore]
        public bool D4
        {
            get { return GetBitValue(4); }
            set { SetBitValue(4, value); Aktualizuj(); }
        }

        [XmlIgnore]
        public bool D3
        {
            get { return GetBitValue(3); }
            set { SetBitValue(3, value); Aktualizuj(); }
        }

        [XmlIgnore]
        public bool D2
        {
            get { return GetBitValue(2); }
            set { SetBitValue(2, value); Aktualizuj(); }
        }

        [XmlIgnore]
        public bool D1
        {
            get { return GetBitValue(1); }
            set { SetBitValue(1, value); Aktualizuj(); }
        }

        [XmlIgnore]
        public bool D0
        {
            get { return GetBitValue(0); }
            set { SetBitValue(0, value); Aktualizuj(); }
        }



        /// <summary>
        /// Labels for bits 7 to 0, filled by the Texts setter. They raise no change notification of
        /// their own.
        /// </summary>
        public string T7 { get { return GetBitText(7); } }

        public string T6 { get { return GetBitText(6); } }

        public string T5 { get { return GetBitText(5); } }

        public string T4 { get { return GetBitText(4); } }

        public string T3 { get { return GetBitText(3); } }

        public string T2 { get { return GetBitText(2); } }

        public string T1 { get { return GetBitText(1); } }

        public string T0 { get { return GetBitText(0); } }



        [XmlAttribute("Texts")]
        public string Texts
        {
            // Reading always returns an empty string; only the setter has an effect.
            get { return String.Empty; }
            set
            {
                // The string is split on single spaces and reversed, so with "a b c d e f g h" bit
                // 7 gets "a" and bit 0 gets "h". With fewer words, the low bits fill first and the
                // out-of-range index is caught as "---": "a b c" labels bits 2, 1 and 0 and sets
                // bits 7–3 to "---". With more than eight words, the leading words are dropped.
                // Consecutive spaces give empty labels.
                string[] texts = value.Split(' ');
                Array.Reverse(texts);
                for (int i = 7; i >= 0; i--)
                {
                    try
                    {
                        bits[i].Text = texts[i];
                    }
                    catch
                    {
                        bits[i].Text = "---";
                    }
                }
            }
        }

        [XmlAttribute("Note")]
        public string Note { get; set; }

        /// <summary>
        /// Notifies the hex text and all eight flags, because a change through any one of them
        /// alters the others. Labels, enables and BackChannel are not included.
        /// </summary>
        private void Aktualizuj()
        {
            onPropertyChanged(this, "ValueGUI");
            onPropertyChanged(this, "D7");
            onPropertyChanged(this, "D6");
            onPropertyChanged(this, "D5");
            onPropertyChanged(this, "D4");
            onPropertyChanged(this, "D3");
            onPropertyChanged(this, "D2");
            onPropertyChanged(this, "D1");
            onPropertyChanged(this, "D0");
        }



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check skips raising the event when nothing is subscribed.
        /// </summary>
        private void onPropertyChanged(object sender, string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, new PropertyChangedEventArgs(propertyName));
            };
        }



        /// <summary>
        /// True when the bit's state lacks the Disable flag, meaning the Mask setter left it
        /// unlocked.
        /// </summary>
        public bool Enb7 { get { return GetBitEnable(7); } }

        public bool Enb6 { get { return GetBitEnable(6); } }

        public bool Enb5 { get { return GetBitEnable(5); } }

        public bool Enb4 { get { return GetBitEnable(4); } }

        public bool Enb3 { get { return GetBitEnable(3); } }

        public bool Enb2 { get { return GetBitEnable(2); } }

        public bool Enb1 { get { return GetBitEnable(1); } }

        public bool Enb0 { get { return GetBitEnable(0); } }




        [XmlAttribute("Mask")]
        public string Mask
        {
            get { return String.Empty; }
            set
            {
                // Characters are reversed so that the first of eight maps to bit 7. For example,
                // "1.0....R" disables bit 7 with preset true, bit 5 with preset false and bit 0
                // with no preset; '.' leaves a bit untouched. The loop indexes eight characters,
                // so a shorter mask throws and a longer one uses only its last eight.
                char[] mask = value.ToCharArray();
                Array.Reverse(mask);
                for (int i = 7; i >= 0; i--)
                {
                    if (mask[i] != '.')
                    {
                        // Assigning replaces the whole state with Disable, so any character other
                        // than '.' locks the bit; the checks that follow only choose its preset.
                        bits[i].state = OneBit.EnumState.Disable;
                        if (mask[i] == '0')
                        {
                            bits[i].PreSet = false;
                        };
                        if (mask[i] == '1')
                        {
                            bits[i].PreSet = true;
                        };
                        if (mask[i] == 'R')
                        {
                        };
                    };
                }
            }
        }

        private string GetBitText(int bitNumber)
        {
            return bits[bitNumber].Text;
        }

        private bool GetBitEnable(int bitNumber)
        {
            return (bits[bitNumber].state & OneBit.EnumState.Disable) == 0;
        }

        private bool GetBitValue(int bitNumber)
        {
            return bits[bitNumber].Value;
        }

        private void SetBitValue(int bitNumber, bool value)
        {
            bits[bitNumber].Value = value;
        }

        private void SetBits(byte value)
        {
            for (int i = 7; i >= 0; i--)
            {
                // The cast applies to the masked value before the comparison, so bit i is true
                // exactly when value has that bit set; 0x05 sets bits 2 and 0.
                bits[i].Value = (byte)(value & (1 << i)) != 0;
            };

        }

        private byte GetBits()
        {
            byte ret = 0;
            // ORs in each set bit, so bits 7 and 0 true give 0x81.
            for (int i = 7; i >= 0; i--)
            {
                if (bits[i].Value)
                {
                    ret = (byte)(ret | (1 << i));
                }
            };
            return ret;
        }

        [XmlIgnore]
        public Color Barva { get; set; }

        [XmlIgnore]
        public Brush BackChannel
        {
            // Built from Barva on every read through SolidColorBrushes.GetByColor, with no change
            // notification of its own.
            get { return SolidColorBrushes.GetByColor(Barva); }
        }

    }

}
