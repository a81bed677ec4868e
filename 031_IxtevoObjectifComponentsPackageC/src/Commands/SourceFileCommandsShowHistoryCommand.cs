/*
 * Opens a history dialog for a SourceFile or SourceFileRevision, requiring read access, and is
 * enabled only when the session's ObjectifSessionInfo has CreateRevisions set. The base class
 * queries the SourceFileHistoryDialogModel. When the command was invoked on a revision id, the
 * newest history entry before that revision is highlighted. ShowView then displays the dialog and
 * removes its view model from the factory once the dialog is closed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
        /// <summary>
        /// Implementation of ShowHistory command for SourceFile.
        /// </summary>
        [CommandPosition(400)]
        [GenericeCommandForEntityType(typeof(SourceFile))]
        [GenericeCommandForEntityType(typeof(SourceFileRevision))]
        [CommandRequiredAccessRightAttribute(AccessKind.Read)]
        public class SourceFileCommandsShowHistoryCommand : GenericProceedToNextViewCmd<SourceFileHistoryDialogModel>
        {
            public override void Execute(ViewModel contextViewModel, object contextView)
            {
                base.Execute(contextViewModel, contextView);
            }

            public override SourceFileHistoryDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
            {
                // Queries the dialog model through the base before any highlighting, so a null
                // result can be returned untouched.
                var model = base.QueryViewModelToProceed(contextViewModel);

                // Two cases return the model unchanged: a null model, or a context id that is not
                // a RevisionEntityId; the pattern also binds rId for the highlight call.
                if (model == null || !(DevianceContextEntityId is RevisionEntityId rId))
                {
                    return model;
                }

                // Passes the ElementHistoryEntryView of each entry; Select is lazy, so the entries
                // are enumerated inside the service call.
                HistoryDialogService.HighlightNewestEntryBeforeRevision(model.HistoryEntries.Select(
                    he => he.ElementHistoryEntryView), rId);

                return model;
            }

            protected override void ShowView(SourceFileHistoryDialogModel viewModelToShow)
            {
                // Nothing is shown when the query produced no model.
                if (viewModelToShow == null)
                {
                    return;
                }

                // Show the dialog window and remove its view model from the factory
                // as soon as the window is closed.
                ViewModelService.ViewService.ShowDialog(viewModel: viewModelToShow,
                    contextView: null,
                    contextViewModel: null,
                    result: _ =>
                    {
                        // Runs in the dialog result callback, so the instance leaves the factory
                        // only after the dialog closes; the result value itself is ignored.
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
                    });
            }

            public override bool CanExecute(ViewModel contextViewModel)
            {
                // The base check short-circuits first; the cast throws InvalidCastException if
                // SessionInfo is not an ObjectifSessionInfo.
                return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
            }
        }
}
