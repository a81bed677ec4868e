using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	#region PackageDiagramDialogSelectPackageDiagramContextCommand
	/// <summary>
	/// Base template class for Select ElementDialogModel in PackageDiagramDialogModel
	/// </summary>
	[CommandRequiredAccessRightAttribute(AccessKind.None)]
	[CommandPositionAttribute(500)]
	public class PackageDiagramDialogSelectPackageDiagramContextCommand : SelectFromDialogAndProcessCmd<PackageDiagramDialogModel, SelectElementDialogModel>
	{
		/// <summary>
		/// Together with OperationId, this names the service operation that supplies the browser
		/// contents; the two strings must stay matched to an operation that service exposes.
		/// </summary>
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		protected override string OperationId
		{
			get { return "QueryBrowser"; }
		}

		/// <summary>
		/// Get  QueryBrowserInfoModel text reader as inputViewModel
		/// <param name="contextViewModel">PackageDiagramDialogModel text reader</param>
		/// <returns>new instance of QueryBrowserInfoModel as input viewmodel</returns>
		/// </summary>
		protected override ViewModel GetInputViewModel(PackageDiagramDialogModel contextViewModel)
		{
			var query = new QueryBrowserInfoModel();
		    // The query is created with no entity id; it only carries browser settings for the
		    // dialog, not an existing record.
		    query.InitNew(null);
			// Asks the browser to also load the children of the preloaded entity, so its subtree
			// can be expanded in SetupDialog.
			query.LoadPreloadedEntityChildren = true;
			return query;
		}

		/// <summary>
		/// Do something with the dialogModel after creation and with mandatory parameters set. (Mandatory parameters are derived from non-nullable properties)
		/// The action enables further configuration/setup as appropriate in the project.
		/// <param name="contextViewModel">PackageDiagramDialogModel</param>
		/// <param name="dialogModel"><see cref="SelectElementDialogModel"/> that was created</param>
		/// </summary>
		protected override void SetupDialog(PackageDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			// Expansion is only attempted when the dialog has a preloaded entity; with none, the
			// browser opens unexpanded.
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
			}
		}

		/// <summary>
		/// Process the Element selected in the Dialog
		/// <param name="contextViewModel">PackageDiagramDialogModel</param>
		/// <param name="dialogModel"><see cref="SelectElementDialogModel"/> for the purpose of obtaining the selected element</param>
		/// <returns>Empty enumerable, as a result</returns>
		/// </summary>
		public override IEnumerable<ViewModel> ProcessSelection(PackageDiagramDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			// A null selection clears both id and name, so the user can remove the diagram context
			// by confirming with nothing selected.
			if (dialogModel.SelectedElement != null)
			{
				// An invalid selection leaves the current context untouched rather than clearing
				// it.
				if (!dialogModel.SelectionIsValid)
				{
					return null;
				}
				contextViewModel.DiagramContextId = dialogModel.SelectedElement.EntityId;
				// Id and name are set together so the stored name always belongs to the stored id.
				contextViewModel.DiagramContextName = dialogModel.SelectedElement.TryGetName();
			}
			else
			{
				contextViewModel.DiagramContextId = null;
				contextViewModel.DiagramContextName = null;
			}
			// Both outcomes return null; the command produces no new view models, it only updates
			// the context view model.
			return null;
		}

		/// <summary>
		/// Base template implementation of the execute for command that should open a dialog for select element
		/// It will initiate the dialog and set properties specific for this particular dialogViewModel
		/// <param name="contextViewModel">PackageDiagramDialogModel</param>
		/// </summary>
		public override void Execute(PackageDiagramDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override IEnumerable<Filter> GetFilters(PackageDiagramDialogModel contextViewModel)
		{
			var filters = new List<Filter>();
			// Passes the id of the diagram being edited as the filter value; when the context view
			// model or its id is null, a null id is passed on.
			filters.AddElementHasIdFilter(contextViewModel?.EntityId?.Id, "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", "*");
			return filters;
		}
	}
	#endregion PackageDiagramDialogSelectPackageDiagramContextCommand
}
