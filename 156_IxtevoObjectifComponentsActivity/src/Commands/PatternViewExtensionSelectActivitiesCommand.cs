/*
 * Adds a command to pattern views (the CommandContext names PatternViewModel) that lets the user
 * select activity hierarchies and copy them into the pattern. Execute gets a
 * SelectActivityHierarchiesDialogModel from the activity pattern service's query operation, built
 * with two activity filters. SetupDialog configures that dialog to require write access, to accept
 * CoreActivityViewModel entries, and to expand to a preloaded entity. When the user confirms, the
 * marked hierarchies of every root activity go to the CopyActivitiesIntoPattern operation of the
 * same service, with the context view model listed for refresh. Once obtained, the dialog is
 * disposed on every path.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// Extends the toolbar of a view of an Pattern.
    /// </summary>
    [Ixtevo.RiaFramework.RiaViewModel.Commands.CommandContext(viewModelType: "Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
    [CommandPosition(300)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class PatternViewExtensionSelectActivitiesCommand :
    ExecuteWithDialogCmd<ViewModel, SelectActivityHierarchiesDialogModel>
    {
        /// <summary>
        /// The same service answers both the dialog query and the copy operation called in Execute.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityPatternService";
            }
        }

        /// <summary>
        /// This operation only builds the selection dialog; the copy is a separate operation named
        /// inline in Execute.
        /// </summary>
        protected override string OperationId
        {
            get
            {
                return "QuerySelectSourceDialogForActivityDuplicate";
            }
        }

        /// <summary>
        /// We must refresh the view on the item on which we had invoked the command.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, SelectActivityHierarchiesDialogModel inputViewModel)
        {
            return new List<ViewModel>() { contextViewModel };
        }
        /// <summary>
        /// Returns the base value unchanged. Execute passes executeAsync: false itself, so this
        /// override does not affect the copy call there.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectActivityHierarchiesDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // A null dialog means the service returned no dialog of the expected type, and the
            // command then does nothing.
            SelectActivityHierarchiesDialogModel dialogModel = QueryDialog(contextViewModel);
            if (dialogModel is null)
                return;

            // The finally block disposes the dialog whether the user confirms, cancels, or an
            // exception is thrown.
            try
            {
                // Only a true result from ShowDialog leads to a copy. A cancelled dialog copies
                // nothing.
                bool ok = ViewService.ShowDialog(dialogModel, contextView);
                if (ok)
                {
                    // The copy runs synchronously, with the marked hierarchies as input and the
                    // context view model to refresh.
                    ViewModelService.ExecuteOperation(ModelServiceId,
                                                         "CopyActivitiesIntoPattern",
                                                         contextViewModel,
                                                         GetInputViewModels(contextViewModel, dialogModel),
                                                         GetViewModelsToRefresh(contextViewModel, dialogModel),
                                                         executeAsync: false);
                }

            }
            finally
            {
                OnDisposeDialog(dialogModel);

            }

        }

        private void SetupDialog(ViewModel contextViewModel, SelectActivityHierarchiesDialogModel dialogModel)
        {
            if (dialogModel is null)
            {
                return;
            }
            // Write access is required for the entries chosen in the dialog.
            dialogModel.SetRequiredAccessKind(AccessKind.Write, false);
            // Only CoreActivityViewModel entries are accepted as valid selections.
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.CoreActivityViewModel");

            EntityId preloadedEntityId = dialogModel.PreloadedEntityId;

            // The browser is expanded only when the service supplied a preloaded entity.
            if (preloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, preloadedEntityId);
            }

        }

        public override SelectActivityHierarchiesDialogModel QueryDialog(ViewModel contextViewModel)
        {
            // The query passes the context entity id, empty input and refresh lists, and the two
            // filters. The as cast yields null for any other result type.
            SelectActivityHierarchiesDialogModel dialog = ViewModelService.ExecuteOperation(ModelServiceId,
                                                OperationId,
                                                contextViewModel,
                                                contextViewModel.EntityId,
                                                new List<ViewModel>(),
                                                GetFilters(),
                                                new List<ViewModel>(),
                                                executeAsync: false) as SelectActivityHierarchiesDialogModel;

            // A null dialog is returned as is, and Execute then ends without showing anything.
            if (dialog is null)
                return dialog;
            // If setup throws, the dialog is disposed and the exception is rethrown, so no
            // half-configured dialog leaks.
            try
            {
                SetupDialog(contextViewModel, dialog);
                return dialog;
            }
            catch
            {
                OnDisposeDialog(dialog);
                throw;
            }

        }
        protected override IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel, SelectActivityHierarchiesDialogModel dialogModel)
        {
            // Flattens the marked hierarchy of each root activity into one list, keeping the roots
            // in order. No root activities give an empty list. The foreach cast throws
            // InvalidCastException if a root is not a CoreActivityViewModel.
            List<ViewModel> retval = new List<ViewModel>();

            foreach (CoreActivityViewModel rootViewModel in dialogModel.RootActivities)
                retval.AddRange(rootViewModel.GetMarkedHierarchy());

            return retval;
        }

        /// <summary>
        /// Getting filters for selectiodialog.
        /// </summary>
        /// <returns>List of filters</returns>
        private IList<Filter> GetFilters()
        {
            // The first filter matches elements in any collection ("*") whose type is Activity.
            Filter allActivitiesFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };
            allActivitiesFilter.Condition = new CombinedCondition()
                .AddIsOfTypeCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity", false);

            Filter allActivitiesWithReferencesFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
            };

            // The second filter matches elements where some element in the hierarchy has the
            // "Activity" stereotype, combined by AND with the IsActivityReference sub-condition.
            allActivitiesWithReferencesFilter.Condition =
                new CombinedCondition().AddAnyElementInHierarchyHasStereotypeCondition("Activity", false)
                    .AddSubCondition("IsActivityReference", string.Empty, RiaFramework.RiaFilter.Operator.AND, true);

            // Returned as an array, which is fixed-size behind the IList interface, so callers
            // cannot add filters to it.
            return new List<Filter> { allActivitiesFilter, allActivitiesWithReferencesFilter }.ToArray();
        }
    }
}
