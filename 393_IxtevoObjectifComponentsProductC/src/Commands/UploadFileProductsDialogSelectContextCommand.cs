/*
 * Lets the user pick an organization or project through the browser service's selection dialog and
 * adds it to the upload dialog's list, keeping at most ten entries. QueryDialog caches the dialog
 * returned by the base query. ProcessSelection wraps the picked element in a new upload view
 * model, adds and caches it unless an entry with the same EntityId already exists, and then marks
 * the matching entry selected. Both branches do the same work and differ only in the type they
 * read the element as.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using RiaFramework.RiaAccessScopes;
	using RiaFramework.RiaViewModel;
	using RiaFramework.RiaViewModel.Commands;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class UploadFileProductsDialogSelectContextCommand :
		SelectFromDialogAndProcessCmd<UploadFileProductsDialogModel, SelectOrganizationOrProjectDialogModel>
	{
		/// <summary>
		/// When a new entry arrives and the list already holds ten, the entry at index 0 is removed
		/// first, so the count stays at ten.
		/// </summary>
		private const int MAX_ORG_OR_PRO_VALUE = 10;

		protected override string ModelServiceId
		{
			get
			{
				return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
			}
		}

		protected override string OperationId
		{
			get
			{
				return "QueryBrowserForSelectOrganizationOrProject";
			}
		}


		public override SelectOrganizationOrProjectDialogModel QueryDialog(UploadFileProductsDialogModel contextViewModel)
		{

			SelectOrganizationOrProjectDialogModel selectContextDialog = base.QueryDialog(contextViewModel);
			ViewModelCache.CacheViewModel(selectContextDialog);
			return selectContextDialog;
		}

		public override IEnumerable<ViewModel> ProcessSelection(UploadFileProductsDialogModel contextViewModel,
			SelectOrganizationOrProjectDialogModel dialogModel)
		{
			if (dialogModel.SelectedElement != null)
			{
				if (dialogModel.SelectedElement is SelectOrganizationOrProjectProjectViewModel)
				{
					SelectOrganizationOrProjectProjectViewModel orgModel =
						dialogModel.SelectedElement as SelectOrganizationOrProjectProjectViewModel;


					UploadFileProductOrganizationOrProjectViewModel vm =
						new UploadFileProductOrganizationOrProjectViewModel();
					vm.Init(orgModel.EntityId, orgModel.OwnerEntityId);
					vm.Name = orgModel.Name;

					// Entries are unique by EntityId: an existing match is not re-added, only
					// selected.
					if (contextViewModel.OrganizationsOrProjects.FirstOrDefault(org => org.EntityId ==
						orgModel.EntityId) == null)
					{
						if (contextViewModel.OrganizationsOrProjects.Count() >= MAX_ORG_OR_PRO_VALUE)
						{
							contextViewModel.RemoveItemFromOrganizationsOrProjects(contextViewModel.OrganizationsOrProjects[0]);
						}

						contextViewModel.AddOrganisationOrProject(vm);
						ViewModelCache.CacheViewModel(vm);
					}

					// Finds either the existing entry or the one just added, so the result is not
					// null here.
					contextViewModel.OrganizationsOrProjects.FirstOrDefault(org => org.EntityId == orgModel.EntityId)
						.IsSelected = true;
				}
				else
				{
					// Reached for any selected element that is not the project view model type,
					// read with an as-cast.
					SelectOrganizationOrProjectOrganizationViewModel proModel =
						dialogModel.SelectedElement as SelectOrganizationOrProjectOrganizationViewModel;

					UploadFileProductOrganizationOrProjectViewModel vm =
						new UploadFileProductOrganizationOrProjectViewModel();
					vm.Init(proModel.EntityId, proModel.OwnerEntityId);
					vm.Name = proModel.Name;

					if (contextViewModel.OrganizationsOrProjects.FirstOrDefault(pro => pro.EntityId ==
						proModel.EntityId) == null)
					{
						if (contextViewModel.OrganizationsOrProjects.Count() >= MAX_ORG_OR_PRO_VALUE)
						{
							contextViewModel.RemoveItemFromOrganizationsOrProjects(contextViewModel.OrganizationsOrProjects[0]);
						}

                        contextViewModel.AddOrganisationOrProject(vm);
						ViewModelCache.CacheViewModel(vm);
					}

					// Finds either the existing entry or the one just added, so the result is not
					// null here.
					contextViewModel.OrganizationsOrProjects.FirstOrDefault(pro => pro.EntityId == proModel.EntityId)
						.IsSelected = true;

				}

			}
			// Returns null whether or not an element was selected.
			return null;
		}


		public override void Execute(UploadFileProductsDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
