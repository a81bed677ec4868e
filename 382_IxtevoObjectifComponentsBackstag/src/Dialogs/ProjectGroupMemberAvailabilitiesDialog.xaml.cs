/*
 * Code-behind for the member availabilities dialog; its only logic closes the window with a true
 * DialogResult when OK is pressed, returning that result to ShowDialog.
 */
using System.Windows;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// ProjectGroupMemberAvailabilitiesDialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ProjectGroupMemberAvailabilitiesDialog
    {
        /// <summary>
        /// 생성자.
        /// </summary>
        public ProjectGroupMemberAvailabilitiesDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
