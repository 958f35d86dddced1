/*
 * Checks that BeginName starts the packet with the name and a running ident, that name=value
 * groups follow, and that with IdentMax 2 the ident runs 1, 2, 1.
 */
using Commun.Protocols.TextTypeA;
using Xunit;

namespace Tests
{
  public class PaketToSendTests
  {
    [Fact]
    public void NamedPaketCarriesIdentAndGroupsAndIdentWrapsAfterIdentMax()
    {
      PaketToSendTypeNameData paket = new PaketToSendTypeNameData { IdentMax = 2 };

      paket.BeginName("C");
      paket.AddDataNameAndValues("V", 2);
      paket.AddDataNameAndValues("X", 1);
      Assert.Equal("C1 V=2 X=1", paket.Paket);

      paket.BeginName("C");
      Assert.Equal("C2", paket.Paket);

      paket.BeginName("C");
      Assert.Equal("C1", paket.Paket);
    }
  }
}
