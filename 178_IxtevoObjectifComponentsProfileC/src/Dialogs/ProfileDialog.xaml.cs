/*
 * Code-behind for a WPF profile dialog: OK closes it with a positive result, and each profile-type
 * radio button, when checked, sets the matching flag on the ProfileDialogModel bound as
 * DataContext.
 */
using System.Windows;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationXaml.Dialogs
{
    public partial class ProfileDialog : Window
    {
        public ProfileDialog()
        {
            InitializeComponent();
        }

        void OnOk(object sender, System.Windows.RoutedEventArgs e)
        {
            // For a window opened with ShowDialog, setting DialogResult closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }

        private void ProfileType_Checked(object sender, RoutedEventArgs e)
        {
            ProfileDialogModel model = DataContext as ProfileDialogModel;
            // A check that fires before a ProfileDialogModel is bound, or with another
            // DataContext, is ignored.
            if (model == null)
            {
                return;
            }

            // Senders are matched by reference to the named radio buttons; any other sender
            // changes nothing.
            if (sender == rbIsGlobal)
            {
                model.IsGlobal = true;
            }
            else if (sender == rbIsPrivate)
            {
                model.IsPrivate = true;
            }
            else if (sender == rbIsGroupOrUserProfile)
            {
                model.IsGroupOrUserProfile = true;
            }
        }
    }
}
