namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

    /// <summary>
    /// Defines the <see cref="CreateTestSetExecutionDialogSourcesViewAddSourcePackagesCommand" />.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class CreateTestSetExecutionDialogSourcesViewAddSourcePackagesCommand : SelectFromDialogAndProcessCmd<CreateTestSetExecutionDialogSourcesViewModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The same key is used for both preloading the browser and saving the last selection, so
        /// the dialog reopens where the user last picked.
        /// </summary>
        private const string SETTING_KEY = "CreateTestSetExecutionDialogSourcesViewAddSourcePackages";

        /// <summary>
        /// Gets the model service id.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// Gets the operation id.
        /// </summary>
        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }

        /// <summary>
        /// Asks the viewmodel for an optional input viewmodel of type <see cref="QueryBrowserInfoModel"/>.
        /// </summary>
        /// <param name="contextViewModel">The view model to which the dialog should be applied.</param>
        /// <returns>Return the optional input viewmodel.</returns>
        protected override ViewModel GetInputViewModel(CreateTestSetExecutionDialogSourcesViewModel contextViewModel)
        {
            var queryBrowserInfoModel = new QueryBrowserInfoModel();
            queryBrowserInfoModel.InitNew();
            // Preloads the browser at the owner entity with its children, which SetupDialog then
            // expands.
            queryBrowserInfoModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            queryBrowserInfoModel.EntityToPreloadSettingKey = SETTING_KEY;
            queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
            return queryBrowserInfoModel;
        }

        /// <summary>
        /// Sets the properties on the dialog.
        /// </summary>
        /// <param name="contextViewModel">The context view model to which the dialog should be applied.</param>
        /// <param name="dialogModel">The dialogModel to which we can apply styling, etc..</param>
        protected override void SetupDialog(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // No preloaded entity means nothing is expanded and the browser opens at its default
            // position.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        /// <summary>
        /// Processes the selection made within dialog.
        /// </summary>
        /// <param name="contextViewModel">The context viewmodel.</param>
        /// <param name="dialogModel">The dialog model that has been used to present this dialog.</param>
        /// <returns>Returns an optional list of view models that have been changed or created during the processing.</returns>
        public override IEnumerable<ViewModel> ProcessSelection(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            CreateTestSetExecutionDialogSourcesViewModel sourcesView;
            // The sources view can be hosted either by the create dialog or by the add-sources
            // dialog; any other parent makes the cast below throw.
            if (contextViewModel.ParentViewModel is CreateTestSetExecutionDialogModel createTestSetExecutionDialogModel)
            {
                sourcesView = createTestSetExecutionDialogModel.SourcesView;
            }
            else
            {
                sourcesView = ((AddTestSetExecutionSourcesDialogModel)contextViewModel.ParentViewModel).SourcesView;
            }

            foreach (var element in dialogModel.SelectedElements)
            {
                var testSetExecutionSource = new TestSetExecutionSourceViewModel();
                testSetExecutionSource.Init(element.EntityId, element.OwnerEntityId, contextViewModel);
                testSetExecutionSource.Name = element.TryGetName();
                // The stereotype values are read by reflection because the selected elements are
                // typed only as view models; an element without these properties throws a
                // NullReferenceException.
                testSetExecutionSource.StereoTypeId = (EntityId)element.GetType().GetProperty("StereoTypeId").GetValue(element);
                testSetExecutionSource.StereoTypeName = (string)element.GetType().GetProperty("StereoTypeName").GetValue(element);
                testSetExecutionSource.StereoTypeHierarchy = (string)element.GetType().GetProperty("StereoTypeHierarchy").GetValue(element);
                sourcesView.AddItemToTestSetExecutionSources(testSetExecutionSource);
            }

            // Only the first selected element is remembered; an empty selection saves nothing.
            this.SaveSettings(dialogModel.SelectedElements.FirstOrDefault());

            return null;
        }

        /// <summary>
        /// Defines the Filters.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>Returns the list of filters. These filters are used on the backend side to know which ViewModels should be displayed.</returns>
        protected override IEnumerable<Filter> GetFilters(CreateTestSetExecutionDialogSourcesViewModel contextViewModel)
        {
            var testSetExecutionSources = Enumerable.Empty<ViewModel>();
            if (contextViewModel.TestSetExecutionSources != null && contextViewModel.TestSetExecutionSources.Any())
            {
                // Only sources that are packages are excluded here; activities already chosen are
                // handled by the activities command.
                testSetExecutionSources = contextViewModel.TestSetExecutionSources.Where(s => s.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage");
            }

            // With no chosen packages the id list stays empty, so the ElementHasIdIn condition
            // excludes nothing.
            var ids = string.Empty;
            if (testSetExecutionSources.Any())
            {
                // Ids are joined with a pipe, for example ids 4 and 9 give "4|9".
                ids = string.Join("|", testSetExecutionSources.Select(s => s.EntityId.Id));
            }

            var result = new Filter();
            result.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            result.CollectionName = "*";

            var rootConditions = new CombinedCondition();
            result.Condition = rootConditions;

            // Shows only packages.
            rootConditions.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                    Negate = false,
                });

            // And hides packages stereotyped Templates or a sub-stereotype of it.
            rootConditions.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "HasStereoTypeOrSubStereoTypeByName",
                    Param = "Templates",
                    Negate = true,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                });

            // And hides packages already added as sources, so the same one cannot be picked twice.
            rootConditions.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = ids,
                    Negate = true,
                    CombinationOperatorToPreviousCondition = Operator.AND,
                });

            yield return result;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Elements without a parent are not saved, as there is no location to reopen the
            // browser at.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }
    }
}
