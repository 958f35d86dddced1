using System.Collections.Generic;
using System.Xml.Serialization;

namespace ADSTester
{
    /// <summary>
    /// The register layout of the device, read from Setup/Registers/Default.xml.
    /// </summary>
    [XmlRoot("Registers")]
    public class Registers
    {
        [XmlElement("Register")]
        public List<AdsRegister> regs = new List<AdsRegister>();
    }

    /// <summary>
    /// A saved register set (Setup/RegistersPredef): the value of each address.
    /// </summary>
    public class StoreRegValues
    {
        [XmlElement("Register")]
        public List<StoreRegValue> regs;

        public StoreRegValues()
        {
            regs = new List<StoreRegValue>();
        }
    }

    public class StoreRegValue
    {
        [XmlAttribute("Address")]
        public byte Address { get; set; }

        [XmlAttribute("Value")]
        public byte Value { get; set; }
    }

    /// <summary>
    /// One bit of a register: its label, its value, and whether it may be changed. A disabled bit
    /// may carry a preset value, which it then takes.
    /// </summary>
    public class OneBit
    {
        [System.Flags]
        public enum EnumState
        {
            None = 0,
            Disable = 1,
        }

        public EnumState state = EnumState.None;

        public string Text { get; set; } = "---";

        public bool Value { get; set; }

        private bool preSet = false;
        public bool PreSet
        {
            get { return preSet; }
            set { preSet = value; Value = value; }
        }
    }
}
