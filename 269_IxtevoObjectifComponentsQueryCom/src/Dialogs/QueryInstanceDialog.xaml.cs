using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using Ixtevo.RiaFramework.RiaXamlView;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Infragistics.Windows.DataPresenter;
using Ixtevo.RiaFramework.RiaFilter;
using System.Windows.Controls.Primitives;
using static Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors.GridViewColumnResize;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    /// <summary>
    /// Interaction logic for QueryInstanceDialog.xaml
    /// </summary>
    public partial class QueryInstanceDialog : Window 
    {
        public QueryInstanceDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Runs in the preview phase so a key press is swallowed before any button sees it
            // while either save command is still working.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                // We got a problem here: when hitting return on a dialog button, .NET will generate a second "Click" event
                // on the button that is the default button on the dialog. In this case this is the "Cancel" button which
                // would close the dialog. This behavior does not happen when the occurrence of the "Click" Event is faster
                // than the return or is only processed by e.g. setting a break point.
                // This Work is the only solution I've found that does not rely on a timing.
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The closing event can arrive before the buttons or their commands exist, so closing
            // is then allowed without a check.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null)
            {
                return;
            }

            if (SaveButton == null || SaveButton.Command == null)
            {
                return;
            }

            // Both commands are checked because either button can start a save, and closing stays
            // blocked until both report they are idle.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                // Do not let the dialog being closed as long as we are waiting for the "Save" command to return.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Asks the context element list to fit its columns again, since a new execution kind can
        /// change what the list shows.
        /// </summary>
        private void ExecutionKind_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A list without the resize behaviour attached gives null here, and in that case
                // nothing is resized.
                ListViewResizeBehavior behavior = ListViewContextElements.GetValue(ListViewResizeBehaviorProperty) as ListViewResizeBehavior;
                if (behavior != null)
                {
                    behavior.Resize();
                }
            }
            catch
            {
                ; // if the dialog is not initialized the listview was not initialized and does not has a resize behavior
            }
        }

        private void IconClick(object sender, RoutedEventArgs e)
        {
            // Lets the user pick an icon image from disk, starting in the command icons folder.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.InitialDirectory = ApplicationService.GetComamndIconsPath();
            // Restores the process working directory after the dialog closes, so browsing
            // elsewhere does not change later relative paths.
            dialog.RestoreDirectory = true;
            dialog.Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif"; ;

            // A cancelled or closed file dialog returns false or null, and both leave the icon
            // unchanged.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // Without the expected model there is nowhere to store the image, so the chosen file
            // is ignored.
            QueryInstanceDialogModel dataContext = this.DataContext as QueryInstanceDialogModel;
            if (dataContext == null)
            {
                return;
            }

            // The image is read and resized to 100 by 100 before it is stored; a null result keeps
            // the previous icon.
            byte[] image = ImageService.ReadAndResizeImage(dialog.FileName, 100, 100);
            if (image != null)
            {
                dataContext.Icon = image;
            }
            
        }
    }

    /// <summary>
    /// Picks the join or property template from resources; any other item uses the default
    /// template.
    /// </summary>
    class QueryInstanceDialogTreeViewItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is QueryJoinViewModel)
            {
                // If the key is not found, TryFindResource gives null and the item is shown
                // without a template.
                return (container as FrameworkElement).TryFindResource("QueryJoinTemplate") as DataTemplate;
            }
            else if (item is QueryPropertyViewModel)
            {
                return (container as FrameworkElement).TryFindResource("QueryPropertyTemplate") as DataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
