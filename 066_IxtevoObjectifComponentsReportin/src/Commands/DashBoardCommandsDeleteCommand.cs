/*
 * Configures the generic delete command for the DashBoard entity type. It supplies the
 * confirmation caption and question, and resolves the element name and its references for the
 * inherited delete flow. Most members hand straight back to the base class. Both localized texts
 * fall back to fixed English strings when the lookup result begins with "@".
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using System.Collections.Concurrent;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using static Ixtevo.RiaFramework.RiaServiceInterface.Request;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <inheritdoc />
    /// <summary>
    /// This ViewModelCommand implements the DashBoardCommandsDeleteCommand.
    /// </summary>
    [CommandPosition(200)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.DashBoard")]
	public class DashBoardCommandsDeleteCommand : GenericDeleteViewCmd
	{
		/// <inheritdoc/>
		#region Body

		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			// Passes straight through, so the base command alone decides whether the delete runs
			// asynchronously.
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <inheritdoc/>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// No dashboard-specific condition is added; availability is exactly the base command's
			// check.
			bool canExecute = base.CanExecute(contextViewModel);

			return canExecute;
		}

		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{            
			// The resource key is looked up on every call, so the caption follows the current
			// localization.
			string confirmCaption = LocalizationService.Localize("DashBoardCommandsDeleteCommand_ConfirmCaption");
            // A result beginning with "@" is replaced by the fixed English caption.
            if (confirmCaption.StartsWith("@")) confirmCaption = "Delete DashBoard";
			return confirmCaption;
		}

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{            
			string confirmQuestion = LocalizationService.Localize("DashBoardCommandsDeleteCommand_ConfirmQuestion");
            // Same "@" fallback as the caption, using its own key and text.
            if (confirmQuestion.StartsWith("@")) confirmQuestion = "Are you sure you want to delete the DashBoard?";
			return confirmQuestion;
		}

		/// <inheritdoc/>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{			
			// The override adds nothing; deletion is carried out entirely by the base command.
			base.Execute(contextViewModel, contextView);
		}


		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			// Looks the name up through the inherited DevianceContextEntityId key and returns the
			// extension's success flag unchanged.
			return ViewModelExtension.TryGetElementName(contextViewModel, DevianceContextEntityId, out elementName);
		}

		/// <summary>
		/// Always true for dashboards, so the base delete flow's reference-check setting is
		/// switched on for this type.
		/// </summary>
		public override bool DeleteWithReferencesCheck => true;

		public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName,
			out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			// Uses the same id key as TryGetElementName, so the name and the reference list
			// describe the same element.
			return ViewModelExtension.TryGetElementNameAndReferences(contextViewModel, DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
		}

		#endregion

		/// <summary>
		/// Empty constructor: all behaviour comes from the base class and the attributes on the
		/// type.
		/// </summary>
		public DashBoardCommandsDeleteCommand()
		{
			
		}
	}
}
