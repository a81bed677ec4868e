/*
 * Deletes a BurnupChartInstance after a confirmation whose caption and question come from
 * localized resource keys. Most overrides only forward to GenericDeleteViewCmd. The added
 * behaviour is the two confirmation texts and two name lookups that resolve
 * DevianceContextEntityId through view-model extension methods. DeleteWithReferencesCheck is fixed
 * at true. Unlike the other commands for this entity, the class has no CommandRequiredAccessRight
 * attribute, only position 100, the lowest of the set.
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

	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance")]     [CommandPosition(100)]        public partial class BurnupChartInstanceCommandsDeleteCommand : GenericDeleteViewCmd
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Availability is decided entirely by the base delete command. No access-right
			// attribute on this class narrows it.
			return base.CanExecute(contextViewModel);
		}
		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{
			// The key is a literal string, so renaming the class does not change it. The resources
			// must contain this exact key.
			return LocalizationService.Localize("BurnupChartInstanceCommandsDeleteCommand_ConfirmCaption");
		}
		protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{
			// The confirmation question uses a separate literal key with the _ConfirmQuestion
			// suffix. Caption and question can therefore be translated independently.
			return LocalizationService.Localize("BurnupChartInstanceCommandsDeleteCommand_ConfirmQuestion");
		}
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			// The bool from the extension method is returned as is. elementName holds whatever
			// that method assigned, including when it returns false.
			return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
		}
		/// <summary>
		/// This is a constant true for this entity type. It is not computed from the view model.
		/// </summary>
		public override bool DeleteWithReferencesCheck { get { return true; } }
		public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			// Both out values come directly from the extension call for DevianceContextEntityId.
			// On a false return, the caller gets whatever name and reference list that call set.
			return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
		}
	}
}
