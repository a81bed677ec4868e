/*
 * Opens the form designer for a history entry as a read-only view tied to that revision's date.
 * The view is shown in the document content host.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(400)]
    public class FormEditHistoryEntryViewOpenCommand : ProceedToNextViewCmd<FormEditHistoryEntryViewModel, FormDesignerWindowModel>
    {
        public override void Execute( FormEditHistoryEntryViewModel contextViewModel, object contextView )
        {
            FormDesignerWindowModel viewModelToShow = QueryViewModelToProceed( contextViewModel );
            viewModelToShow.IsReadOnly = true;
            // The designer model gets the stored date unchanged, while the pane gets it converted
            // from UTC to local time. Example: 10:00 UTC in a UTC+2 zone is passed as 12:00.
            viewModelToShow.RevisionDateTime = contextViewModel.ElementHistoryEntryView.Date;
            var localRevisionDateTime = TimeZoneInfo.ConvertTime( contextViewModel.ElementHistoryEntryView.Date, TimeZoneInfo.Utc, TimeZoneInfo.Local );
            // Passes the local revision time, or default DateTime when no history entry view is
            // set.
            WpfViewService.PaneService.OpenInDocumentContentHost( viewModelToShow, true, false, false, contextViewModel.ElementHistoryEntryView == null ? default( DateTime ) : localRevisionDateTime );
        }
    }
}
