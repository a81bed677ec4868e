/*
 * Deletes a REST API configuration view after a confirmation. The caption and question are
 * localized, and the question includes the configuration's name. All other behaviour, including
 * the async choice, executability and the deletion itself, is left to DeleteViewCmd.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
	[CommandPosition(900)]
	public class RestApiConfigurationViewDeleteCommand : DeleteViewCmd<RestApiConfigurationViewModel>
	{
		protected override bool GetExecuteAsync(RestApiConfigurationViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(RestApiConfigurationViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

         protected override string GetConfirmCaption(RestApiConfigurationViewModel contextViewModel, object contextView)  
		{      
			return LocalizationService.Localize(@"RestApiConfigurationViewDeleteCommand_ConfirmCaption");
		}

		protected override string GetConfirmQuestion(RestApiConfigurationViewModel contextViewModel, object contextView)
		{
			// The configuration name is filled into the placeholder of the localized question's
			// format string.
			return string.Format(LocalizationService.Localize(@"RestApiConfigurationViewDeleteCommand_ConfirmQuestion"), contextViewModel.Name);
		}
		public override void Execute(RestApiConfigurationViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
