/*
 * A WPF window that drives a text protocol connection and shows its traffic. The first constructor
 * makes the profiles and the TextTypeA protocol. The second opens the window under an owner window
 * in a given state. SetState and the static appState decide which controls are usable.
 * WindowOnLoaded hooks the debug output to this window, restores the window position and loads the
 * send history. From then on, typed lines are stripped of comments and passed to Protocol.Send.
 * WindowOnClosing detaches the debug output and saves the history and the window position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using Commun.AppExt;
using Commun.Debug;
using Commun.Global;
using Commun.Protocols.Base;
using Commun.Setup;
using EvtaDor.DialogsSimple;
using EvtaDor.Profile;

namespace Commun.AppBase
{
  /// <summary>
  /// Interaction logic for MainWindow.xaml
  /// </summary>
  public partial class MainWindow : Window
  {
    public enum EnumAppState
    {
      Started = 0,
      Connected = 1,
      Library = 2,
    }

    /// <summary>
    /// Static, so every MainWindow instance shares it and the last SetState call wins;
    /// WindowOnClosing reads it to choose the Library shutdown path.
    /// </summary>
    public static EnumAppState appState = EnumAppState.Started;

    public ProtocolBaseMain Protocol { get; set; }

    /// <summary>
    /// Not started here; BorderPaketSpeedMouseDown toggles it, and each 1000 ms tick turns the
    /// packet counter into a per-second rate.
    /// </summary>
    protected DispatcherTimer timerForSpeed = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };
    /// <summary>
    /// Full path of the history file last chosen; SendHistoryStore writes back to this path.
    /// </summary>
    private string fileWithSendHistory = null;
    /// <summary>
    /// Set when a new line joins the history and cleared after a load; while false,
    /// SendHistoryStore writes nothing.
    /// </summary>
    private bool fileWithSendHistoryChanged = false;
    private bool controlShow = true;

    public MainWindow()
    {
      InitializeComponent();

      string profilePath = System.IO.Path.Combine(EvtaDor.DirsAndFiles.SpecialDirs.GetDirectory(EvtaDor.DirsAndFiles.SpecialDirs.EnumLocationType.Documents),
                                                          "Setup", "Profiles");
      // Profiles must be initialised before the title below reads ProfileActualName. The window is
      // not shown yet, so it cannot own the profile dialog.
      ProfileStatic.Profiles.Init(null, profilePath, null);

      Protocol = new Protocols.TextTypeA.ProtocolTextTypeAMain(new Connects.Base.ConnectsBase());
      SetState(EnumAppState.Started);
      Title = ConstsApp.appNameStr + " " + ConstsApp.appVersionStr + " ( Profile: " + ProfileStatic.Profiles.ProfileActualName + " )";
      StaticSetupApp.SetupCntPrmsWrap.Items.ConnectEnable = ConstsCommun.ConnectType.NoneAll;
    }

    /// <summary>
    /// Does not create a Protocol or initialise profiles; the title names the owner only when a
    /// non-blank name is given.
    /// </summary>
    public MainWindow(Window owner, string ownerName, EnumAppState stateIn = EnumAppState.Library)
    {
      InitializeComponent();

      Owner = owner;
      SetState(stateIn);
      Title = ConstsApp.appNameStr + " " + ConstsApp.appVersionStr + (!string.IsNullOrWhiteSpace(ownerName) ? " ( Owner: " + ownerName + " )" : string.Empty);
    }

    private void WindowOnLoaded(object sender, RoutedEventArgs e)
    {
      // Routes debug output into this window's log list and packet-count text until
      // WindowOnClosing sets both back to null.
      DebugMain.ListViewOutput = lvCommunLog;
      DebugMain.TextBlockOutput = tbPaketCount;
      CommunAppExt.DebugOutput = true;

      CommunSetups.SetupAppWrap.LoadOrCreate(false);
      // Pulls a stored position that would fall off the primary screen back into range before it
      // is applied to the window.
      CommunSetups.SetupAppWrap.Items.dlgPosition.TestToScreen((int)SystemParameters.PrimaryScreenWidth, 
                                                   (int)SystemParameters.PrimaryScreenHeight);
      CommunSetups.SetupAppWrap.Items.dlgPosition.SetValues(this);

      // Loads the default history file at startup without showing the open dialog.
      SendHistoryLoad(ConstsApp.fileNameHistoryDefault);
      timerForSpeed.Tick += TimerForSpeedOnTick;
    }

    private void TimerForSpeedOnTick(object sender, EventArgs e)
    {
      // With a 1000 ms interval, the count gathered since the last tick is a per-second rate;
      // resetting it starts the next second from zero.
      tbPaketSpeed.Text = ProtocolBaseMain.paketCount.ToString() + "/s";
      ProtocolBaseMain.paketCount = 0;
    }

    private void ButtonConnectOnClick(object sender, RoutedEventArgs e)
    {
      // Only a successful Start switches to Connected; on failure the window stays in Started.
      if (Protocol.Start())
        SetState(EnumAppState.Connected);
    }

    private void ButtonDisConnectOnClick(object sender, RoutedEventArgs e)
    {
      Protocol.Stop();
      SetState(EnumAppState.Started);
    }

    private void ButtonSettingsOnClick(object sender, RoutedEventArgs e)
    {
      DlgSimpleTabsUtils dlgTabs = new DlgSimpleTabsUtils() { WidthDlg = 600, Header = ConstsApp.appNameStr + " " + ConstsApp.appVersionStr + " - Configuration" };
      dlgTabs.Show(StaticSetupApp.ConfigTabs);
    }

    private void ButtonProfileOnClick(object sender, RoutedEventArgs e)
    {
      ProfileStatic.Profiles.SelectAndAppRestart(this);
    }

    private void ComboBoxSendOnKeyDown(object sender, KeyEventArgs e)
    {
      // Return acts like the Send button, Shift behaviour included, because ButtonSendOnClick
      // reads Keyboard.Modifiers itself.
      if (e.Key == Key.Return)
        ButtonSendOnClick(null, null);
    }

    private void ButtonSendHistoryClearOnClick(object sender, RoutedEventArgs e)
    {
      // Does not mark the history as changed, so clearing alone leaves the history file as it was.
      cbSend.Items.Clear();
    }

    private void ButtonSendHistoryLoadOnClick(object sender, RoutedEventArgs e)
    {
      SendHistoryLoad(null);
    }

    private void ButtonSendOnClick(object sender, RoutedEventArgs e)
    {
      string cmdLine = cbSend.Text;

      if (string.IsNullOrWhiteSpace(cmdLine))
        return;

      // Shift+Send sends only the first character raw and leaves the rest in the box for the next
      // press: "abc" sends "a" and then shows "bc". A line that starts with a double quote is a
      // comment and is just cleared.
      if (Keyboard.Modifiers == ModifierKeys.Shift)
      {
        if (cmdLine[0] == '"')
        {
          cbSend.Text = string.Empty;
        }
        else
        {
          Protocol.SendRawData(cmdLine[0].ToString());
          cmdLine = cmdLine.Substring(1);
          if (string.IsNullOrEmpty(cmdLine) || (cmdLine[0] == '"'))
            cbSend.Text = string.Empty;
          else
            cbSend.Text = string.IsNullOrWhiteSpace(cmdLine) ? string.Empty : cmdLine;
        }
      }
      else
      {
        // Disabled while the line is handled, and re-enabled on both ways out below.
        bSend.IsEnabled = false;

        // The full line, comment included, enters the history once; a repeated line does not mark
        // the history changed.
        if (!cbSend.Items.Contains(cmdLine))
        {
          cbSend.Items.Add(cmdLine);
          fileWithSendHistoryChanged = true;
        }

        // Text from the first double quote on is a comment and is not sent: C V=2 "start" sends C
        // V=2. A line that is only a comment stays in the history but sends nothing.
        int commentPos = cmdLine.IndexOf('"');
        if (commentPos < 0)
          commentPos = cmdLine.Length;
        cmdLine = cmdLine.Substring(0, commentPos).Trim(' ');

        if (string.IsNullOrWhiteSpace(cmdLine))
        {
          bSend.IsEnabled = true;
          return;
        }

        Protocol.Send(cmdLine);
        bSend.IsEnabled = true;
      }
    }

    private void BorderPaketCountMouseDown(object sender, MouseButtonEventArgs e)
    {
      // Toggles debug output; the list is cleared either way and shows [locked] while output is
      // off.
      CommunAppExt.DebugOutput = !CommunAppExt.DebugOutput;
      DebugMain.ListViewOutput.IsEnabled = CommunAppExt.DebugOutput;
      DebugMain.ListViewOutput.Items.Clear();
      if (!CommunAppExt.DebugOutput)
        DebugMain.ListViewOutput.Items.Add("[locked]");
      DebugMain.TextBlockOutput.Text = CommunAppExt.DebugOutput ? "---" : "[locked]";
    }

    private void BorderPaketSpeedMouseDown(object sender, MouseButtonEventArgs e)
    {
      // Toggles the rate timer; when it is enabled, the text shows --- until the first tick.
      timerForSpeed.IsEnabled = !timerForSpeed.IsEnabled;
      tbPaketSpeed.Text = timerForSpeed.IsEnabled ? "---" : "[locked]";
    }

    private void ButtonCommunLogClearOnClick(object sender, RoutedEventArgs e)
    {
      lvCommunLog.Items.Clear();
      // Resets the receive and send counters together with the list, so the count text starts
      // again.
      DebugMain.ItemsCountRecv = DebugMain.ItemsCountSend = 0;
      tbPaketCount.Text = "-/-";
    }

    private void ButtonControlShowHideOnClick(object sender, RoutedEventArgs e)
    {
      controlShow = !controlShow;
      // Row 0 holds the control bar; a height of 0 hides it without removing it.
      GridMain.RowDefinitions[0].Height = new GridLength(controlShow ? 40 : 0);
    }

    private void SetState(EnumAppState state)
    {
      appState = state;

      // Started enables only connect, settings and profile; Connected and Library enable sending
      // and the log; disconnect is enabled only in Connected.
      bool isStarted = appState == EnumAppState.Started;
      bool isActive = (appState == EnumAppState.Connected) || (appState == EnumAppState.Library);

      bConnect.IsEnabled = bSettings.IsEnabled = bProfile.IsEnabled = isStarted;
      bDisConnect.IsEnabled = appState == EnumAppState.Connected;
      cbSend.IsEnabled = bHistClears.IsEnabled = bHistLoad.IsEnabled = bSend.IsEnabled = isActive;
      brPaketCount.IsEnabled = brPaketSpeed.IsEnabled = tbPaketCount.IsEnabled = tbPaketSpeed.IsEnabled = isActive;
      lvCommunLog.IsEnabled = bClear.IsEnabled = bControl.IsEnabled = isActive;

      // Library mode hides the control row and column 3 of GridLast; this method does not restore
      // those sizes when the state later changes.
      if (appState == EnumAppState.Library)
      {
        GridMain.RowDefinitions[0].Height = new GridLength(0);
        GridLast.ColumnDefinitions[3].Width = new GridLength(0);
      }
    }

    private void SendHistoryLoad(string fileName = null)
    {
      // The history folder sits under Documents or under the profile's external directory,
      // depending on the active profile's location; the folder and the default file are created
      // when missing.
      string historyDir = System.IO.Path.Combine(ProfileStatic.Profiles.ProfileActualExtLoc == EvtaDor.DirsAndFiles.SpecialDirs.EnumLocationType.Documents
                                                   ? EvtaDor.DirsAndFiles.SpecialDirs.GetDirectory(EvtaDor.DirsAndFiles.SpecialDirs.EnumLocationType.Documents)
                                                   : ProfileStatic.Profiles.ProfileActualExtDir,
                                                 ConstsApp.dirMain, ConstsApp.dirApp, "PaketsHistory");
      if (!System.IO.Directory.Exists(historyDir))
        System.IO.Directory.CreateDirectory(historyDir);

      string defaultFile = System.IO.Path.Combine(historyDir, ConstsApp.fileNameHistoryDefault + ".txt");
      if (!System.IO.File.Exists(defaultFile))
        System.IO.File.WriteAllLines(defaultFile, ConstsApp.fileContentHistoryDefault);

      // A null name shows the open dialog, and cancelling keeps the previous file and items; a
      // given name is taken as a .txt file in the history folder.
      if (fileName == null)
      {
        System.Windows.Forms.OpenFileDialog dlgOpen = new System.Windows.Forms.OpenFileDialog();
        dlgOpen.InitialDirectory = historyDir;
        dlgOpen.Title = "Select file with pakets to send";
        dlgOpen.Multiselect = false;
        if (dlgOpen.ShowDialog() != System.Windows.Forms.DialogResult.OK)
          return;
        fileWithSendHistory = dlgOpen.FileName;
      }
      else
      {
        fileWithSendHistory = System.IO.Path.Combine(historyDir, fileName + ".txt");
      }

      // If the file does not exist, the items stay as they are, yet fileWithSendHistory already
      // points at it, so a later store creates it.
      if (System.IO.File.Exists(fileWithSendHistory))
      {
        string[] lines = System.IO.File.ReadAllLines(fileWithSendHistory);
        cbSend.Items.Clear();
        foreach (string line in lines)
          cbSend.Items.Add(line);
        fileWithSendHistoryChanged = false;
      }
    }

    private void SendHistoryStore()
    {
      // Writes only after a new line was added and while the list is not empty, replacing the
      // whole file with the current items.
      if (fileWithSendHistoryChanged && (cbSend.Items.Count > 0))
      {
        List<string> lines = new List<string>();
        foreach (string line in cbSend.Items)
          lines.Add(line);
        System.IO.File.WriteAllLines(fileWithSendHistory, lines.ToArray());
      }
    }

    private void WindowOnClosing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Debug output is switched off and its targets detached first, so DebugMain stops writing
      // into this window's controls.
      CommunAppExt.DebugOutput = false;
      timerForSpeed.Stop();
      DebugMain.ListViewOutput = null;
      DebugMain.TextBlockOutput = null;

      SendHistoryStore();

      // Reads the window position into the app setup before saving, so the next WindowOnLoaded
      // restores it.
      CommunSetups.SetupAppWrap.Items.dlgPosition.GetValues(this);
      CommunSetups.SetupAppWrap.Save();

      // In Library mode, closing calls CommunAppExt.ShowDebug with no owner and the Started state.
      if (appState == EnumAppState.Library)
        CommunAppExt.ShowDebug(null, false, EnumAppState.Started);
    }

  }
}
