/*
 * Code-behind for the activation panel. On load, it fills the target pickers from the shared app
 * info and the fields from the shared user info. Activate copies the inputs into the shared user
 * record, awaits AppActivationUtils.Activate, then redraws. Deactivate calls
 * AppActivationUtils.DeActivate and redraws. OutText is the single place that maps the activation
 * state, user error, user type, validity date and groups onto labels, and locks the inputs while
 * activation is done.
 */
namespace EvtaDor.Security
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using EvtaDor.Controls;
    using EvtaDor.Graphics;
    using EvtaDor.Infos;

    /// <summary>
    /// Interaction logic for UCAppActivation.xaml
    /// </summary>
    public partial class UCAppActivation : UserControl
    {
        /// <summary>
        /// 
        /// </summary>
        public UCAppActivation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // The choices come from '|'-separated lists in the app's Ext group, for example "A|B"
            // gives two entries. A blank setting leaves the combo box without items.
            cbTargetArea.ItemsSource = string.IsNullOrWhiteSpace(InfoAppStatic.Info.Ext.TargetArea) ? null :
                                       InfoAppStatic.Info.Ext.TargetArea.Split('|');
            cbTargetLocation.ItemsSource = string.IsNullOrWhiteSpace(InfoAppStatic.Info.Ext.TargetLocation) ? null : 
                                           InfoAppStatic.Info.Ext.TargetLocation.Split('|');


            if (!string.IsNullOrWhiteSpace(InfoUserStatic.Info.TargetArea)) 
            { 
                // A stored value is put in as text, so it is shown even when it is not one of the
                // listed choices.
                cbTargetArea.Text = InfoUserStatic.Info.TargetArea; 
            }
            else 
            { 
                // With no stored value, the first choice is preselected.
                cbTargetArea.SelectedIndex = 0; 
            }

            if (!string.IsNullOrWhiteSpace(InfoUserStatic.Info.TargetLocation)) 
            { 
                cbTargetLocation.Text = InfoUserStatic.Info.TargetLocation; 
            }
            else 
            { 
                cbTargetLocation.SelectedIndex = 0; 
            }
            
            if (!string.IsNullOrWhiteSpace(InfoUserStatic.Info.Ident)) 
            { 
                tbUserIdent.Text = InfoUserStatic.Info.Ident; 
            }
            else 
            { 
                // This fixed ten-digit value is used when no user ident is stored, and it passes
                // the ten-digit length check in CheckUserParams.
                tbUserIdent.Text = "0101000011"; 
            }
            
            // The password box always starts empty; OutText refills it only when activation is
            // already done.
            tbUserPsw.Text = string.Empty;

            OutText();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void OnActiveClick(object sender, RoutedEventArgs e)
        {
            // Reset runs before the fields are copied, so it cannot overwrite the values just
            // taken from the controls.
            InfoUserStatic.Info.Reset();
            {
                InfoUserStatic.Info.TargetArea = cbTargetArea.Text;
                InfoUserStatic.Info.TargetLocation = cbTargetLocation.Text;
                InfoUserStatic.Info.Ident = tbUserIdent.Text;
                InfoUserStatic.Info.Psw = tbUserPsw.Text;
            }

            // The handler is async void, as WPF event handlers must be, so the display update
            // below runs only after activation finishes. Any exception from Activate is not caught
            // here.
            await AppActivationUtils.Activate();

            OutText();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeActiveClick(object sender, RoutedEventArgs e)
        {
            AppActivationUtils.DeActivate();

            OutText();
        }

        /// <summary>
        /// 
        /// </summary>
        private void OutText()
        {
            // The stored password is shown only while the state is DoneActive; in every other
            // state the box is cleared.
            tbUserPsw.Text = (AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.DoneActive) ?
                              InfoUserStatic.Info.Psw : string.Empty;

            // The status text is the Description Name attached to the state's enum value.
            var frAttr = AttributesUtils.GetDescriptionAttribute(AppActivationUtils.ActivationState);
            lActivationStatus.Content = frAttr.Name;

            if (AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.DoneActive)
            {
                lActivationError.Content = "(OK)";
            }
            else if (AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.CheckUser)
            {
                // In the CheckUser state, the message comes from the user error that
                // CheckUserParams stores, for example "Chyba(Heslo)" for a bad password.
                var userError = AttributesUtils.GetDescriptionAttribute(InfoUserStatic.Info.UserError);
                lActivationError.Content = "Uživatel: " + userError.Name;
            }
            else
            {
                var appError = AttributesUtils.GetDescriptionAttribute(AppActivationUtils.ActivationError);
                lActivationError.Content = "Chyba: " + appError.Name;
            }


            // Green marks only the DoneActive state; every other state shows in red.
            lActivationStatus.Foreground = SolidColorBrushes.GetByColor(AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.DoneActive ? Colors.Green : Colors.Red);



            lUserTypeInfo.Content = AttributesUtils.GetDescriptionAttribute(InfoUserStatic.Info.UserType).Name;
            // A null TimeValid means no expiry, matching ValidTimeTo, which returns null for
            // unlimited passwords. Otherwise the custom format puts the literal labels after the
            // day, month and four-digit year.
            lTimeValidInfo.Content = InfoUserStatic.Info.TimeValid == null ? "(Neomezeno)" : InfoUserStatic.Info.TimeValid.Value.ToString("dd'(den) 'MM'(měsíc)' yyyy'(rok)'");

            // These show which of the eight groups SetUserParams decoded from the password, for
            // example "Skupiny 1, 3".
            lExtraTasksInfo.Content = UserIdentAndPsw.GetFrendlyStringFromGroups(InfoUserStatic.Info.ExtraGroups);
            lExpermTasksInfo.Content = UserIdentAndPsw.GetFrendlyStringFromGroups(InfoUserStatic.Info.ExpermGroups);


            if (!string.IsNullOrWhiteSpace(InfoAppStatic.Info.AddTypeInfo))
            {
                lAppTypeInfo.Content = InfoAppStatic.Info.AddTypeInfo;
            }
            else { lAppTypeInfo.Content = "(Neuvedeno)"; }

            /// запрет для активации
            cbTargetArea.IsEnabled = true;
            // Every input is first enabled, then disabled again below when activation is done, so
            // the final state depends only on the current activation state.
            cbTargetLocation.IsEnabled = true;
            tbUserIdent.IsEnabled = true;
            tbUserPsw.IsEnabled = true;
            bActivate.IsEnabled = true;

            // While activation is done, the target, ident, password and Activate button are
            // locked; DeActivate must run before they can be edited.
            if (AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.DoneActive)
            {
                cbTargetArea.IsEnabled = false;
                cbTargetLocation.IsEnabled = false;
                tbUserIdent.IsEnabled = false;
                tbUserPsw.IsEnabled = false;
                bActivate.IsEnabled = false;
            }

            /// запрет для активации
            bDeActivate.IsEnabled = AppActivationUtils.ActivationState == AppActivationUtils.EnumActivationState.DoneActive;
        }
    }
}
