/*
 * Eight commands toggle the edge label of a satisfies link view model, with one Show and one Hide
 * command for each of the class, block, internal block and use case diagram kinds. Show is enabled
 * only while IsEdgeLabelVisible is false and Hide only while it is true, so for any non-null view
 * model exactly one of the pair can run. Execute flips the flag and then passes the view model to
 * ViewModelService.UpdateViewModelAndQueryResult as both arguments. All eight require Write
 * access, and each Hide has a CommandPosition 100 above its Show, for example 2500 and 2600 for
 * the class diagram pair.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ClassDiagramSatisfiesReqLinkViewShowCaptionsCommand : ViewModelCommand<ClassDiagramSatisfiesReqLinkViewModel>
    {
        /// <summary>
        /// A null context disables the command instead of throwing; otherwise the command is
        /// enabled only while the label is hidden.
        /// </summary>
        public override bool CanExecute(ClassDiagramSatisfiesReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return !contextViewModel.IsEdgeLabelVisible;
        }

        /// <summary>
        /// Execute has no null check of its own, so it depends on CanExecute having rejected a null
        /// context first.
        /// </summary>
        public override void Execute(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
        {
            // The flag is changed before the update call so that the update works on the new label
            // state.
            contextViewModel.IsEdgeLabelVisible = true;
            // Passing the same view model as context and as target makes this link view the one
            // that is updated.
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    [CommandPosition(2600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ClassDiagramSatisfiesReqLinkViewHideCaptionsCommand : ViewModelCommand<ClassDiagramSatisfiesReqLinkViewModel>
    {
        /// <summary>
        /// Mirrors the Show command's check: true only while the label is visible, and false for
        /// null.
        /// </summary>
        public override bool CanExecute(ClassDiagramSatisfiesReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(ClassDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    /// <summary>
    /// Block diagram counterpart of the class diagram Show command, with the same check and the
    /// same update sequence.
    /// </summary>
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockDiagramSatisfiesReqLinkViewShowCaptionsCommand : ViewModelCommand<BlockDiagramSatisfiesReqLinkViewModel>
    {
        public override bool CanExecute(BlockDiagramSatisfiesReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return !contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class BlockDiagramSatisfiesReqLinkViewHideCaptionsCommand : ViewModelCommand<BlockDiagramSatisfiesReqLinkViewModel>
    {
        /// <summary>
        /// For a non-null model this returns the inverse of the block Show check, so a visible
        /// label enables Hide and disables Show.
        /// </summary>
        public override bool CanExecute(BlockDiagramSatisfiesReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(BlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    /// <summary>
    /// The internal block diagram pair uses lower positions than the other diagram kinds here, 1700
    /// for Show and 1800 for Hide.
    /// </summary>
    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class InternalBlockDiagramSatisfiesReqLinkViewShowCaptionsCommand : ViewModelCommand<InternalBlockDiagramSatisfiesReqLinkViewModel>
    {
        public override bool CanExecute(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return !contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
        {
            // Same order as the other Execute methods: change the flag, then push the view model
            // through the update.
            contextViewModel.IsEdgeLabelVisible = true;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class InternalBlockDiagramSatisfiesReqLinkViewHideCaptionsCommand : ViewModelCommand<InternalBlockDiagramSatisfiesReqLinkViewModel>
    {
        public override bool CanExecute(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(InternalBlockDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    /// <summary>
    /// The use case diagram pair has the same positions as the block diagram pair, 2400 and 2500,
    /// but each pair is typed to its own view model.
    /// </summary>
    [CommandPosition(2400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseDiagramSatisfiesReqLinkViewShowCaptionsCommand : ViewModelCommand<UseCaseDiagramSatisfiesReqLinkViewModel>
    {
        public override bool CanExecute(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            return !contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = true;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }

    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class UseCaseDiagramSatisfiesReqLinkViewHideCaptionsCommand : ViewModelCommand<UseCaseDiagramSatisfiesReqLinkViewModel>
    {
        public override bool CanExecute(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel)
        {
            if (contextViewModel == null)
            {
                return false;
            }
            // For a null view model both Show and Hide report false, so neither command is
            // available.
            return contextViewModel.IsEdgeLabelVisible;
        }

        public override void Execute(UseCaseDiagramSatisfiesReqLinkViewModel contextViewModel, object contextView)
        {
            contextViewModel.IsEdgeLabelVisible = false;
            Ixtevo.RiaFramework.RiaViewModel.ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel);
        }
    }
}
