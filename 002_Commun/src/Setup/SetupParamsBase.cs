namespace Commun.Setup
{
  /// <summary>
  /// Base of the link setups that are saved as XML files.
  /// </summary>
  public class SetupParamsBase
  {
  }
}
