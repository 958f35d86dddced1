/*
 * Manages named profiles, each stored as a subdirectory of a base directory with an optional
 * ProfileSetup.xml holding its name and note. A global setup file records whether profiles are
 * enabled, whether to ask at every start, and the last used profile. Init loads that setup and
 * then either shows the selection dialog or picks the active profile directly. Select, Create and
 * Remove are driven from DlgProfile and share its controls through the dlgProfile field.
 * UpdateListOfProfiles rescans the disk on every call, guarantees a Vychozi entry, and falls back
 * to it when profiles are disabled or the wanted name is missing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Serialization;
using EvtaDor.DirsAndFiles;
using EvtaDor.Others;
using EvtaDor.Setup;
using EvtaDor.Xml;

namespace EvtaDor.Profile
{
    /// <summary>
    /// Konkretni profil (nactena data)
    /// </summary>
    public class OneProfileSetup
    {
        /// <summary>
        /// nazev adresare profilu
        /// </summary>
        [XmlIgnore]
        public string DirName { get; set; }
        /// <summary>
        /// Nazev profilu pro pouziti ve sw
        /// </summary>
        [XmlElement("Name")]
        public string Name { get; set; }
        /// <summary>
        /// Poznamka k profilu
        /// </summary>
        [XmlElement("Note")]
        public string Note { get; set; }

        /// <summary>
        /// Example: Name "Work" with Note "office" gives "Work (office)"; a blank note gives just
        /// "Work".
        /// </summary>
        public override string ToString()
        {
            return Name + (!string.IsNullOrWhiteSpace(Note) ? " (" + Note + ")" : string.Empty);
        }
    }

    /// <summary>
    /// Global settings persisted through SetupWrapper. ProfileLast is matched against profile
    /// names, not directory names.
    /// </summary>
    public class ProfilesSetup
    {
        /// <summary>
        /// Profil pouzity pri posledni operaci
        /// </summary>
        public string ProfileLast = ProfileUtils01.Default;

        /// <summary>
        /// Zda je povoleno pouzivani ruznych profilu nebo jen jeden default
        /// </summary>
        public bool Enable { get; set; } = false;

        /// <summary>
        /// Zda se ve vychozim startu vzdy dotazovat na profil
        /// </summary>
        public bool ShowAlways = false;
    }

    /// <summary>
    /// Core informace o profilech
    /// </summary>
    public class ProfileStatic
    {
        /// <summary>
        /// Created on first access and reused afterwards, so every caller shares one manager and
        /// its Init guard.
        /// </summary>
        static ProfileUtils01 profile = null;

        public static ProfileUtils01 Profiles
        {
            get
            {
                if (profile == null)
                    profile = new ProfileUtils01();

                return profile;
            }
        }
    }

    /// <summary>
    /// Core pro management profilu
    /// </summary>
    public class ProfileUtils01
    {
        #region MemberVars

        // Data
        DlgProfile dlgProfile = null;
        /// <summary>
        /// Bazovy adresar pro vsechny profily
        /// </summary>
        string dirBase = string.Empty;
        /// <summary>
        /// Fallback active profile whose name and directory are both Vychozi. It is also inserted
        /// into the list when no scanned profile carries that name.
        /// </summary>
        OneProfileSetup ProfileDefault = new OneProfileSetup() { DirName = ProfileUtils01.Default, Name = ProfileUtils01.Default };

        /// <summary>
        /// Nactene profily
        /// </summary>
        List<OneProfileSetup> profiles = new List<OneProfileSetup>();
        /// <summary>
        /// Aktualne nastaveny profil pro tento start aplikace
        /// </summary>
        public OneProfileSetup ProfileActual { get; private set; }

        /// <summary>
        /// Globalni nastaveni (akce kdy spustit dialog pro vyber profilu)
        /// </summary>
        SetupWrapper<ProfilesSetup> setup = new SetupWrapper<ProfilesSetup>(true) { FileName = GlobalProfileSetupFileName };
        #endregion

        #region Constants

        /// <summary>
        /// Zajisteni povinneho profilu, aby se vubec nemusel kontrolovat profile ve sw
        /// </summary>
        public const string Default = "Vychozi";
        // Soubor s nastavenim systemu profilu
        const string GlobalProfileSetupFileName = "ProfilesSetup";
        // nazev soubor s parametry profilu
        const string OneProfileSetupFileName = "ProfileSetup.xml";
        // Novy typ profilu - 1
        public const string profileNewTyepA = "Zcela čistý";
        // Novy typ profilu - 2
        public const string profileNewTyepB = "Kopie nastaveného";

        #endregion

        #region Init

        /// <summary>
        /// Makes Init run only once per instance; later calls return at once, even with a different
        /// base directory or profile name.
        /// </summary>
        bool initOK = false;
        #endregion

        #region Methods public

        /// <summary>
        /// Spusteni vyberu profilu
        /// </summary>
        /// <param name="dirBaseIn"></param>
        /// <param name="profileName"></param>
        public void Init(Window owner, string dirBaseIn, string profileName = null)
        {
            if (initOK)
                return;

            setup.LocationType = SpecialDirs.EnumLocationType.InPath;
            // The global setup file is placed in the same base directory whose subdirectories are
            // scanned as profiles.
            setup.InPath = dirBase = dirBaseIn;
            setup.LoadOrCreate(false);
            // With ShowAlways set, the dialog decides the active profile and profileName is
            // ignored. Otherwise profileName, then ProfileLast, picks it.
            if (setup.Items.ShowAlways)
            {
                Select(owner);
            }
            else
            {
                UpdateListOfProfiles(false, profileName);
            }

            initOK = true;
        }

        /// <summary>
        /// Spusteni vyberu profilu
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="useNewProfileNow"></param>
        public bool Select(Window owner, bool useNewProfileNow = true)
        {
            // A new dialog is created on each call. It must be stored in dlgProfile before
            // UpdateListOfProfiles(true), because that method fills the dialog's combo box.
            dlgProfile = new DlgProfile() { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            if (owner != null)
                dlgProfile.Owner = owner;
            dlgProfile.profileUtils = this;

            // Nastavení dialogu
            dlgProfile.cbProfilesEnable.IsChecked = setup.Items.Enable;
            dlgProfile.cbShowAlways.IsChecked = setup.Items.ShowAlways;

            UpdateListOfProfiles(true);

            // With profiles disabled, only the settings checkboxes stay usable.
            dlgProfile.gbSelection.IsEnabled = dlgProfile.gbNew.IsEnabled = dlgProfile.gbDelete.IsEnabled = setup.Items.Enable;

            // Cancel, close and the settings-save button all set DialogResult to false and leave
            // here with ProfileLast untouched.
            if (dlgProfile.ShowDialog() == false)
                return false;

            // The combo box items are the OneProfileSetup objects placed there by
            // UpdateListOfProfiles.
            var p = dlgProfile.cbProfiles.SelectedItem as OneProfileSetup;

            setup.Items.ProfileLast = p.Name;
            // SelectAndAppRestart passes false: only ProfileLast is recorded, and the restarted
            // process picks it up at Init.
            if (useNewProfileNow)
                ProfileActual = p;

            // Also stores the dialog's checkbox states, without restarting.
            SaveSettings(false);

            dlgProfile = null;

            return true;
        }

        /// <summary>
        /// Vytvoreni noveho profulu
        /// </summary>
        public void Create(string type, string name, string note)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                MessageBox.Show("Neni platny nazev profilu!", "Novy profil");
                return;
            }

            var pNew = new OneProfileSetup() { Name = name, Note = note };
            pNew.DirName = Cestina01.RemoveDiacritism(name);
            // Duplicates are checked on DirName, not Name, so two names that reduce to the same
            // directory string are rejected.
            pNew.DirName = Regex.Replace(pNew.DirName, " ", "");
            if (profiles.Find(item => item.DirName == pNew.DirName) != null)
            {
                MessageBox.Show("Profil s timto nazvem jiz existuje!", "Novy profil");
                return;
            }

            var dir = Path.Combine(dirBase, pNew.DirName);

            Directory.CreateDirectory(dir);

            // The source is the active profile's directory, or Vychozi when profiles are disabled.
            // The copy runs before the new profile's own setup file is written.
            if (type == profileNewTyepB)
                Dirs.DirectoryCopy(Path.Combine(dirBase, ProfileActualDir), dir);

            XmlSerialization.ClassToXmlFile<OneProfileSetup>(dir, OneProfileSetupFileName, pNew);

            UpdateListOfProfiles(true);
        }

        /// <summary>
        /// Odstraneni aktualniho profilu
        /// </summary>
        public void Remove()
        {
            var p = dlgProfile.cbProfiles.SelectedItem as OneProfileSetup;

            // Compares by name. Example: selecting Vychozi, or the profile this process is running
            // with, only shows the message.
            if (p.Name == ProfileUtils01.Default || p.Name == ProfileActual.Name)
            {
                MessageBox.Show("Profil 'Vychozi' nebo prave aktivni nelze odstranit!", "Odstraneni profilu");
                return;
            }

            var dir = Path.Combine(dirBase, p.DirName);

            // The recursive delete removes the profile directory together with all its files.
            Directory.Delete(dir, true);

            UpdateListOfProfiles(true);
        }

        /// <summary>
        /// Uzavreni okna a volani aplikace s novym nastavenim profilu
        /// </summary>
        /// <param name="windows"></param>
        public void SelectAndAppRestart(Window windows)
        {
            // Select with false leaves ProfileActual unchanged; when the dialog is cancelled, no
            // restart happens.
            if (!Select(windows, false))
                return;

            // Starts a new copy of the running executable before shutting this one down, so the
            // new process reads the saved ProfileLast during Init.
            Process.Start(Environment.ProcessPath);
            Application.Current.Shutdown();
        }

        public bool ButtonSettngSaveEnable()
        {
            // True when either checkbox differs from the saved value. Example: Enable saved as
            // false and the box now checked gives true. IsChecked.Value requires that neither box
            // is in the null state.
            return dlgProfile.cbProfilesEnable.IsChecked.Value != setup.Items.Enable || 
                !(dlgProfile.cbShowAlways.IsChecked.Value == setup.Items.ShowAlways);
        }

        public void SaveSettings(bool restart = true)
        {
            setup.Items.ShowAlways = dlgProfile.cbShowAlways.IsChecked.Value;
            setup.Items.Enable = dlgProfile.cbProfilesEnable.IsChecked.Value;
            // Turning profiles off resets ProfileLast, so after re-enabling them the next start
            // still begins with Vychozi until another profile is chosen.
            if (!setup.Items.Enable)
            {
                setup.Items.ProfileLast = ProfileUtils01.Default;
            }

            // The save happens before the restart so that the new process sees the new settings.
            setup.Save();

            if (!restart)
                return;

            Process.Start(Environment.ProcessPath);
            Application.Current.Shutdown();
        }

        #endregion

        #region Methods private

        void UpdateListOfProfiles(bool toComboBox, string profileName = null)
        {
            // Rebuilt from disk on every call, so directories added or removed outside the
            // application show up.
            profiles.Clear();
            OneProfileSetup p = null;
            foreach (var dir in Directory.GetDirectories(dirBase))
            {
                p = null;
                // A directory without a setup file is still listed, named after the directory. A
                // directory named Vychozi without one is skipped, so the built-in default takes
                // its place.
                if (File.Exists(Path.Combine(dir, OneProfileSetupFileName)))
                {
                    p = XmlSerialization.XmlFileToClass<OneProfileSetup>(dir, OneProfileSetupFileName);
                }

                if (p == null && Path.GetFileName(dir) != ProfileUtils01.Default)
                {
                    p = new OneProfileSetup() { Name = Path.GetFileName(dir) };
                }

                if (p != null)
                {
                    // DirName is not serialized, so it is always taken from the real directory
                    // name rather than from the file.
                    p.DirName = Path.GetFileName(dir);
                    profiles.Add(p);
                }
            }

            // Pokud neni "Vychozi" v seznamu tak jej pridat
            if (profiles.Find(new Predicate<OneProfileSetup>(item => item.Name == ProfileDefault.Name)) == null)
            {
                profiles.Insert(0, ProfileDefault);
            }

            ProfileActual = null;

            // Priority order: explicit profileName, then ProfileLast, both compared exactly
            // against Name.
            if (!string.IsNullOrWhiteSpace(profileName))
            {
                ProfileActual = profiles.Find(item => item.Name == profileName);
            }
            else if (!string.IsNullOrWhiteSpace(setup.Items.ProfileLast))
            {
                ProfileActual = profiles.Find(item => item.Name == setup.Items.ProfileLast);
            }

            // Example: with Enable false and ProfileLast "Work", the default profile is still the
            // result.
            if (!setup.Items.Enable || ProfileActual == null)
            {
                ProfileActual = ProfileDefault;
            }

            if (toComboBox)
            {
                // Resetting to null first makes the combo box re-read the list, which is the same
                // instance refilled in place.
                dlgProfile.cbProfiles.ItemsSource = null;
                dlgProfile.cbProfiles.ItemsSource = profiles;
                dlgProfile.cbProfiles.SelectedItem = ProfileActual;
            }
        }

        #endregion


        #region Props ProfileActualName

        /// <summary>
        /// Both properties fall back to the default profile when profiles are disabled, the same
        /// rule UpdateListOfProfiles applies.
        /// </summary>
        public string ProfileActualName => setup.Items.Enable && ProfileActual != null ? ProfileActual.Name : ProfileDefault.Name;

        public string ProfileActualDir => setup.Items.Enable && ProfileActual != null ? ProfileActual.DirName : ProfileDefault.DirName;
        public SpecialDirs.EnumLocationType ProfileActualExtLoc => SpecialDirs.EnumLocationType.InPath;
        /// <summary>
        /// Example: base directory "base" with active profile directory Work gives base\Work.
        /// </summary>
        public string ProfileActualExtDir => Path.Combine(dirBase, ProfileActualDir);

        #endregion

    }
}
