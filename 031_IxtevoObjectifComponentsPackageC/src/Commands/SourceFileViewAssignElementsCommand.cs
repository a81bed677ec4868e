/*
 * Lets the user pick model elements in a browser dialog and attaches them to a source file as file
 * items. Execute asks the browser service for a select-elements dialog, widens which view model
 * types it shows and accepts, and shows it. It then turns each accepted class, enumeration or
 * delegate into a FileItemViewModel and inserts all of them in one batch. The private helpers read
 * Name and stereotype values by reflection because the selected elements arrive typed only as
 * ViewModel.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class SourceFileViewAssignElementsCommand : ViewModelCommand<SourceFileViewModel>
	{
		public override void Execute(SourceFileViewModel contextViewModel, object contextView)
		{
			// The 'as' cast yields null for any other result, and the command then ends without
			// showing anything.
			CoreComponent.CoreViewModels.SelectElementsDialogModel selectElementsDialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), false) as CoreComponent.CoreViewModels.SelectElementsDialogModel;

			if (selectElementsDialogModel == null)
				return;

			selectElementsDialogModel.AddVisibleViewModelTypeFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel");

			// Only C# code files get class, enumeration and delegate types as valid choices;
			// system packages stay visible for browsing either way.
			if (contextViewModel.StereoTypeName == UtilsComponent.Constants.CSharp.STEREOTYPE.CSHARP_CODE_FILE)
			{
				selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.SystemClassViewModel");
				selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.EnumerationViewModel");
				selectElementsDialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.DelegateViewModel");
			}

			if (ViewModelService.ViewService.ShowDialog(selectElementsDialogModel, contextView))
			{
				Collection<ViewModelInsertRequest> insertRequests = new Collection<ViewModelInsertRequest>();

				foreach (ViewModel selectedElement in selectElementsDialogModel.SelectedElements)
				{
					FileItemViewModel fileItemViewModel = new FileItemViewModel();
					fileItemViewModel.InitNew(contextViewModel.EntityId, contextViewModel);

					string fullTypeName = selectedElement.GetType().FullName;

					// Elements of any other runtime type are dropped, and the FileItemViewModel
					// already created for them is never inserted.
					if (fullTypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.SystemClassViewModel" ||
							fullTypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.EnumerationViewModel" ||
							fullTypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.DelegateViewModel")
					{
						// C# classe / Interface
						EntityId stereoTypeId = GetStereotypeId(selectedElement);
						fileItemViewModel.StereoTypeId = stereoTypeId;

						fileItemViewModel.ElementId = selectedElement.EntityId;

						string name = GetName(selectedElement);
						fileItemViewModel.Name = name;

						// Count is read before any insert, so items chosen together get the same
						// value, e.g. 3 when the file already has three items.
						fileItemViewModel.Position = contextViewModel.SourceFileItems.Count;

						insertRequests.Add(new ViewModelInsertRequest(contextViewModel, fileItemViewModel, typeof(FileItemViewModel), "SourceFileItems", 0));
					}
				}

				// No insert call is made when nothing qualified.
				if (insertRequests.Count > 0)
				{
					ViewModelService.InsertViewModelsAndQueryResult(insertRequests, true);
				}
			}
		}

		private string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		private string OperationId
		{
			get { return "QueryBrowserForSelectElements"; }
		}

		/// <summary>
		/// Each reflection lookup throws if the property is missing or its value is not of the cast
		/// type.
		/// </summary>
		private string GetName(ViewModel viewModel)
		{
			return (string)viewModel.GetType().GetProperty("Name").GetValue(viewModel, null);
		}

		private string GetStereotypeName(ViewModel viewModel)
		{ 
			return (string)viewModel.GetType().GetProperty("StereoTypeName").GetValue(viewModel, null);
		}

		private EntityId GetStereotypeId(ViewModel viewModel)
		{ 
			return (EntityId)viewModel.GetType().GetProperty("StereoTypeId").GetValue(viewModel, null);
		}
	}
}
