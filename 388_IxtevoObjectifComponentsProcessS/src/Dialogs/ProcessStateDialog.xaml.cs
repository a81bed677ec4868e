/*
 * The code-behind for a WPF dialog whose DataContext is either a ProcessStateDialogModel or a
 * ProcessStateNodeDialogModel that wraps one in SemanticElement. Both the icon handler and the
 * configuration handler branch on that type. Picking an icon opens a file picker, then scales the
 * chosen image to 100 by 100 and stores it on the model. Loading the configuration first makes
 * sure StateConfiguration exists. If its actions are not loaded yet, it hands
 * GetStateConfiguration and a completion callback to AsyncBackgroundCommand, and the callback
 * replaces StateConfiguration with the result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using Microsoft.Win32;
using System.Windows;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    public partial class ProcessStateDialog : Window
    {
        public ProcessStateDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }

        private void StateIconClick(object sender, RoutedEventArgs e)
        {
            var od = new OpenFileDialog {
                InitialDirectory = ApplicationService.GetStateIconsPath(),
                RestoreDirectory = true,
                Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif"
            };

            // ShowDialog returns false or null when the picker is cancelled, so the model is left
            // unchanged.
            if (od.ShowDialog() != true) return;

            if (DataContext is ProcessStateDialogModel)
            {    
                ((ProcessStateDialogModel)DataContext).Icon = ImageService.ReadAndResizeImage(od.FileName, 100, 100);
            }
            else if (DataContext is ProcessStateNodeDialogModel)
            {
                var dialogModel = (ProcessStateNodeDialogModel)DataContext;
                var img = ImageService.ReadAndResizeImage(od.FileName, 100, 100);
                // Only a non-null image replaces the node's existing icon.
                if (img != null)
                    dialogModel.SemanticElement.Icon = img;
            }
        }

        private void LoadConfiguration(object sender, RoutedEventArgs e)
        {
            ProcessStateDialogModel dialogModel = null;
            // The node model is tested first and resolved to the state model it wraps, so both
            // kinds of DataContext end up working on a ProcessStateDialogModel.
            if (DataContext is ProcessStateNodeDialogModel)
                dialogModel = (DataContext as ProcessStateNodeDialogModel).SemanticElement;
            else if (DataContext is ProcessStateDialogModel)
                dialogModel = DataContext as ProcessStateDialogModel;

            // Any other DataContext, or none, makes the click do nothing.
            if (dialogModel == null)
                return;

            // An empty configuration is created so that the loading flag below has an object to be
            // set on.
            if (dialogModel.StateConfiguration == null)
                dialogModel.StateConfiguration = new ProcessStateConfigurationModel();

            if (!dialogModel.StateConfiguration.AreActionsLoaded)
            {
                // The model is held in a local variable, so the callback writes to this model even
                // if DataContext changes before the result arrives.
                var cachedViewModel = dialogModel;
                cachedViewModel.StateConfiguration.IsLoadingConfigurationTypes = true;
                new UserInterfaceComponent.UiCore.AsyncBackgroundCommand<ProcessStateDialogModel, ProcessStateConfigurationModel>(GetStateConfiguration, configurationModel =>
                {
                    // The flag is cleared on the returned configuration, which then replaces the
                    // placeholder that had the flag set.
                    configurationModel.IsLoadingConfigurationTypes = false;
                    cachedViewModel.StateConfiguration = configurationModel;
                }).Execute(cachedViewModel);
            }
        }

        /// <summary>
        /// If the state already has an EntityId, its configuration is queried by that id. Otherwise
        /// a new configuration is initialised from the dialog model and its OwnerEntityId.
        /// </summary>
        private static ProcessStateConfigurationModel GetStateConfiguration(ProcessStateDialogModel dialogModel)
        {
            ProcessStateConfigurationModel result;
            if (dialogModel.EntityId != null)
            {
                result = RiaFramework.RiaViewModel.ViewModelService.QueryViewModel<ProcessStateConfigurationModel>(dialogModel.EntityId);
            }
            else
            {
                result = RiaFramework.RiaViewModel.ViewModelService.InitViewModel<ProcessStateConfigurationModel>(dialogModel, dialogModel.OwnerEntityId);
            }

            return result;
        }
    }
}
