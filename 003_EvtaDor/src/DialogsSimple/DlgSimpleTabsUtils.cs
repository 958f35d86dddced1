/*
 * Builds a modal tabbed dialog from a list of tab descriptions, one page per visible tab, and
 * collects the pages' values when it is confirmed. TabControlItemInfosStore flattens groups of
 * descriptions into one list. DlgSimpleTabsUtils.Show creates the dialog, and for each visible
 * description TabToDialog loads the page at tabContent into a Frame inside a new tab, stores that
 * page in the description and hands it data and shared objects. On closing after OK, each visible
 * page writes its values back, any SetupWrapper among its data is saved, and OnDlgClosed is told
 * whether this succeeded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace EvtaDor.DialogsSimple
{
    public class TabControlItemInfo
    {
        public enum EnumAction
        {
            None,
            SetValue
        }


        /// <summary>
        /// Clears what loading and a dialog run leave behind (the page, its data and the action)
        /// but keeps the header, page address and Visible, so the same description can be shown
        /// again.
        /// </summary>
        public void Reset()
        {
            this.iTabControlItemInfoUserControl = null;
            this.dataToFromPage = null;
            this.action = EnumAction.None;
        }

        public bool Visible { get; set; } = true;
        public string tabName = string.Empty;
        /// <summary>
        /// Relative or absolute URI of the page that TabToDialog navigates the tab's Frame to.
        /// </summary>
        public string tabContent = string.Empty;
        public string mainControlName = string.Empty;
        /// <summary>
        /// Filled by TabToDialog once the page has loaded; Show's closing handler calls GetValues
        /// on it for every visible tab.
        /// </summary>
        public ITabControlItemInfoUserControl iTabControlItemInfoUserControl = null;

        public EnumAction action = EnumAction.None;
        /// <summary>
        /// Objects passed to the page ahead of OthersClasses; after OK, each SetupWrapper among
        /// them is saved.
        /// </summary>
        public object[] dataToFromPage = null;
    }


    public class TabControlItemInfosStore
    {
        /// <summary>
        /// Stays null until the first non-empty Add, so IsTabs and Tabs treat null and empty alike.
        /// </summary>
        protected List<TabControlItemInfo> tabs = null;

        public void Add(params TabControlItemInfo[] tabControlItemInfos)
        {
            if ((tabControlItemInfos != null) && tabControlItemInfos.Length > 0)
            {
                if (tabs == null) tabs = new List<TabControlItemInfo>();
                tabs.AddRange(tabControlItemInfos);
            }
        }

        /// <summary>
        /// Appends the inner arrays in order and skips any that are null; for example, groups {A,
        /// B}, null and {C} give A, B, C.
        /// </summary>
        public void Add(params TabControlItemInfo[][] tabControlItemInfoss)
        {
            if ((tabControlItemInfoss != null) && tabControlItemInfoss.Length > 0)
            {
                if (tabs == null) tabs = new List<TabControlItemInfo>();

                foreach (TabControlItemInfo[] x in tabControlItemInfoss)
                {
                    if (x != null)
                    {
                        tabs.AddRange(x);
                    }
                }
            }
        }




        public bool IsTabs
        {
            get
            {
                return tabs != null && tabs.Count > 0;
            }
        }

        public TabControlItemInfo[] Tabs
        {
            get
            {
                // Returns a new array each time, so replacing its elements does not change the
                // store.
                return tabs != null ? tabs.ToArray() : new TabControlItemInfo[0];
            }
        }
    }


    public class DlgSimpleTabsUtils
    {
        DlgSimpleTabs dlgSimpleTabs = null;

        /// <summary>
        /// Called once per close: true only when OK was pressed and every visible page was read and
        /// saved; false for Cancel, the window's close box or a failure.
        /// </summary>
        public EvtaDor.Delegates.DelegatesUniversal.DelegateUniversalVoidToBool OnDlgClosed = null;

        public string Header { get; set; }
        public Window Owner { get; set; }
        public WindowStartupLocation StartupLocation { get; set; }

        /// <summary>
        /// The width is also used as the minimum and maximum width, which fixes the dialog's width;
        /// the height only sets the starting height.
        /// </summary>
        public int WidthDlg {get;set;} = 400;
        public int HeightDlg { get; set; } = 400;
        public int FontSizeDlg { get; set; } = 20;

        /// <summary>
        /// Shared objects passed to every page after that tab's own dataToFromPage.
        /// </summary>
        public object[] OthersClasses
        {
            get;
            set;
        }

        public bool NoCancelButton
        {
            get;
            set;
        }

        /// <summary>
        /// Index of the tab selected when the dialog opens; it counts only visible descriptions,
        /// because hidden ones get no tab.
        /// </summary>
        public int SelectTab
        {
            get;
            set;
        }

        /// <summary>
        /// Flattens the groups through TabControlItemInfosStore, dropping null groups, and shows
        /// them as one dialog.
        /// </summary>
        public async System.Threading.Tasks.Task Show(params TabControlItemInfo[][] tabControlItemInfoss)
        {
            TabControlItemInfosStore tabs = new TabControlItemInfosStore();

            tabs.Add(tabControlItemInfoss);

            await Show(tabs.Tabs);
        }

        public async System.Threading.Tasks.Task Show(params TabControlItemInfo[] tabControlItemInfos)
        {
            // With nothing to show, a message box appears instead of the dialog, and OnDlgClosed
            // is not called.
            if ((tabControlItemInfos == null) || (tabControlItemInfos.Length == 0))
            {
                MessageBox.Show("Neni dostupna zadna konfigurace!", "Konfigurace", MessageBoxButton.OK);
                return;
            }


            // A new dialog is built on every call, and Close acts on the most recent one.
            this.dlgSimpleTabs = new DlgSimpleTabs
            {
                Width = WidthDlg,
                MinWidth = WidthDlg,
                MaxWidth = WidthDlg,
                Height = HeightDlg,
                WindowStyle = WindowStyle.ToolWindow,
                TextHeader = this.Header,
                Owner = this.Owner,
                WindowStartupLocation = this.StartupLocation,
                FontSize= FontSizeDlg
                
            };


            this.dlgSimpleTabs.CancelButton.Visibility = this.NoCancelButton ? Visibility.Collapsed : Visibility.Visible;

            foreach (var x in tabControlItemInfos)
            {
                if (!x.Visible)
                {
                    continue;
                }

                // Each await waits until that tab's page has loaded and received its objects and
                // values before the next tab is created.
                await DlgSimpleTabsUtils.TabToDialog(dlgSimpleTabs.Tabs, x, OthersClasses);
            }

            this.dlgSimpleTabs.Tabs.SelectedIndex = SelectTab;

            // Runs on every close, whether by OK, Cancel or the close box, while the window still
            // exists, so the pages can still be read.
            this.dlgSimpleTabs.Closing += (object sender, System.ComponentModel.CancelEventArgs e) =>
            {
                try
                {
                    DlgSimpleTabs x = (DlgSimpleTabs)sender;

                    // Reads the dialog's own DialogResult property, which only the OK and Cancel
                    // handlers set; closing by the close box leaves it null, and that counts as
                    // not confirmed.
                    if ((x.DialogResult != null) && x.DialogResult.Value)
                    {
                        foreach (var y in tabControlItemInfos)
                        {
                            if (!y.Visible)
                            {
                                continue;
                            }

                            // Pages are read in list order; hidden tabs are skipped because they
                            // never got a page.
                            y.iTabControlItemInfoUserControl.GetValues();

                            if (y.dataToFromPage != null)
                            {
                                foreach (object o in y.dataToFromPage)
                                {
                                    // Only SetupWrapper objects are saved; other data objects are
                                    // left as the page left them.
                                    if (o is EvtaDor.Setup.SetupWrapper)
                                    {
                                        ((EvtaDor.Setup.SetupWrapper)o).Save(EvtaDor.Xml.XmlSerialization.EnumParams.None);
                                    }
                                }
                            }
                        }

                        if (this.OnDlgClosed != null)
                        {
                            this.OnDlgClosed(true);
                        }
                    }
                    else
                    {
                        if (this.OnDlgClosed != null)
                        {
                            this.OnDlgClosed(false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A page or a save that fails is shown, and the caller is told that the
                    // settings were not all taken over.
                    MessageBox.Show(ex.Message, this.Header, MessageBoxButton.OK);
                    if (this.OnDlgClosed != null)
                    {
                        this.OnDlgClosed(false);
                    }
                }
            };


            // Blocks until the dialog closes, so the Task from Show finishes only after the
            // closing handler has run.
            this.dlgSimpleTabs.ShowDialog();
        }


        public void Close()
        {
            if (this.dlgSimpleTabs != null)
            {
                this.dlgSimpleTabs.Close();
            }
        }

        /// <summary>
        /// Adds one tab holding a Frame that navigates to tabContent and inserts that tab before
        /// returning. The returned Task completes once the page has arrived and been given its
        /// objects and values.
        /// </summary>
        public static System.Threading.Tasks.Task<ITabControlItemInfoUserControl> TabToDialog(TabControl tabControl, TabControlItemInfo taskTabConfigInfo, object[] OthersClasses = null, int pos = -1)
        {
            System.Threading.Tasks.TaskCompletionSource<ITabControlItemInfoUserControl> task = new System.Threading.Tasks.TaskCompletionSource<ITabControlItemInfoUserControl>();

            Frame f = new Frame();

            // The Frame keeps its own navigation history and shows no navigation bar, so each tab
            // shows only its one page.
            f.JournalOwnership = JournalOwnership.OwnsJournal;
            f.NavigationUIVisibility = NavigationUIVisibility.Hidden;
            f.Navigate(new Uri(taskTabConfigInfo.tabContent, UriKind.RelativeOrAbsolute));

            f.Navigated += (object sender, NavigationEventArgs e) =>
            {
                // Ulozime nalezene pokracovani
                taskTabConfigInfo.iTabControlItemInfoUserControl = (ITabControlItemInfoUserControl)((Frame)sender).Content;

                // When the Frame's content is null, setup is skipped but the task still completes,
                // with null.
                if (taskTabConfigInfo.iTabControlItemInfoUserControl != null)
                {
                    // The page gets its tab's own data first, then the shared objects; for
                    // example, data {a, b} and shared {s} give a, b, s.
                    List<object> others = new List<object>();

                    if (taskTabConfigInfo.dataToFromPage != null)
                    {
                        others.AddRange(taskTabConfigInfo.dataToFromPage);
                    }

                    if (OthersClasses != null)
                    {
                        others.AddRange(OthersClasses);
                    }

                    // ClassesToDlg runs before SetValues, so the objects are in place when
                    // SetValues runs.
                    taskTabConfigInfo.iTabControlItemInfoUserControl.ClassesToDlg(others);

                    taskTabConfigInfo.iTabControlItemInfoUserControl.SetValues();
                }

                task.SetResult(taskTabConfigInfo.iTabControlItemInfoUserControl);
            };

            // Pokud neni zadana pozice, pak pridame na konec
            if (pos < 0)
            {
                // Example: with two tabs already present, pos becomes 2 and the new tab goes last.
                pos = tabControl.Items.Count;
            }


            tabControl.Items.Insert(pos, new TabItem
            {
                Header = taskTabConfigInfo.tabName,

                Content = f,
                FontWeight = FontWeights.Bold
            });

            return task.Task;
        }
    }


}
