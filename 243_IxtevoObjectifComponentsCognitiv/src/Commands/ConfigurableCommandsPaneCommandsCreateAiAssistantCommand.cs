/*
 * Starts creating an AI assistant command from the configurable commands pane, passing the
 * "AdditionalChildren" collection name to the base. Execute only initializes a fresh command
 * dialog model from the pane's view model and shows it. Storing happens in the dialog's save
 * command, which inserts a model without EntityId under that same collection name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands {
    [CommandContext("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ConfigurableCommandsPaneModel")]
    [CommandPosition(100)]
    public class ConfigurableCommandsPaneCommandsCreateAiAssistantCommand : CreateViewWithDialogCmd<ViewModel, ConfigurableAiAssistantCommandDialogModel, ConfigurableAiAssistantCommandViewModel>, IConfigurableCommandsPaneCreateCommand {
        public ConfigurableCommandsPaneCommandsCreateAiAssistantCommand() : base("AdditionalChildren") {
        }

        public override void Execute(ViewModel contextViewModel, object contextView) {
            var dialogModel =
                ViewModelService.InitViewModel<ConfigurableAiAssistantCommandDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }
    }
}
