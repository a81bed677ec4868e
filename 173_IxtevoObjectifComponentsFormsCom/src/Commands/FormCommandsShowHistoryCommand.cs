/*
 * Shows the edit history dialog for a Form or a FormRevision entity. The base class queries the
 * FormEditHistoryDialogModel. When the context id is a RevisionEntityId, the newest history entry
 * before that revision is highlighted. The dialog is shown modally and removed from the view model
 * factory once it closes, and the command is enabled only while the session creates revisions.
 */
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    [CommandPosition(500)]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.Form" )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FormRevision" )]
    public class FormCommandsShowHistoryCommand : GenericProceedToNextViewCmd<FormEditHistoryDialogModel>
    {
        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            base.Execute( contextViewModel, contextView );
        }

        public override FormEditHistoryDialogModel QueryViewModelToProceed( ViewModel contextViewModel )
        {
            FormEditHistoryDialogModel elementHistoryModel = base.QueryViewModelToProceed( contextViewModel );

            RevisionEntityId entityId = this.DevianceContextEntityId as RevisionEntityId;
            // For a plain Form id the cast yields null, so the model is returned as queried, with
            // no entry highlighted.
            if( elementHistoryModel == null || entityId == null ) return elementHistoryModel;

            HistoryDialogService.HighlightNewestEntryBeforeRevision( elementHistoryModel.HistoryEntries.Select( he => he.ElementHistoryEntryView ), entityId );

            return elementHistoryModel;
        }

        protected override void ShowView( FormEditHistoryDialogModel viewModelToShow )
        {
            if( viewModelToShow != null )
            {
                // The close callback ignores the dialog result and removes the model from the
                // factory on every close.
                ViewService.ShowDialog( viewModelToShow, null, null,
                    result => ViewModelFactory.RemoveViewModelInstanceFromFactory( viewModelToShow ) );
            }
        }

        public override bool CanExecute( ViewModel contextViewModel )
        {
            // SessionInfo is cast to ObjectifSessionInfo; while CreateRevisions is false the
            // command stays disabled.
            return base.CanExecute( contextViewModel ) && ( (ObjectifSessionInfo)ViewModelService.SessionInfo ).CreateRevisions;
        }
    }
}
