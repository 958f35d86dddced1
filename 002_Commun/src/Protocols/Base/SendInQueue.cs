using Commun.Global;

namespace Commun.Protocols.Base
{
  /// <summary>
  /// A command that waits in the send queue with its parameters.
  /// </summary>
  public class SendInQueue
  {
    public ConstsPaket.EnumCmd cmd;
    public object[] param;

    public SendInQueue(ConstsPaket.EnumCmd cmd, object[] param)
    {
      Set(cmd, param);
    }

    public void Set(ConstsPaket.EnumCmd cmd, object[] param)
    {
      this.cmd = cmd;
      this.param = param;
    }
  }
}
