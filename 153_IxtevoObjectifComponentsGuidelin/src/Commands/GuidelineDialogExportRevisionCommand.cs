using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    /// <summary>
    /// Exports the guideline's latest revision as an element dialog's history exports one of its
    /// revisions; it needs only read access and revisions being created.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class GuidelineDialogExportRevisionCommand : ViewModelCommand<GuidelineDialogModel>
    {
        private const string ElementHistoryServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.ElementHistoryService";

        public override void Execute(GuidelineDialogModel contextViewModel, object contextView)
        {
            // The wait cursor is held while exporting, as the diagram windows' export revision
            // commands hold it, and reset even when the export throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(GuidelineDialogModel));
                // The history is queried as the element dialogs' history view queries it; without
                // a revision there is nothing to export.
                var historyData = ViewModelService.ExecuteOperation(ElementHistoryServiceId, "QueryHistory", contextViewModel, new List<ViewModel> { contextViewModel }, new List<ViewModel>()) as ElementDialogHistoryDataViewModel;
                ElementHistoryEntryViewModel latestRevision = historyData?.HistoryEntries
                    .Select(entry => entry.ElementHistoryEntryView)
                    .Where(entry => entry != null)
                    .OrderBy(entry => entry.RevisionPointId)
                    .LastOrDefault();
                if (latestRevision != null)
                {
                    RevisionService.ExportRevision(latestRevision);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Enabled only while revisions are created, as the diagram windows' export revision
        /// commands are.
        /// </summary>
        public override bool CanExecute(GuidelineDialogModel contextViewModel)
        {
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
