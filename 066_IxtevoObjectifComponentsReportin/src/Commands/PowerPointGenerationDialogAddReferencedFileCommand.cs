/*
 * Adds FileProduct references to the PowerPoint generation dialog by letting the user pick them in
 * a project browser dialog filled by the browser service. GetInputViewModels feeds the browser
 * query an optional preload of the active workspace context plus the dialog model. SetupDialog
 * limits valid picks to FileProduct and expands the preloaded entity. GetFilters narrows the tree
 * to containers and to PowerPoint files that are not yet referenced. ProcessSelection then appends
 * each new pick after the current highest position and passes the list to the dialog model's
 * position update.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class PowerPointGenerationDialogAddReferencedFileCommand
		: SelectFromDialogAndProcessCmd<PowerPointGenerationDialogModel, SelectElementsOrActivitiesFromProjectsDialogModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		/// <summary>
		/// Together with ModelServiceId, this operation name identifies the remote query that fills
		/// the selection dialog.
		/// </summary>
		protected override string OperationId => "QueryBrowserForSelectElementsOrActivitiesFromProjects";

		public override IEnumerable<ViewModel> ProcessSelection(PowerPointGenerationDialogModel contextViewModel,
		                                                        SelectElementsOrActivitiesFromProjectsDialogModel
			                                                        dialogModel)
		{
			// A pick is skipped if a reference with the same entity id, compared without version,
			// already exists, so re-selecting a file in another version adds nothing.
			foreach (var selectedElement in dialogModel.SelectedElements)
			{
				if (!contextViewModel.PowerPointFileReferences.Any(r =>
				                                                   EntityId.AreEqualIgnoreVersion(r.FileProductId,
				                                                                                  selectedElement
					                                                                                  .EntityId)))
				{
					var fileToAdd = contextViewModel.CreateItemInPowerPointFileReferences(true);
					fileToAdd.FileProductId = selectedElement.EntityId;
					fileToAdd.FileProductName = selectedElement.TryGetName();
					fileToAdd.ContextName = selectedElement.TryGetElementContextName();
					// The new reference goes after the highest position currently in the
					// collection; for example, with positions 1, 2 and 3 present it gets 4.
					fileToAdd.Position = contextViewModel.PowerPointFileReferences.Max(r => r.Position) + 1;
				}
			}

			// UpdateFileReferencePositions runs once, after all picks have been added.
			contextViewModel.UpdateFileReferencePositions();
			// Null is returned, because the selection takes effect through the changes made
			// directly on the dialog model.
			return null;
		}

		public override void Execute(PowerPointGenerationDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(PowerPointGenerationDialogModel contextViewModel)
		{
			// With no active context, only the dialog model is yielded; with one, a browser query
			// that preloads that context and its children comes first.
			var context = WorkspaceService.GetActiveContext();
			if (context != null)
			{
				var lastSelectionData = new QueryBrowserInfoModel
				                        {
					                        PreLoadedEntityId = context.EntityId, LoadPreloadedEntityChildren = true
				                        };
				lastSelectionData.InitNew(null);

				yield return lastSelectionData;
			}

			yield return contextViewModel;
		}


		protected override void SetupDialog(PowerPointGenerationDialogModel contextViewModel,
		                                    SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
		{
			// With type checking on, FileProduct is the only entity type registered as a valid
			// selection.
			dialogModel.CheckForValidEntityType = true;
			dialogModel.AddValidEntityTypeFullName("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct");

			// The browser is expanded around the preloaded entity only when the query supplied
			// one.
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
			}
		}

		protected override IEnumerable<Filter> GetFilters(PowerPointGenerationDialogModel contextViewModel)
		{
			// Ids of files already referenced, plus the dialog's own file, are excluded below and
			// joined with a pipe; for references a and b on file f the parameter is a|b|f.
			var cannotReferenceItself = contextViewModel.PowerPointFileReferences.Select(r => r.FileProductId.Id)
			                                            .ToList();
			cannotReferenceItself.Add(contextViewModel.FileProductId.Id);

			// Packages are listed only where the AnyElementInHierarchyHasStereotype predicate
			// holds for FileProduct.
			var packageFilter = new Filter
			                    {
				                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				                    CollectionName = "Packages",
				                    Condition = new PredicateCondition
				                                {
					                                PredicateType = "AnyElementInHierarchyHasStereotype",
					                                Param = "FileProduct"
				                                }
			                    };

			// An element passes if it is an Organization, a Project, an IPackage or a
			// DirectoryProduct, or if it matches the PowerPoint-file group built below.
			var elementCondition = new CombinedCondition();
			elementCondition.AddSubCondition(new PredicateCondition
			                                 {
				                                 PredicateType = "IsOfType",
				                                 Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"
			                                 });
			elementCondition.AddSubCondition(new PredicateCondition
			                                 {
				                                 PredicateType = "IsOfType",
				                                 Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
				                                 CombinationOperatorToPreviousCondition = Operator.OR
			                                 });
			elementCondition.AddSubCondition(new PredicateCondition
			                                 {
				                                 PredicateType = "IsOfType",
				                                 Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				                                 CombinationOperatorToPreviousCondition = Operator.OR
			                                 });
			elementCondition.AddSubCondition(new PredicateCondition
			                                 {
				                                 PredicateType = "IsOfType",
				                                 Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
				                                 CombinationOperatorToPreviousCondition = Operator.OR
			                                 });

			// This group is ORed onto the type list and internally requires a FileProduct whose id
			// is not in the excluded list and whose name meets the extension condition below.
			var powerPointFileCondition = new CombinedCondition
			                              {
				                              CombinationOperatorToPreviousCondition = Operator.OR
			                              };
			powerPointFileCondition.AddSubCondition(new PredicateCondition
			                                        {
				                                        PredicateType = "IsOfType",
				                                        Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
				                                        CombinationOperatorToPreviousCondition = Operator.AND
			                                        });
			powerPointFileCondition.AddSubCondition(new PredicateCondition
			                                        {
				                                        PredicateType = "ElementHasIdIn",
				                                        Param = string.Join("|", cannotReferenceItself),
				                                        Negate = true,
				                                        CombinationOperatorToPreviousCondition = Operator.AND
			                                        });

			// The name must end with .pptx or .pptm, and this group is joined to the previous
			// sub-condition with AND.
			var fileExtensionCondition = new CombinedCondition
			                             {
				                             CombinationOperatorToPreviousCondition = Operator.AND
			                             };
			fileExtensionCondition.AddSubCondition(new PredicateCondition
			                                       {
				                                       PredicateType = "EndsWith",
				                                       Param = ".pptx",
				                                       PropertyName = "Name"
			                                       });
			fileExtensionCondition.AddSubCondition(new PredicateCondition
			                                       {
				                                       PredicateType = "EndsWith",
				                                       Param = ".pptm",
				                                       PropertyName = "Name",
				                                       CombinationOperatorToPreviousCondition = Operator.OR
			                                       });

			// Nesting the extension group into the file group, and that group into the element
			// condition, gives Organization OR Project OR IPackage OR DirectoryProduct OR
			// (FileProduct AND NOT excluded AND (.pptx OR .pptm)).
			powerPointFileCondition.AddSubCondition(fileExtensionCondition);
			elementCondition.AddSubCondition(powerPointFileCondition);

			var elementFilter = new Filter
			                    {
				                    ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				                    CollectionName = "*",
				                    Condition = elementCondition
			                    };

			var filters = new List<Filter>
			              {
				              packageFilter,
				              elementFilter
			              };

			// Two more filters, for organizations and projects without templates, are appended,
			// and both are given the dialog's own FileProductId.
			filters.AddOrganizationsWithoutTemplatesFilter(contextViewModel.FileProductId);
			filters.AddProjectsWithoutTemplatesFilter(contextViewModel.FileProductId);
			return filters;
		}
	}
}
