using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    /// <summary>
    /// Selects the element states of the project used as source state names of a test set execution.
    /// </summary>
    [CommandPosition(1500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class CreateTestSetExecutionDialogSourcesViewSelectSourceStateNamesCommand :
        SelectFromDialogAndProcessCmd<CreateTestSetExecutionDialogSourcesViewModel, SelectElementStatesFromProjectDialogModel> {
        /// <summary>
        /// The RIA Framework Entity Service Id where the Operation is defined.
        /// Examples of service ids are:
        /// ApplicationService id:
        /// "Ixtevo.Objectif.Components.{APPLICATION}Component.{APPLICATION}ViewModels.{APPLICATION}Service"
        /// where {Application} is replaced by the name of the Application the service is responsible for.
        /// LockService id:
        /// "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService"
        /// </summary>
        /// <remarks>
        /// This property HAS TO BE OVERWRITTEN.
        /// </remarks>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestSetExecutionService"; }
        }
        /// <summary>
        /// The name of the Operation, which query the dialog model ro select one item <seealso cref="ApplicationOperationConfiguration.GetSelectItemDialogModel"/>
        /// </summary>
        /// <remarks>
        /// This property HAS TO BE OVERWRITTEN.
        /// To activate explicit hiding of dialog overwrite 'TryGetOutputContentCountAsIntForHideOfSingleElementDialog' and return '0'.
        /// </remarks>
        protected override string OperationId { get { return "QuerySelectElementStatesFromProjectDialog"; } }

        /// <summary>
        /// Proceeds with selected dialog items.
        /// </summary>
        /// <param name="contextViewModel">ViewModel to process.</param>
        /// <param name="dialogModel">Model of dialog.</param>
        /// <returns>List of ViewModels to refresh.</returns>
        /// <remarks>
        /// As SourceStateNames is a string collection the original entity collection is never set (Source and Backing is always null), so return always null.
        /// Otherwise the command would leave the command mode because of empty entity list.
        /// </remarks>
        public override IEnumerable<ViewModel> ProcessSelection(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, SelectElementStatesFromProjectDialogModel dialogModel) {
            // Only the states the user left ticked become source state names; their order follows
            // dialogModel.States.
            var selectedStates =
                from state in dialogModel.States
                where state.IsSelected
                select state;
            // The list is replaced, not merged, so states unticked in the dialog are removed from
            // the names.
            contextViewModel.SourceStateNames = selectedStates.Select(state => state.Name).ToList();


            // Null instead of a list, because an empty entity list would make the command leave
            // the command mode.
            return null;
        }

        public override void Execute(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, object contextView) {
            base.Execute(contextViewModel, contextView);
        }

        protected override void SetupDialog(CreateTestSetExecutionDialogSourcesViewModel contextViewModel, SelectElementStatesFromProjectDialogModel dialogModel) {
            // Ticks states already chosen so that reopening the dialog shows the current
            // selection.
            PreSelectStateGroupStates(contextViewModel, dialogModel);
        }

        private static void PreSelectStateGroupStates(CreateTestSetExecutionDialogSourcesViewModel contextViewModel,
                                           SelectElementStatesFromProjectDialogModel dialogModel) {
            foreach (var state in dialogModel.States) {
                // A null SourceStateNames leaves every state unticked; matching is by exact state
                // name.
                if (contextViewModel.SourceStateNames != null && contextViewModel.SourceStateNames.Contains(state.Name)) {
                    state.IsSelected = true;
                }
            }
        }
    }
}
