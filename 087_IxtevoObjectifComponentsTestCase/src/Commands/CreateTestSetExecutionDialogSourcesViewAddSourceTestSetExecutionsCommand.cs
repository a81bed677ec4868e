/*
 * Lets the user pick artifact elements in a browser dialog and adds each one as a source to the
 * sources view of a test set execution dialog. The base command gets the browser service and
 * operation ids from the overrides below. It also takes the query input, the filters and the
 * dialog setup from them, and hands the confirmed dialog to ProcessSelection. The first selected
 * element is saved under SETTING_KEY. The same key goes to the browser query as
 * EntityToPreloadSettingKey, so the setting that is saved and the preload that is asked for share
 * one key.
 */
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Runtime.CompilerServices;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
	[CommandRequiredAccessRight(AccessKind.Create)]
	[CommandPosition(1100)]
	public class CreateTestSetExecutionDialogSourcesViewAddSourceTestSetExecutionsCommand : SelectFromDialogAndProcessCmd<CreateTestSetExecutionDialogSourcesViewModel, SelectElementsDialogModel>
	{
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
				return "QueryBrowserForSelectElements";
			}
		}

		/// <summary>
		/// Key shared by the preload request in GetInputViewModel and the save in SaveSettings;
		/// changing it in one place alone separates the two.
		/// </summary>
		private const string SETTING_KEY = "CreateTestSetExecutionDialogSourcesViewAddSourceTestSetExecutions";

		/// <summary>
		/// Builds the browser query input: a new model that asks to preload the owner entity of the
		/// sources view together with its children.
		/// </summary>
		protected override ViewModel GetInputViewModel(CreateTestSetExecutionDialogSourcesViewModel contextViewModel)
		{
			QueryBrowserInfoModel queryBrowserInfoModel = new QueryBrowserInfoModel();
			queryBrowserInfoModel.InitNew(null);
			queryBrowserInfoModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
			queryBrowserInfoModel.EntityToPreloadSettingKey = SETTING_KEY; 
			queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
			return queryBrowserInfoModel;
		}

		protected override void SetupDialog(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, SelectElementsDialogModel dialogModel)
		{
			// The browser is expanded only when the query result carries a preloaded entity;
			// otherwise it opens unexpanded. In both cases only artifact tree items are accepted
			// as valid selections.
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
			}
			dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.ArtifactTreeViewItemModel");
		}

		/// <summary>
		/// New sources go to the parent dialog's SourcesView, not to contextViewModel. The parent
		/// must be a CreateTestSetExecutionDialogModel or an AddTestSetExecutionSourcesDialogModel;
		/// any other parent type makes the cast throw InvalidCastException.
		/// </summary>
		public override IEnumerable<ViewModel> ProcessSelection(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, SelectElementsDialogModel dialogModel)
		{
			CreateTestSetExecutionDialogSourcesViewModel parentViewModel = contextViewModel.ParentViewModel is CreateTestSetExecutionDialogModel createTestSetExecutionDialog
				? createTestSetExecutionDialog.SourcesView
				: ((AddTestSetExecutionSourcesDialogModel)contextViewModel.ParentViewModel).SourcesView;

			foreach (var viewModel in dialogModel.SelectedElements)
			{
				var source = new TestSetExecutionSourceViewModel();
				source.Init(viewModel.EntityId, viewModel.OwnerEntityId, contextViewModel);
				source.Name = viewModel.TryGetName();
				// The runtime type of each selected view model must expose StereoTypeId,
				// StereoTypeName and StereoTypeHierarchy properties, read here by name through
				// reflection and cast to EntityId and string.
				source.StereoTypeId = (EntityId)viewModel.GetType().GetProperty("StereoTypeId").GetValue(viewModel);
				source.StereoTypeName = (string)viewModel.GetType().GetProperty("StereoTypeName").GetValue(viewModel);
				source.StereoTypeHierarchy = (string)viewModel.GetType().GetProperty("StereoTypeHierarchy").GetValue(viewModel);
				parentViewModel.AddItemToTestSetExecutionSources(source);
			}

			// Only the first selected element is saved. With an empty selection FirstOrDefault
			// gives null and SaveSettings does nothing.
			SaveSettings(dialogModel.SelectedElements.FirstOrDefault());
			return null;
		}

		/// <summary>
		/// Yields one filter over all IElement collections: elements with the TestSetExecution
		/// stereotype somewhere in their hierarchy, minus the ids in excludedElementIds. The
		/// excluded ids are the context entity and the artifact sources already added.
		/// </summary>
		protected override IEnumerable<Filter> GetFilters(CreateTestSetExecutionDialogSourcesViewModel contextViewModel)
		{
			string excludedElementIds = contextViewModel.EntityId != null ? contextViewModel.EntityId.Id : string.Empty;

			var artifactViewModels = Enumerable.Empty<ViewModel>();

			if (contextViewModel.TestSetExecutionSources != null && contextViewModel.TestSetExecutionSources.Any())
			{
				artifactViewModels = contextViewModel.TestSetExecutionSources.Where(s => s.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact");
			}

			if (artifactViewModels.Any())
			{
				// Ids are joined with "|". For example, context id "A" and artifact sources "B"
				// and "C" give "A|B|C". With a null EntityId the string starts empty, giving
				// "|B|C".
				excludedElementIds += "|" + string.Join("|", artifactViewModels.Select(s => s.EntityId.Id));
			}

			var objFilter = new Filter()
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*"
			};

			var andCondition = new CombinedCondition();
			andCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "AnyElementInHierarchyHasStereotype",
				Param = "TestSetExecution",
				Negate = false
			});

			// Negate turns this into "id not in the list", and AND joins it to the stereotype
			// predicate.
			andCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "ElementHasIdIn",
				Param = excludedElementIds,
				Negate = true,
				CombinationOperatorToPreviousCondition = Operator.AND
			});

			objFilter.Condition = andCondition;
			yield return objFilter;
		}

		/// <summary>
		/// Skips a null selection and elements without a parent view model. The save is started
		/// asynchronously and its task is not awaited.
		/// </summary>
		private void SaveSettings(ViewModel selectedViewModel)
		{
			if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
			{
				SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
			}
		}
	}
}
