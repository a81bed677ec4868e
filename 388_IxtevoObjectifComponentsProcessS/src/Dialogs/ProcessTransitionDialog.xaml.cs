/*
 * Transition dialog code-behind that closes with a true result on OK. When loaded, it fills in the
 * transition's action and guard configuration if that is not loaded yet. LoadConfiguration accepts
 * either a transition model or a link model wrapping one, and fetches the configuration through
 * GetTransitionConfiguration.
 */
namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Dialogs
{
    using System.Windows;
    using System.Windows.Controls;
    using ProcessStateMachineViewModels;

    /// <summary>
    /// Interaction logic for ProcessTransitionDialog.xaml
    /// </summary>
    public partial class ProcessTransitionDialog
    {
        public ProcessTransitionDialog()
        {
            InitializeComponent();
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void LoadConfiguration(object sender, RoutedEventArgs e)
        {
            ProcessTransitionDialogModel viewModel = null;
            // A link model is unwrapped to its SemanticElement. Any other DataContext leaves
            // viewModel null, and nothing is loaded.
            if (this.DataContext is ProcessTransitionLinkDialogModel)
            {
                viewModel = (this.DataContext as ProcessTransitionLinkDialogModel)?.SemanticElement;
            }
            else if (this.DataContext is ProcessTransitionDialogModel)
            {
                viewModel = this.DataContext as ProcessTransitionDialogModel;
            }

            if (viewModel != null)
            {
                if (viewModel.TransitionConfiguration == null)
                {
                    // An empty configuration gives the loading flag an object to live on until the
                    // fetched configuration replaces it.
                    viewModel.TransitionConfiguration = new ProcessTransitionConfigurationModel();
                }

                if (!viewModel.TransitionConfiguration.AreActionsAndGuardsLoaded)
                {
                    var cachedViewModel = viewModel;
                    cachedViewModel.TransitionConfiguration.IsLoadingConfigurationTypes = true;
                    
                    // GetTransitionConfiguration runs as the command's work on the captured model.
                    // The callback then clears the loading flag on the returned model and assigns
                    // it, replacing the empty one.
                    new UserInterfaceComponent.UiCore.AsyncBackgroundCommand<ProcessTransitionDialogModel, ProcessTransitionConfigurationModel>(
                        GetTransitionConfiguration,
                        (ProcessTransitionConfigurationModel configurationModel) =>
                        {
                            configurationModel.IsLoadingConfigurationTypes = false;
                            cachedViewModel.TransitionConfiguration = configurationModel;
                        }).Execute(cachedViewModel);
                }
            }
        }

        private static ProcessTransitionConfigurationModel GetTransitionConfiguration(ProcessTransitionDialogModel dialogModel)
        {
            return  RiaFramework.RiaViewModel.ViewModelService.QueryViewModel<ProcessTransitionConfigurationModel>(
                                dialogModel.EntityId);
        }
    }
}
