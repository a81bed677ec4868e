/*
 * Deletes an EarnedValueAnalysis after a confirmation whose caption and question come from
 * localized resource keys. Most overrides only forward to GenericDeleteViewCmd. The added
 * behaviour is the two confirmation texts and two lookups that resolve the name and references of
 * DevianceContextEntityId through view-model extension methods. DeleteWithReferencesCheck is fixed
 * at true. The class has only position 100 and, unlike the other commands for this entity, no
 * CommandRequiredAccessRight attribute.
 */
#pragma warning disable 0105

using System.Collections.Generic;
using System.Diagnostics.Contracts;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
#pragma warning restore 0105

	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis")]     [CommandPosition(100)]        public partial class EarnedValueAnalysisCommandsDeleteCommand : GenericDeleteViewCmd
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Whether delete is offered is left entirely to the base command. No access-right
			// attribute on this class adds a condition.
			return base.CanExecute(contextViewModel);
		}
		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{
			// The key is a literal string, so it does not follow a class rename. The resources
			// must hold this exact key.
			return LocalizationService.Localize("EarnedValueAnalysisCommandsDeleteCommand_ConfirmCaption");
		}
		protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{
			// The question uses a separate literal key with the _ConfirmQuestion suffix, so it is
			// translated independently of the caption.
			return LocalizationService.Localize("EarnedValueAnalysisCommandsDeleteCommand_ConfirmQuestion");
		}
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			// The extension method's bool is returned directly. elementName holds whatever it
			// assigned, even when it returns false.
			return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
		}
		/// <summary>
		/// This is constant for this entity type and does not depend on the view model.
		/// </summary>
		public override bool DeleteWithReferencesCheck { get { return true; } }
		public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			// Name and reference list both come straight from the extension call for
			// DevianceContextEntityId. On a false return, the caller receives whatever values that
			// call set.
			return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
		}
	}
}
