/*
 * Deletes a resource pool, with a references check before deletion. The base delete command drives
 * the flow and calls back for the confirm caption, the question, and the element name and
 * references. The confirm texts come from localization, with fixed English fallbacks.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
	/// <summary>
	/// Position 0 puts it first among the pool's commands. No access-right attribute is set here.
	/// </summary>
	[CommandPosition(0)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ResourcePool")]
	public class ResourcePoolCommandsDeleteCommand : GenericDeleteViewCmd
	{

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{
			// When the localized text starts with "@", the hard-coded caption is used instead. For
			// example, a result of "@ResourcePoolCommandsDeleteCommand_ConfirmCaption" becomes
			// "Delete Staff Pool".
			string retVal = LocalizationService.Localize("ResourcePoolCommandsDeleteCommand_ConfirmCaption");

			if (retVal.StartsWith("@"))
				retVal = "Delete Staff Pool";
			return retVal;
		}

		protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{
			string retVal = 
				LocalizationService.Localize("ResourcePoolCommandsDeleteCommand_ConfirmQuestion");
			if (retVal.StartsWith("@"))
				retVal = "Are you sure you want to delete the Staff Pool?";
			return retVal;
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Resolves the name from DevianceContextEntityId rather than from the view model itself.
		/// </summary>
		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
		}

		/// <summary>
		/// Returning true makes the base delete use TryGetElementNameAndReferences below, so
		/// references can be reported with the name.
		/// </summary>
		public override bool DeleteWithReferencesCheck
		{
			get { return true; }
		}

		public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
		}
	}
}
