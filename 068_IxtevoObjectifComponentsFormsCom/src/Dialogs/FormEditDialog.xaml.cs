/*
 * Edits the settings held in a FormEditDialogModel. Keyboard input and window closing are blocked
 * while the SaveButton's ViewCommand reports IsWorking. The designer combo box selection is turned
 * into a floating-pane flag. Users can pick image files that are resized and stored as bytes for
 * the create and edit command icons.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Helpers;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;
using System;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Dialogs
{
    public partial class FormEditDialog : Window
    {
        public FormEditDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Uses the save command's IsWorking as the busy signal and swallows keys in the preview
        /// phase while it is true.
        /// </summary>
        private void DockPanel_PreviewKeyDown(System.Object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (((Ixtevo.RiaFramework.RiaXamlView.ViewCommand)(this.SaveButton.Command)).IsWorking)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// If the button or its command is missing, the method returns before the cast and the
        /// window closes normally.
        /// </summary>
        private void Window_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
            // https://stackoverflow.com/questions/3614496/wpf-window-with-mvvm-and-commands-disable-closing-button
            if (SaveButton is null || SaveButton.Command is null)
            {
                return;
            }

            if (((Ixtevo.RiaFramework.RiaXamlView.ViewCommand)(this.SaveButton.Command)).IsWorking)
            {
                e.Cancel = true;
            }
        }

        private void OpenDesignerComboBox_SelectionChanged(System.Object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox senderControl = sender as ComboBox;
            if (senderControl is null)
            {
                return;
            }

            FormEditDialogModel dlg = this.DataContext as FormEditDialogModel;
            if (dlg is null)
            {
                return;
            }

            // Only index 1 selects the floating pane. Index 0, and -1 when nothing is selected,
            // both set the flag to false.
            dlg.OpenDesignerInFloatingPane = senderControl.SelectedIndex == 1;
        }

        private void OpenDesignerWithAutoGeneratorCheckBox_Loaded(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            CheckBox senderControl = sender as CheckBox;
        }

        private void CreateCommandIconClick(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // RestoreDirectory makes the dialog restore the process's current directory after it
            // closes.
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = ApplicationService.GetComamndIconsPath();
            dlg.RestoreDirectory = true;
            dlg.Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif";
            if (dlg.ShowDialog() == true && this.DataContext is FormEditDialogModel)
            {
                FormEditDialogModel model = (FormEditDialogModel)this.DataContext;
                // Called with 100 and 100 as the size arguments. A null result leaves the model's
                // existing icon unchanged. The icon is assigned only if the user confirmed and
                // DataContext is a FormEditDialogModel.
                byte[] data = ImageService.ReadAndResizeImage(dlg.FileName, 100, 100);
                if (data != null)
                {
                    model.CreateCommandIcon = data;
                }
            }
        }

        /// <summary>
        /// Same flow as CreateCommandIconClick, but the result is stored in EditCommandIcon.
        /// </summary>
        private void EditCommandIconClick(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.InitialDirectory = ApplicationService.GetComamndIconsPath();
            dlg.RestoreDirectory = true;
            dlg.Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif";
            if (dlg.ShowDialog() == true && this.DataContext is FormEditDialogModel)
            {
                FormEditDialogModel model = (FormEditDialogModel)this.DataContext;
                byte[] data = ImageService.ReadAndResizeImage(dlg.FileName, 100, 100);
                if (data != null)
                {
                    model.EditCommandIcon = data;
                }
            }
        }
    }
}
