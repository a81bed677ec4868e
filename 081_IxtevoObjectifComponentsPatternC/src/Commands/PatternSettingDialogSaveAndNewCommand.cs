/*
 * Applies the configured pattern and opens a fresh pattern setting dialog for the same selection.
 * SaveDialogAndInitNew reads the name, drops the old model from the factory, runs the apply
 * operation and logs success. It then queries a new dialog without placeholders from
 * PatternDialogService and restores the old model's selection context and placeholders onto it.
 * Execute swaps the window's data context to the new model. BeginExecute runs this in the
 * background and then, on the UI synchronization context, processes errors, clears IsWorking and
 * runs the follow-up command.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PatternSettingDialogSaveAndNewCommand : ViewModelCommand<PatternSettingDialogModel>, IAsyncViewModelCommand
    {
        private const string PatternDialogServiceId = "Ixtevo.Objectif.Components.PatternComponent.PatternServices.PatternDialogService";
        private const string QueryPatternSettingDialogId = "QueryPatternSettingDialog";
        private const string QueryPatternSettingDialogWithoutPlaceholdersId = "QueryPatternSettingDialogWithoutPlaceholders";

        public PatternSettingDialogModel SaveDialogAndInitNew(PatternSettingDialogModel contextViewModel)
        {
            // The name is read before the model is detached and the pattern applied, and the
            // success message uses this value.
            var patternName = contextViewModel.PatternName;
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            ApplyPatternService.ExecuteApplyPatternOperation(contextViewModel);
            // The success message is only built when ExecuteApplyPatternOperation returns without
            // throwing.
            var message = LocalizationService.BuildMessage("ApplyPattern_Messages_PatternAppliedSuccessfully", patternName);
            OutputProvider.Instance.AddMessage(message);

            // The selected element comes first in the contexts list and the dialog context view
            // model second.
            var contexts = new List<ViewModel> { contextViewModel.SelectPatternDialogSelectedElement, contextViewModel.SelectPatternDialogContextViewModel };
            // The new dialog is queried without placeholders; the old model's named and property
            // placeholders are added in the lines below. The direct cast throws if the operation
            // returns another type.
            var newModel = (PatternSettingDialogModel)ViewModelService.ExecuteOperation(PatternDialogServiceId, QueryPatternSettingDialogWithoutPlaceholdersId, contextViewModel.SelectPatternDialogContextViewModel, contexts, Enumerable.Empty<ViewModel>());

            newModel.SelectPatternDialogContextViewModel = contextViewModel.SelectPatternDialogContextViewModel;
            newModel.SelectPatternDialogSelectedElement = contextViewModel.SelectPatternDialogSelectedElement;
            newModel.AddNamedPlaceholders(contextViewModel.NamePlaceholders);
            newModel.AddPropertyPlaceholders(contextViewModel.PropertyPlaceholders);

            // When the new model extends by pattern and every PatternElementViewModel in its tree
            // (GetAllChildren(true)) is a context element, the model is marked dirty. A tree with
            // no pattern elements also qualifies, because All returns true on an empty sequence.
            if (newModel.ApplyExtendByPattern)
            {
                var allPatternElements = newModel.GetAllChildren(true).OfType<PatternElementViewModel>();
                if (allPatternElements.All(x => x.IsPatternContextElement))
                {
                    newModel.IsDirty = true;
                }
            }

            // Static data is copied last, after the placeholders and the dirty flag are already
            // set on the new model.
            DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newModel);

            return newModel;
        }

        public override void Execute(PatternSettingDialogModel contextViewModel, object contextView)
        {
            var initialisedDialog = SaveDialogAndInitNew(contextViewModel);
            // The old model is not removed from the factory here, unlike in
            // PatternDialogSaveAndNewCommand, because SaveDialogAndInitNew already removed it.
            WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, initialisedDialog);
            WpfViewService.PaneService.FocusFirstElement(initialisedDialog);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute((PatternSettingDialogModel)contextViewModel, contextView));
            // TaskScheduler.FromCurrentSynchronizationContext captures the context at call time
            // and throws if there is none, so BeginExecute must be called from a thread that has
            // one. Errors are processed before IsWorking is cleared, and the follow-up command
            // receives the finished task.
            task.ContinueWith(t =>
            {
                ApplyPatternService.ProcessApplyPatternOperationErrors(task);
                IsWorking = false;
                ApplyPatternService.ExecuteCommandAfterApplyPatternOperation(contextViewModel, task);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
