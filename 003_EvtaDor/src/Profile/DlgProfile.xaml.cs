/*
 * Dialog window for choosing, creating and removing profiles and for changing the profile
 * settings. All the work is handed to the ProfileUtils01 instance in profileUtils, which also
 * fills this dialog's profile list and reads its checkboxes. The DialogResult set by the buttons
 * tells ProfileUtils01.Select whether a profile was chosen.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using EvtaDor.DirsAndFiles;
using EvtaDor.Others;
using EvtaDor.Setup;
using EvtaDor.Xml;

namespace EvtaDor.Profile
{
    /// <summary>
    /// Interaction logic for DlgProfile.xaml
    /// </summary>
    public partial class DlgProfile : Window
    {
        /// <summary>
        /// Must be assigned before the dialog is shown, because every button handler calls into it;
        /// ProfileUtils01.Select assigns it.
        /// </summary>
        public ProfileUtils01 profileUtils = null;

        public DlgProfile()
        {
            InitializeComponent();
        }

        private void WindowOnLoaded(object sender, RoutedEventArgs e)
        {
            cbNewType.ItemsSource = new string[]{ ProfileUtils01.profileNewTyepA, ProfileUtils01.profileNewTyepB};
            cbNewType.SelectedIndex = 0;
        }

        private void ButtonSelectOnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ButtonCreateOnClick(object sender, RoutedEventArgs e)
        {
            // The input fields below are reset even when Create rejects the name as empty or as a
            // duplicate.
            profileUtils.Create(cbNewType.SelectedItem as string, tbNewName.Text, tbNewNote.Text);

            cbNewEnable.IsChecked = false;
            cbNewType.SelectedIndex = 0;
            tbNewName.Text = tbNewNote.Text = string.Empty;
        }

        private void ButtonRemoveOnClick(object sender, RoutedEventArgs e)
        {
            profileUtils.Remove();

            cbRemoveEnable.IsChecked = false;
        }

        private void ProfilesSettingsOnChanged(object sender, RoutedEventArgs e)
        {
            bSetttingSave.IsEnabled = profileUtils.ButtonSettngSaveEnable();
        }

        private void ButtonSetttingSaveOnClick(object sender, RoutedEventArgs e)
        {
            // A false DialogResult closes the dialog, so Select returns without taking a profile;
            // SaveSettings(true) then stores the checkbox states and restarts the application.
            DialogResult = false;
            profileUtils.SaveSettings(true);
        }

        private void BorderMoveOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void BorderCloseOnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A false result makes ShowDialog in Select return false, so the active profile and
            // ProfileLast stay unchanged.
            DialogResult = false;
            SystemCommands.CloseWindow(this);
        }

    }
}
