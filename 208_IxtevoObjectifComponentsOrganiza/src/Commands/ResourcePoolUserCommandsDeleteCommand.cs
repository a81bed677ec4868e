/*
 * Deletes a resource pool member through the base delete command. It supplies localized confirm
 * texts with fixed English fallbacks and resolves the element name from DevianceContextEntityId.
 * Unlike the pool delete command, it does not turn on a references check.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
	[CommandPosition(0)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePoolUser")]
	public class ResourcePoolUserCommandsDeleteCommand : GenericDeleteViewCmd
	{

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		/// <summary>
		/// A localized text starting with "@" is replaced by the hard-coded caption. Any other text
		/// is returned as localized.
		/// </summary>
		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{
			string retVal = LocalizationService.Localize("ResourcePoolUserCommandsDeleteCommand_ConfirmCaption");

			if (retVal.StartsWith("@"))
				retVal = "Delete Staff Pool Member";
			return retVal;
		}

		/// <summary>
		/// Same "@" fallback as the caption, giving the fixed English question.
		/// </summary>
		protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{
			string retVal = 
				LocalizationService.Localize("ResourcePoolUserCommandsDeleteCommand_ConfirmQuestion");
			if (retVal.StartsWith("@"))
				retVal = "Are you sure you want to delete the Staff Pool Member?";
			return retVal;
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// The name used in the confirmation is resolved from DevianceContextEntityId.
		/// </summary>
		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
		}
	}
}
