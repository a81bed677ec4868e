/*
 * Adds a parent stereotype aggregation to a stereotype through a stereotype selection dialog.
 * QueryDialog gets the dialog from the selection helper, passing the browser service and operation
 * ids declared here. ProcessSelection then checks the choice in order. It rejects anything that is
 * not a stereotype, a parent that is already present, and an abstract stereotype. Only then does
 * it create the aggregation item on the context view model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Helpers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MessageBox = System.Windows.MessageBox;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    [CommandPosition(3100)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class StereoTypeDetailViewCreateStereoTypeAggregationCommand : SelectFromDialogAndProcessCmd<StereoTypeDetailViewModel, SelectStereoTypeDialogModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		protected override string OperationId
		{
			get { return "QueryStereotypeBrowserAndPreloadFirstInput"; }
		}

		public override IEnumerable<ViewModel> ProcessSelection(StereoTypeDetailViewModel contextViewModel,
			SelectStereoTypeDialogModel dialogModel)
		{
			var returnValues = new List<ViewModel>();

			// Anything other than a simple stereotype view model, including null, ends processing
			// with an empty list.
			if (!(dialogModel.SelectedElement is SystemStereoTypeSimpleViewModel selectedStereoType))
                return returnValues;

			// Ids are compared ignoring version, so the same stereotype at another version still
			// counts as already added. Aggregations without a parent id are skipped, and a
			// duplicate is dropped silently.
			if (contextViewModel.ParentStereoTypeAggregations.Any(sa =>
				sa.ParentStereoTypeId != null && sa.ParentStereoTypeId.EqualsIgnoreVersion(selectedStereoType.EntityId)))
                return returnValues;

			// An abstract stereotype is refused with a localized warning box that names it, and no
			// item is created.
			if (selectedStereoType.Abstract)
			{
				var messageBoxText = LocalizationService.Localize($"_MESSAGE_|AbstractStereotypeSelected_Error|{selectedStereoType.Name}");
				var caption = LocalizationService.Localize("SelectStereoTypeDialog_Caption");
				
				MessageBox.Show(messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Warning);

				return returnValues;
			}

			StereoTypeAggregationViewModel newParent = contextViewModel.CreateItemInParentStereoTypeAggregations(true);
			newParent.ParentStereoTypeName = selectedStereoType.Name;
			newParent.ParentStereoTypeId = selectedStereoType.EntityId;
			// Only the name and id are copied from the selection; the icon is left null.
			newParent.ParentStereoTypeIcon = null;

			// A fresh empty list is returned instead of the new item, so every exit of this method
			// returns an empty list.
			return new List<ViewModel>();
		}

		public override void Execute(StereoTypeDetailViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override SelectStereoTypeDialogModel QueryDialog(StereoTypeDetailViewModel contextViewModel)
		{
			return ArtifactStereotypeSelectionHelper.QueryOwnerStereotypeSelectionDialog(contextViewModel, 
				ModelServiceId, OperationId);
		}
	}
}
