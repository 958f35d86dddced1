using System.IO;
using Commun.Global;
using EvtaDor.DialogsSimple;
using EvtaDor.Profile;
using EvtaDor.Setup;

namespace Commun.Setup
{
  /// <summary>
  /// How Commun connects and receives: saved as SetupCommunParams.xml beside the link setups.
  /// </summary>
  public class SetupConnectionParams : SetupParamsBase
  {
    /// <summary>
    /// The link that ConnectsBase opens: COMVCP, USBFTDI, BlueTooth or USBDev.
    /// </summary>
    public ConstsCommun.ConnectType connectType = ConstsCommun.ConnectType.None;

    /// <summary>
    /// The link types that the host offers.
    /// </summary>
    public ConstsCommun.ConnectType ConnectEnable = ConstsCommun.ConnectType.NoneAll;

    public ConstsCommun.EnumReceiveType paketRecvType = ConstsCommun.EnumReceiveType.ByOneThreat;

    /// <summary>
    /// Least time between two sends, in ms.
    /// </summary>
    public int paketsSendInterval = 10;

    /// <summary>
    /// Time between two reads of the link, in ms; with ByCheck, how long an answer is read after a
    /// send.
    /// </summary>
    public int paketsRecvInterval = 20;
  }

  public static class StaticSetupApp
  {
    public static SetupWrapper<SetupConnectionParams> SetupCntPrmsWrap = new SetupWrapper<SetupConnectionParams>()
    {
      LocationType = ProfileStatic.Profiles.ProfileActualExtLoc,
      InPath = ProfileStatic.Profiles.ProfileActualExtDir,
      FilePath = Path.Combine(ConstsApp.dirMain, ConstsApp.dirApp),
      FileName = ConstsApp.namefileSetupConParmName,
    };

    /// <summary>
    /// Loads the file, or creates it with the defaults, on first use.
    /// </summary>
    public static SetupConnectionParams SetupCntPrmsItems
    {
      get
      {
        if (!SetupCntPrmsWrap.IsLoaded)
          SetupCntPrmsWrap.LoadOrCreate(true);
        return SetupCntPrmsWrap.Items;
      }
    }

    /// <summary>
    /// The pages of the settings dialog, each with the setups that it edits and that OK saves.
    /// </summary>
    public static TabControlItemInfo[] ConfigTabs =
    {
      new TabControlItemInfo
      {
        tabName = "Komunikace",
        tabContent = "/CommunAppBase;component/Connects/Base/UCCnctConfig01.xaml",
        dataToFromPage = new object[] { SetupCntPrmsWrap },
      },
    };
  }

  /// <summary>
  /// The Commun window's own settings: saved as SetupApp.xml.
  /// </summary>
  public class SetupApp
  {
    public DialogPositionWPF dlgPosition = new DialogPositionWPF();
  }

  public static class CommunSetups
  {
    public static SetupWrapper<SetupApp> SetupAppWrap = new SetupWrapper<SetupApp>()
    {
      LocationType = ProfileStatic.Profiles.ProfileActualExtLoc,
      InPath = ProfileStatic.Profiles.ProfileActualExtDir,
      FilePath = Path.Combine(ConstsApp.dirMain, ConstsApp.dirApp),
      FileName = ConstsApp.namefileSetupAppName,
    };
  }
}
