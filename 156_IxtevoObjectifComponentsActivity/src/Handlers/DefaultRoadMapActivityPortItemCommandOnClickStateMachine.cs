/*
 * Runs a clicked road map activity port item's default command on a preview double click. The
 * command is picked from the view model's generic commands, keeping the last one marked as
 * default. That command is used only if it is an
 * OrganizationRoadMapActivityPortGenericCommandWrapper whose IsDefault is true. Otherwise the
 * command service's commands for the view model are used, but only when there is exactly one. With
 * no command found, the click is reported as unhandled.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Handlers
{
	public class DefaultRoadMapActivityPortItemCommandOnClickStateMachine : SelectStateMachine
	{

		#region OnClick preview events


		[SemanticEventHandlerAttribute(SemanticEvents.PreviewMouseDoubleClick)]
		public override HandlerResponse PreviewDoubleClick(BaseSemanticEventParams semanticEventParams)
		{
			 var previewArgs = semanticEventParams as PreviewDoubleClickEventParams;
			 if (previewArgs.ViewModel != null)
			 {
				  var viewModelCommand = GetDefaultCommandForViewModel(previewArgs.ViewModel);
				  if (viewModelCommand != null)
				  {
					    // The container view model is passed as the contextView argument. Handled
					    // is returned only when a command actually ran.
					    viewModelCommand.Execute(previewArgs.ViewModel, previewArgs.ContainerViewModel); 
						 return HandlerResponse.Handled;
				  }
			 }
			 return HandlerResponse.Unhandled;
		}
		private static IViewModelCommand GetDefaultCommandForViewModel(ViewModel viewModel)
		{
			 IViewModelCommand? result = null;
			 // Later matches overwrite earlier ones, so the last default command wins.
			 foreach (var command in viewModel.GenericCommands)
			 {
				 if (DefaultCommandAttributeExtension.IsDefaultCommand(command))
				    {
					    result = command;
					}
			}
			// A default command of any other type is ignored here and the fallback below is used.
			if (result is OrganizationRoadMapActivityPortGenericCommandWrapper wrapper)
			{
				if (wrapper.IsDefault)
				   return result;
			}

			var commands = CommandService.GetViewModelCommands(viewModel).Values;
			 // With zero or several registered commands, no command is chosen.
			 if (commands.Count() == 1)
			    return commands.First();

			 return null;
		}
		#endregion

	} // class DefaultRoadMapActivityPortItemCommandOnClickStateMachine
} // namespace
