/*
 * Lets a user pick a dashboard element to show as backstage content, or clear that choice, through
 * a selection dialog driven by a browser service query. The overrides supply the base dialog
 * command with its parts: the service and operation ids name the query, GetInputViewModel seeds it
 * with the current dashboard id, GetFilters and SetupDialog narrow what can be picked, and
 * ProcessSelection writes the result back to the settings view model. The dashboard id, name and
 * content kind on that view model change together on every selection, so they stay consistent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{

    #region Command -> BackstageViewSelectContentDashBoardCommand

    [CommandRequiredAccessRight(AccessKind.NotDefined)]
    [CommandPosition(300)]
    public class BackstageContentSettingsViewSelectContentDashBoardCommand :
        SelectFromDialogAndProcessCmd<BackstageContentSettingsViewModel,
            SelectElementOrActivityFromProjectsDialogModel>
    {
        #region Public Properties

        /// <summary>
        /// The command is disabled while the settings view model is read-only, so a selection
        /// cannot overwrite locked settings.
        /// </summary>
        public override bool CanExecute(BackstageContentSettingsViewModel contextViewModel)
        {
            return !contextViewModel.IsReadOnly;
        }

        #endregion Public Properties

        #region Protected Properties

        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }


        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElementOrActivityFromProjects"; }
        }


        public override IEnumerable<ViewModel> ProcessSelection(BackstageContentSettingsViewModel contextViewModel,
            SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            // A dialog closed with nothing selected resets to the default backstage content, and
            // the id and name are nulled together so no stale dashboard reference remains.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.ContentDashBoardId = null;
                contextViewModel.ContentDashBoardName = null;
                contextViewModel.BackstageContentKind = BackstageContentKind.ShowDefault;
            }
            else
            {
                // EntityId and the name from TryGetName are stored side by side, and the kind
                // switches to ShowDashBoard so that it matches the stored id.
                contextViewModel.ContentDashBoardId =
                    dialogModel.SelectedElement.EntityId;
                contextViewModel.ContentDashBoardName = 
                    dialogModel.SelectedElement.TryGetName();
                contextViewModel.BackstageContentKind = BackstageContentKind.ShowDashBoard;
            }

            // Returns null instead of a collection of view models; every effect of the selection
            // happens on contextViewModel above.
            return null;
        }

        #endregion Protected Properties

        #region Protected Methods

        protected override ViewModel GetInputViewModel(BackstageContentSettingsViewModel contextViewModel)
        {
            // The query input starts as a fresh model with the stored dashboard id preloaded and
            // its children requested, so the browser can open at the present choice; when
            // ContentDashBoardId is null, the preloaded id is null as well.
            var queryBrowserInfoModel = new QueryBrowserInfoModel();
            queryBrowserInfoModel.InitNew(null);
            queryBrowserInfoModel.PreLoadedEntityId = contextViewModel.ContentDashBoardId;
            queryBrowserInfoModel.LoadPreloadedEntityChildren = true;


            return queryBrowserInfoModel;
        }


        protected override void SetupDialog(BackstageContentSettingsViewModel contextViewModel,
            SelectElementOrActivityFromProjectsDialogModel dialogModel)
        {
            // Expansion runs only when the dialog carries a preloaded id, for example when a
            // dashboard was chosen earlier.
            if (dialogModel.PreloadedEntityId != null)
            {
                CoreViewModels.Services.BrowserService.ExpandSelectElementBrowserWithChildren(
                    dialogModel,
                    dialogModel.PreloadedEntityId
                );
            }

            // Any earlier accepted stereotype list is replaced by this single entry.
            dialogModel.AcceptedStereotypeHierarchies = new List<string>
            {
                "DashBoard|DomainElement"
            };
        }


        public override void Execute(BackstageContentSettingsViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion Protected Methods

        protected override IEnumerable<Filter> GetFilters(BackstageContentSettingsViewModel contextViewModel)
        {
            List<Filter> filters = new List<Filter>();

            // The three sub-conditions combine as follows: some element in the hierarchy has the
            // DashBoard stereotype, AND the item is not a Pattern, AND it is not a Project. Negate
            // inverts each IsOfType test.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                Param = "DashBoard"
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition
            };
            filters.Add(filter);

            // The organizations filter from the extension is appended after the element filter, so
            // the element filter stays first in the returned list.
            filters.AddOrganizationsWithoutTemplatesFilter();

            return filters;
        }
    }

    #endregion Command -> BackstageViewSelectContentDashBoardCommand
}
