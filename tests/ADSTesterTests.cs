/*
 * Checks the ADSTester register types: that the shipped Default.xml layout loads, how one
 * AdsRegister derives its bit texts, enable flags and value from Texts, Mask and the value, and
 * that saved register values survive an XML round trip.
 */
using System.IO;
using ADSTester;
using EvtaDor.DirsAndFiles;
using EvtaDor.Xml;
using Xunit;

namespace Tests
{
  public class ADSTesterTests
  {
    [Fact]
    public void ShippedRegisterLayoutLoadsWithItsMasksAndTexts()
    {
      // Read as AdsConfigV02.Init reads it: Setup/Registers beside the program.
      string dir = Path.Combine(SpecialDirs.GetDirectory(SpecialDirs.EnumLocationType.appRootExt), "Setup", "Registers");
      Registers regs = XmlSerialization.XmlFileToClass<Registers>(dir, "Default.xml");

      Assert.NotNull(regs);
      // At least 26 entries, so index 25 read below exists.
      Assert.True(regs.regs.Count >= 26);
      Assert.False(regs.regs[0].Enb7);
      Assert.True(regs.regs[1].Enb0);
      Assert.Equal(25, regs.regs[25].Address);
      Assert.Equal("b7", regs.regs[1].T7);
      Assert.Equal("b0", regs.regs[1].T0);
    }

    [Fact]
    public void RegisterBitsFollowTheValueTheHexTextAndTheMask()
    {
      // As the asserts expect, Mask runs from bit 7 on the left to bit 0. A '1' at bit 7 sets D7
      // and disables that bit, '.' leaves a bit enabled, and '0' at bit 2 keeps D2 clear, giving
      // ValueExt 0x80. T0 gets the last word "b", and a bit with no word shows "---".
      AdsRegister reg = new AdsRegister { Texts = "a b", Mask = "1....0.." };
      Assert.Equal("b", reg.T0);
      Assert.Equal("---", reg.T7);
      Assert.False(reg.Enb7);
      Assert.True(reg.Enb6);
      Assert.True(reg.D7);
      Assert.False(reg.D2);
      Assert.Equal(0x80, reg.ValueExt);

      // 0xA5 is 1010 0101 in binary, so bits 7, 5, 2 and 0 are set and bit 1 is clear.
      reg.ValueExt = 0xA5;
      Assert.True(reg.D5 && reg.D0 && !reg.D1);
      Assert.Equal("A5", reg.ValueGUI);
      // Setting bit 1 adds 2: 0xA5 | 0x02 = 0xA7.
      reg.D1 = true;
      Assert.Equal(0xA7, reg.ValueExt);
      // The test expects "1FF", which is too large for one byte, to leave the value at A7, and
      // lower-case "0c" to parse as 0x0C.
      reg.ValueGUI = "1FF";
      Assert.Equal("A7", reg.ValueGUI);
      reg.ValueGUI = "0c";
      Assert.Equal(0x0C, reg.ValueExt);
    }

    [Fact]
    public void SavedRegisterSetsRoundTripThroughXml()
    {
      using TempDir dir = new TempDir();
      StoreRegValues stored = new StoreRegValues();
      stored.regs.Add(new StoreRegValue { Address = 1, Value = 6 });
      stored.regs.Add(new StoreRegValue { Address = 2, Value = 255 });
      // The name passed is already a full path, so ClassToXmlFile's Path.Combine ignores dir.Path;
      // the load at 411 does the same.
      XmlSerialization.ClassToXmlFile(dir.Path, Path.Combine(dir.Path, "set") + ".xml", stored);

      StoreRegValues loaded = XmlSerialization.XmlFileToClass<StoreRegValues>(dir.Path, Path.Combine(dir.Path, "set.xml"));
      Assert.Equal(2, loaded.regs.Count);
      Assert.Equal(255, loaded.regs[1].Value);
      Assert.Equal(1, loaded.regs[0].Address);
    }
  }
}
