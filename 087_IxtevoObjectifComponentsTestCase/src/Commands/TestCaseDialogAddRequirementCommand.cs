/*
 * Lets the user pick system requirements in an element-selection dialog and adds one
 * test-case/requirement relationship item per pick to the test case dialog. GetInputViewModel and
 * GetFilters shape the browser query. SetupDialog expands the preloaded entity and admits only
 * system-requirement view models as picks. ProcessSelection creates the items and saves the first
 * pick under the same settings key that the query receives as EntityToPreloadSettingKey.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandPosition(900)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class TestCaseDialogAddRequirementCommand : SelectFromDialogAndProcessCmd<TestCaseDialogModel, SelectElementsDialogModel>
	{
		/// <summary>
		/// Handed to the query as EntityToPreloadSettingKey, and SaveSettings writes under the same
		/// text as a literal, so the two values must stay equal.
		/// </summary>
		private const string SETTING_KEY = "TestCaseDialogAddRequirementSetting";

		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		protected override string OperationId => "QueryBrowserForSelectElements";

		protected override ViewModel GetInputViewModel(TestCaseDialogModel contextViewModel)
		{
			QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel();
			queryBrowserInfoModel.InitNew(null);
			queryBrowserInfoModel.EntityToPreloadSettingKey = SETTING_KEY;
			// Asks for the preloaded entity's children too; SetupDialog expands the browser at
			// that entity together with its children.
			queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
			return queryBrowserInfoModel;
		}

		protected override IEnumerable<Filter> GetFilters(TestCaseDialogModel contextViewModel)
		{
			// Collects the ids of requirements already linked to this test case and joins them
			// with "|" as the parameter of the negated ElementHasIdIn condition below, so linked
			// requirements are not offered again; links to A and B give "A|B".
			List<string> list = contextViewModel.TestCaseVerifyReqRshps.Select((TestCaseVerifyReqRshpViewModel view) => view.RequirementId.Id).ToList();
			string value = string.Join("|", list);
			// Packages are shown only if some element in their hierarchy carries the Requirement
			// stereotype.
			Filter filter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				CollectionName = "*",
				Condition = new PredicateCondition
				{
					PredicateType = "AnyElementInHierarchyHasStereotype",
					Param = "Requirement"
				}
			};
			Filter patternRequirementFilter = GetPatternRequirementFilter();
			// Each sub-condition is joined to the one before it by its
			// CombinationOperatorToPreviousCondition, giving the chain package OR pattern AND in
			// the owner's pattern hierarchy OR requirement AND not already linked, so the order of
			// the AddSubCondition calls is part of the filter's meaning.
			Filter result = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = new CombinedCondition().AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
				}).AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
					CombinationOperatorToPreviousCondition = Operator.OR
				})
					.AddSubCondition(new PredicateCondition
					{
						PredicateType = "IsElementInPatternHierarchy",
						Param = contextViewModel.OwnerEntityId.Id,
						CombinationOperatorToPreviousCondition = Operator.AND,
						Negate = false
					})
					.AddSubCondition(new PredicateCondition
					{
						PredicateType = "IsOfType",
						Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
						CombinationOperatorToPreviousCondition = Operator.OR
					})
					.AddSubCondition(new PredicateCondition
					{
						PredicateType = "ElementHasIdIn",
						Param = value,
						CombinationOperatorToPreviousCondition = Operator.AND,
						Negate = true
					})
			};
			return new Filter[3] { result, filter, patternRequirementFilter };
		}

		protected override void SetupDialog(TestCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
		{
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowserWithChildren((ViewModel)(object)dialogModel, dialogModel.PreloadedEntityId);
			}
			// ProcessSelection matches the same full type name, so the two strings must agree.
			dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
		}

		public override IEnumerable<ViewModel> ProcessSelection(TestCaseDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
		{
			if (!dialogModel.SelectedElements.Any())
			{
				return null;
			}
			// Compares the exact runtime type name, so subclasses are excluded; the query is
			// deferred and runs once for the loop and again for FirstOrDefault below.
			IEnumerable<ViewModel> source = from vm in dialogModel.SelectedElements
				where vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel"
				select vm;
			foreach (ViewModel item2 in source)
			{
				TestCaseVerifyReqRshpViewModel testCaseVerifyReqRshpViewModel = contextViewModel.CreateItemInTestCaseVerifyReqRshps(true);
				testCaseVerifyReqRshpViewModel.RequirementId = item2.EntityId;
				testCaseVerifyReqRshpViewModel.TestCaseId = contextViewModel.EntityId;
				System.Type type = item2.GetType();
				// The properties are read by reflection because the picks are typed only as
				// ViewModel, so each picked type must expose public string properties Name,
				// StereoTypeName and StereoTypeHierarchy.
				testCaseVerifyReqRshpViewModel.RequirementName = (string)type.GetProperty("Name").GetValue(item2, null);
				testCaseVerifyReqRshpViewModel.RequirementStereoTypeName = (string)type.GetProperty("StereoTypeName").GetValue(item2, null);
				testCaseVerifyReqRshpViewModel.RequirementStereoTypeHierarchy = (string)type.GetProperty("StereoTypeHierarchy").GetValue(item2, null);
			}
			// Saves the first matching pick; when no pick matched, FirstOrDefault gives null and
			// SaveSettings does nothing.
			SaveSettings(source.FirstOrDefault());
			return null;
		}

		private void SaveSettings(ViewModel selectedViewModel)
		{
			if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
			{
				SelectElementSettingsService.SaveAsync(selectedViewModel, "TestCaseDialogAddRequirementSetting");
			}
		}

		private Filter GetPatternRequirementFilter()
		{
			Filter filter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
				CollectionName = "*"
			};
			// filter2 refers to the same object as filter, so the Condition set below ends up on
			// the returned filter.
			Filter filter2 = filter;
			PredicateCondition predicateCondition = new PredicateCondition();
			predicateCondition.PredicateType = "AnyElementInHierarchyHasStereotype";
			predicateCondition.Param = "Requirement";
			predicateCondition.CombinationOperatorToPreviousCondition = Operator.OR;
			predicateCondition.Negate = false;
			filter2.Condition = predicateCondition;
			return filter;
		}
	}
}
