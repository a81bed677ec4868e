using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using System.Linq;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// Wird ausgefuehrt, sobald der Button zum Anzeigen eines Dialogs zur Konfiguration des Extended Configuration Property
    /// des aktuellen Diagramm-Datenpakets fuer das Dashboard-Item angeklickt wird. 
    /// Uebergibt das Datenpaket als so genanten Kontextkontext an den Server.
    /// Entgegengenommen werden soll am Server ein Dialogdatenpaket. Nach Bestaetigung des Dialogs werden die
    /// Extended Configuration und deren Anzeigetext aus der Antwort des Servers uebernommen.
    /// </summary>
    [CommandPosition(3000)]
    [CommandRequiredAccessRight(0)]
    public class DashBoardItemChartDialogShowExtendedConfigurationCommand : ViewModelCommand<DashBoardItemChartDialogModel>
    {
        protected string ModelServiceId { get => "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService"; }
        protected string OperationId { get => "QueryItemExtendedConfigurationDialog"; }
        protected string UpdateOperationId { get => "UpdateItemExtendedConfiguration"; }
        

        public override void Execute(DashBoardItemChartDialogModel contextViewModel, object contextView)
        {
            // Both preconditions repeat CanExecute, so a direct Execute call without an extended
            // configuration or without a context element id does nothing and never queries the
            // server.
            if (!contextViewModel.HasExtendedConfiguration || contextViewModel.ContextElementId == null)
            {
                return;
            }

            // A null result from the query operation means no dialog is shown and nothing needs
            // releasing, which is why the try block starts only after this check.
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel is null)
            {
                return;
            }

            try
            {
                // On a false result the dialog is released twice, once by OnCancelDialog and once
                // more by the finally block, so the removal must tolerate a second call for the
                // same instance.
                var dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
                if (!dialogResult)
                {
                    OnCancelDialog(contextViewModel, dialogModel);
                    return;
                }

                // Only a confirmed dialog reaches the update operation; on cancel the chart model
                // keeps its previous extended configuration unchanged.
                UpdateDialog(contextViewModel, dialogModel);
            }
            finally
            { OnDisposeDialog(dialogModel); }
        }

        public void OnCancelDialog(DashBoardItemChartDialogModel contextViewModel, ViewModel dialogModel)
        { ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true); }

        public void OnDisposeDialog(ViewModel dialogModel)
        { ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true); }

        public ViewModel QueryDialog(DashBoardItemChartDialogModel contextViewModel)
        {
            return ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                                                    contextViewModel,
                                                    contextViewModel.ContextElementId,
                                                    contextViewModel,
                                                    Enumerable.Empty<ViewModel>());
        }

        public void UpdateDialog(DashBoardItemChartDialogModel contextViewModel, ViewModel dialogModel)
        {
            // The update operation receives the chart model first and the dialog model second as
            // its conversation data, and that order must match what the server operation expects.
            var conversationData = new List<ViewModel> { contextViewModel, dialogModel };
            if (ViewModelService.ExecuteOperation(ModelServiceId, UpdateOperationId,
                                                   contextViewModel,
                                                   contextViewModel.ContextElementId,
                                                   conversationData,
                                                   Enumerable.Empty<ViewModel>()) is DashBoardItemExtendedConfigurationViewModel updatedContextViewModel)
            {
                // Jetzt ist es am Client durch das Datenpaket DashBoardItemExtendedConfigurationViewModel benachrichtigt worden,
                // dass es sich geaendert hat. Somit kann der Client das Extended Configuration Property von DashBoardItemChartDialogModel anpassen.
                contextViewModel.ExtendedConfiguration = updatedContextViewModel.ExtendedConfiguration;
                // The display text is copied together with the configuration, so the shown text
                // always matches the stored value. If the server returns any other type, both
                // values stay unchanged.
                contextViewModel.ExtendedConfigurationDisplayText = updatedContextViewModel.ExtendedConfigurationDisplayText;
            }
        }

        /// <summary>
        /// The button stays disabled without an extended configuration or without a context element
        /// id, and the same conditions guard Execute.
        /// </summary>
        public override bool CanExecute(DashBoardItemChartDialogModel contextViewModel)
        { return base.CanExecute(contextViewModel) && contextViewModel.HasExtendedConfiguration && contextViewModel.ContextElementId != null; }
    } // class DashBoardItemChartDialogShowExtendedConfigurationCommand
} // namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
