/*
 * Lets the user pick the package that serves as an activity's backlog. QueryDialog runs the
 * browser service's QueryBrowser operation, using GetInputViewModel's preloaded backlog id and
 * GetFilters' package/pattern filter. SetupDialog then limits valid picks to system package view
 * models and expands the browser to the current backlog. ProcessSelection writes the chosen
 * package into the first ActivityBacklogs item, creating one if the list is empty, and mirrors its
 * id and name on the dialog model. It returns null in every path, so no view models are handed
 * back for refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    [CommandPosition(4800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class ActivityDialogAssignBacklogCommand: SelectFromDialogAndProcessCmd<ActivityDialogModel, SelectElementDialogModel>
    {
        #region ICmd implementation
        #endregion /ICmd implementation

        #region SelectFromDialogAndProcessCmd implementation
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        /// <summary>
        /// Collects inputs, filters and refresh targets from the overridable getters before running
        /// the browser query.
        /// </summary>
        public override SelectElementDialogModel QueryDialog(ActivityDialogModel contextViewModel)
        {
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
            IEnumerable<Filter> filters = GetFilters(contextViewModel);
            IEnumerable<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);
            // Falls back to OwnerEntityId when the activity's own EntityId is null.
            var ci = contextViewModel.EntityId ?? contextViewModel.OwnerEntityId;
            // Runs synchronously (false). The "as" cast yields null if the operation returns
            // another type.
            var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, ci,
                inputViewModels, filters, viewModelsToRefresh, false, null) as SelectElementDialogModel;
            // If SetupDialog throws, the dialog model is disposed before the exception is
            // rethrown, so a half-configured dialog is not left behind.
            try
            {
                SetupDialog(contextViewModel, dialogModel);
                return dialogModel;
            }
            catch (Exception)
            {
                OnDisposeDialog(dialogModel);
                throw;
            }
        }

        /// <summary>
        /// Builds one filter over IElement in every collection ("*"). Each sub-condition after the
        /// first carries its operator to the previous one: IPackage OR Pattern, then AND
        /// IsElementInPatternHierarchy for the owner.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(ActivityDialogModel contextViewModel)
        {
            Filter filter = new Filter();
            filter.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            filter.CollectionName = "*";

            CombinedCondition cc = new CombinedCondition();
            cc.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            cc.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // Reads OwnerEntityId.Id, so OwnerEntityId must be non-null when the filter is built.
            cc.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsElementInPatternHierarchy",
                Param = contextViewModel.OwnerEntityId.Id,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = false
            });
            filter.Condition = cc;

            return new[] { filter };
        }

        protected override ViewModel GetInputViewModel(ActivityDialogModel contextViewModel)
        {
            // Preloads the currently assigned backlog id, which may be null.
            var queryBrowserInfoModel = new Objectif.Components.CoreComponent.CoreViewModels.QueryBrowserInfoModel
               {
                   PreLoadedEntityId = contextViewModel.BacklogId
               };
            // InitNew is called before the model is handed to the operation.
            queryBrowserInfoModel.InitNew(null);
            return queryBrowserInfoModel;
        }

        protected override void SetupDialog(ActivityDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Only system-package view models are accepted as a selection in the dialog.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel");
            // Expands the browser only when a backlog is already assigned, so a new assignment
            // opens unexpanded.
            if (contextViewModel.BacklogId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.BacklogId);
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ActivityDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            var selectedViewModel = dialogModel.SelectedElement;
            // A null selection clears only BacklogId and BacklogName on the dialog model; the
            // ActivityBacklogs item is not changed in this branch.
            if (selectedViewModel == null)
            {
                // delete asignment
                contextViewModel.BacklogId = null;
                contextViewModel.BacklogName = null;
                return null;
            }

            var selectedEntityId = selectedViewModel.EntityId;
            // Any entity type other than IPackage is rejected with an exception before anything is
            // written.
            if (selectedEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")
            {
                throw new Exception("Selected element is not a package.");
            }

            // Get the uname, but dirty
            var selectedElementName = GetSelectedElementName(selectedViewModel);

            // Add/update backlog reference
            var activityBacklogViewModel = contextViewModel.ActivityBacklogs.FirstOrDefault();
            // Only the first backlog item is reused. A new item is created only when the list is
            // empty.
            if (activityBacklogViewModel == null)
            {
                activityBacklogViewModel = contextViewModel.CreateItemInActivityBacklogs(true);
            }
            // Links the chosen package and this activity on the backlog item.
            activityBacklogViewModel.PackageId = selectedEntityId;
            activityBacklogViewModel.ActivityId = contextViewModel.EntityId;

            // Overwrite reference for UI only
            contextViewModel.BacklogId = selectedEntityId;
            // The name comes from GetSelectedElementName, so it may be the view model Id instead
            // of a display name.
            contextViewModel.BacklogName = selectedElementName;

            return null; // nothing to refresh in 'ContextEntity'
        }

        /// <summary>
        /// Looks up a property called Name on the runtime type by reflection. It returns the view
        /// model's Id when the property is missing, holds null, or holds a non-string value.
        /// </summary>
        private static string GetSelectedElementName(ViewModel selectedElement)
        {
            var nameProperty = selectedElement.GetType().GetProperty("Name");
            if (nameProperty == null)
            {
                return selectedElement.Id;
            }

            var nameObject = nameProperty.GetValue(selectedElement, null);
            return (nameObject != null && nameObject is string) ? (string)nameObject : selectedElement.Id;
        }
        #endregion /ViewModelCommand implementation
    }
}
