/*
 * Lets the user pick file products in a browser dialog and attach them to the requirement shown in
 * the requirement dialog. The base command queries the browser service with the input from
 * GetInputViewModel and the filters from GetFilters, then calls SetupDialog and later
 * ProcessSelection. The input preloads the requirement's owner, or the location saved under
 * SETTING_KEY. The filters hide file products that are already attached and the containers that
 * hold only those. ProcessSelection creates one attach relationship per selected file product view
 * model and saves the first one's location under that same key.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	///     Available in dialog.
	/// </summary>
	[CommandPosition(6500)]
	[CommandRequiredAccessRight(AccessKind.Delete)]
	[IsSessionContextIndependent]
	public class
		RequirementDialogAddRequirementAttachRshipCommand : SelectFromDialogAndProcessCmd<RequirementDialogModel,
			SelectElementsDialogModel>
	{
		/// <summary>
		/// Shared key: GetInputViewModel passes it as EntityToPreloadSettingKey, and SaveSettings
		/// stores the last selection's location under it.
		/// </summary>
		private const string SETTING_KEY = "RequirementDialogAddRequirementAttachRshipSetting";
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";


		protected override string OperationId => "QueryBrowserForSelectElements";


		protected override ViewModel GetInputViewModel(RequirementDialogModel contextViewModel)
		{
			var input = new QueryBrowserInfoModel();
			input.InitNew(null);
			// The browser preloads the requirement's owner, and LoadPreloadedEntityChildren asks
			// for that entity's children to be loaded too.
			input.PreLoadedEntityId = contextViewModel.OwnerEntityId;
			input.EntityToPreloadSettingKey = SETTING_KEY;
			input.LoadPreloadedEntityChildren = true;

			return input;
		}


#pragma warning disable 612, 618
		protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
		{
			// The ids of the file products already attached to the requirement are the ones to
			// exclude from the choice.
			var excludedFileProductIds = contextViewModel.ChildRequirementAttachRships.Select(view => view.ServerFileProductId.Id).ToList();
			var egsIdsParam = string.Join("|", excludedFileProductIds);
			// For example, with attached ids 5 and 7, egsIdsParam is "5|7" and containsAllParam is
			// "FileProduct?5|7".
			var containsAllParam = $"FileProduct?{egsIdsParam}";

			// A package passes if something in its hierarchy has the FileProduct stereotype AND it
			// does NOT contain all of the excluded ids, so a package whose file products are all
			// attached is hidden.
			var packageCondition = new CombinedCondition();
			packageCondition.AddSubCondition(new PredicateCondition
				{ PredicateType = "AnyElementInHierarchyHasStereotype", Param = "FileProduct" });
			packageCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "ElementChildrenContainsAllIdsIn",
				Param = containsAllParam,
				CombinationOperatorToPreviousCondition = Operator.AND,
				Negate = true
			});

			var packageFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				CollectionName = "Packages",
				Condition = packageCondition
			};

			// Same condition as for packages, applied to the DirectoryProducts collection of
			// packages.
			var directoryProductCondition = new CombinedCondition();
			directoryProductCondition.AddSubCondition(new PredicateCondition
				{ PredicateType = "AnyElementInHierarchyHasStereotype", Param = "FileProduct" });
			directoryProductCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "ElementChildrenContainsAllIdsIn",
				Param = containsAllParam,
				CombinationOperatorToPreviousCondition = Operator.AND,
				Negate = true
			});

			var directoryProductFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				CollectionName = "DirectoryProducts",
				Condition = directoryProductCondition
			};

			// Same condition again, for the SubDirectoryProducts of each directory product, so
			// nested directories are pruned as well.
			var subDirectoryProductCondition = new CombinedCondition();
			subDirectoryProductCondition.AddSubCondition(new PredicateCondition
				{ PredicateType = "AnyElementInHierarchyHasStereotype", Param = "FileProduct" });
			subDirectoryProductCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "ElementChildrenContainsAllIdsIn",
				Param = containsAllParam,
				CombinationOperatorToPreviousCondition = Operator.AND,
				Negate = true
			});

			var subDirectoryProductFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
				CollectionName = "SubDirectoryProducts",
				Condition = subDirectoryProductCondition
			};

			// Used for unlocated elements, where some FileProduct might have missing parent in browser query.
			var filter = new CombinedCondition();
			// Sub-conditions are added in this order: IsOfType IPackage, OR DirectoryProduct, then
			// the type filter patterns of the context view model, OR FileProduct, AND NOT
			// ElementHasIdIn the excluded ids.
			filter.AddSubCondition(new PredicateCondition
				{ PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
			filter.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
				CombinationOperatorToPreviousCondition = Operator.OR
			});

			filter.AddTypeFilterPatternSubConditions(contextViewModel);

			filter.AddSubCondition(
				new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
					CombinationOperatorToPreviousCondition = Operator.OR
				});
			// This one uses the plain id list rather than containsAllParam. It drops individual
			// file products that are already attached.
			filter.AddSubCondition(new PredicateCondition
			{
				PredicateType = "ElementHasIdIn",
				Param = egsIdsParam,
				CombinationOperatorToPreviousCondition = Operator.AND,
				Negate = true
			});

			// CollectionName "*" applies this condition to elements in any collection, not only to
			// the three named collections above.
			var wrongFileProductFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", 
				CollectionName = "*",
				Condition = filter
			};

			return new[] { wrongFileProductFilter, packageFilter, directoryProductFilter, subDirectoryProductFilter };
		}


		protected override void SetupDialog(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
		{
			// Expansion is only attempted when the dialog actually has a preloaded entity.
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
			}
			// Only file product view models are valid picks in the dialog.
			dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");
		}


		public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
		{
			// An empty selection creates nothing and saves no setting.
			if (!dialogModel.SelectedElements.Any())
			{
				return null;
			}

			// The type is matched by full name. vms is a lazy query, so FirstOrDefault below runs
			// the filter over SelectedElements a second time.
			var vms = dialogModel.SelectedElements
				.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");
			foreach (ViewModel vm in vms)
			{
				// Each selected file product gets its own new relationship item, linking the file
				// product as server and this requirement as client.
				var requirementAttachRshipView = contextViewModel.CreateItemInChildRequirementAttachRships(true);
				requirementAttachRshipView.ServerFileProductId = vm.EntityId;
				requirementAttachRshipView.ClientRequirementId = contextViewModel.EntityId;
				// Name and StereoTypeName are read through reflection because the view model's
				// type is only known by name. Both values are cast to string.
				requirementAttachRshipView.SetFileProductName((string)vm.GetType().GetProperty("Name").GetValue(vm));
				requirementAttachRshipView.SetFileProductStereoTypeName((string)vm.GetType().GetProperty("StereoTypeName").GetValue(vm));
			}

			// Only the first matching file product's location is saved.
			SaveSettings(vms.FirstOrDefault());

			return null;
		}

		private void SaveSettings(ViewModel selectedViewModel)
		{
			// Nothing is saved when there is no file product or it has no parent view model.
			if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
			{
				SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
			}
		}

		public override SelectElementsDialogModel QueryDialog(RequirementDialogModel contextViewModel)
		{
			//Suspend navigation history to allow undo navigation to dialog.
			return base.QueryDialog(contextViewModel, true);
		}
	}
}
#pragma warning restore 612, 618
