/*
 * Commands for a dependency link between two requirements shown in a diagram. They delete the
 * dependency, delete only its symbol, re-route the link, and show or hide its label. Both delete
 * commands build their confirmation texts from their own localization keys and fall back to
 * English defaults. Only the first delete command overrides DeleteViewModel, so that the
 * underlying DependsReqRship relationship is deleted. The show and hide caption commands toggle
 * IsEdgeLabelVisible, and their CanExecute conditions are exact opposites, so for a non-null link
 * exactly one of the two is available.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Deletes an existing Dependency between two requirements.
    /// </summary>
    [CommandPosition(1300)]
    public class RequirementDependsLinkViewDeleteCommand
        : RiaFramework.RiaViewModel.Commands.DeleteViewCmd<RequirementDependsLinkViewModel>
    {
        #region Protected Methods (GetExecuteAsync)

        /// <summary>
        /// This override only delegates to the base class and does not change how asynchronous
        /// execution is decided.
        /// </summary>
        protected override bool GetExecuteAsync(RequirementDependsLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        #endregion

        #region Public Override Methods (CanExecute)

        public override bool CanExecute(RequirementDependsLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        #endregion

        #region Protected Methods (GetConfirmCaption, GetConfirmQuestion)

        protected override string GetConfirmCaption(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            // A localized result starting with "@" is treated as unresolved and is replaced by the
            // English default.
            var confirmCaption = LocalizationService.Localize("RequirementDependsLinkViewDeleteCommand_ConfirmCaption");

            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            var confirmQuestion =
                LocalizationService.Localize("RequirementDependsLinkViewDeleteCommand_ConfirmQuestion");

            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete {0}?";
            }

            // The dependency's name fills {0}. A localized question without {0} shows no name. A
            // null DependsReqRship makes this line throw NullReferenceException.
            return string.Format(confirmQuestion, contextViewModel.DependsReqRship.Name);
        }

        #endregion
        public override void Execute(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            // Execute runs the base delete flow, which reaches the DeleteViewModel override below.
            base.Execute(contextViewModel, contextView);
        }


        /// <summary>
        /// Deletes the relationship view model instead of the link view model, which removes the
        /// dependency itself and not just its diagram symbol.
        /// </summary>
        public override void DeleteViewModel(RequirementDependsLinkViewModel contextViewModel, bool executeAsync)
        {
            ViewModelService.DeleteViewModel(contextViewModel.DependsReqRship, executeAsync);
        }
    }

    /// <summary>
    /// Deletes a Dependency only in the diagram, not in the whole model.
    /// </summary>
    [CommandPosition(1400)]
    [PopupCommand]
    public class RequirementDependsLinkViewDeleteSymbolCommand
        : RiaFramework.RiaViewModel.Commands.DeleteViewCmd<RequirementDependsLinkViewModel>
    {
        #region Protected Methods (GetExecuteAsync)

        protected override bool GetExecuteAsync(RequirementDependsLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        #endregion

        #region Public Override Methods (CanExecute)

        public override bool CanExecute(RequirementDependsLinkViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        #endregion

        #region Protected Methods (GetConfirmCaption, GetConfirmQuestion)

        /// <summary>
        /// Uses the same "@" fallback rule as the model delete command, but reads the keys specific
        /// to the symbol command.
        /// </summary>
        protected override string GetConfirmCaption(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            var confirmCaption =
                LocalizationService.Localize("RequirementDependsLinkViewDeleteSymbolCommand_ConfirmCaption");

            if (confirmCaption.StartsWith("@"))
            {
                confirmCaption = "Delete element";
            }
            return confirmCaption;
        }

        protected override string GetConfirmQuestion(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            var confirmQuestion =
                LocalizationService.Localize("RequirementDependsLinkViewDeleteSymbolCommand_ConfirmQuestion");

            if (confirmQuestion.StartsWith("@"))
            {
                confirmQuestion = "Are you sure you want to delete {0}?";
            }

            // Formats the question in the same way as the model delete command, so it throws the
            // same way when DependsReqRship is null.
            return string.Format(confirmQuestion, contextViewModel.DependsReqRship.Name);
        }

        #endregion
        public override void Execute(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            // This command has no DeleteViewModel override, so the base deletion applies.
            base.Execute(contextViewModel, contextView);
        }
    }

    /// <summary>
    /// Re-routes the selected Dependency in its diagram.
    /// </summary>
    [CommandPosition(1500)]
    public class RequirementDependsLinkViewReRouteCommand
        : RiaFramework.RiaViewModel.Commands.UpdateViewCmd<RequirementDependsLinkViewModel>
    {
        protected override bool GetExecuteAsync(RequirementDependsLinkViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            // A link whose parent diagram is not a RequirementsDiagramWindowModel is left
            // unchanged without any message.
            if (!(contextViewModel.ParentDiagram is RequirementsDiagramWindowModel diagramModel))
                return;

            try
            {
                // The busy cursor is overridden for RequirementNodeViewModel, and the finally
                // block resets it even if routing or the update throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy,
                    typeof(RequirementNodeViewModel));
                // Only this one edge is routed. It is wrapped in a collection because the routing
                // call takes a collection of edges.
                var viewModels = new Collection<GraphEdgeViewModel>
                {
                    contextViewModel
                };

                diagramModel.RouteLinksAndInitAllLabels(viewModels);
                // The diagram and the re-routed link are passed to the update, with false as the
                // third argument.
                ViewModelService.UpdateViewModelAndQueryResult(diagramModel, contextViewModel, false);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }

    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RequirementDependsLinkViewShowCaptionsCommand : ViewModelCommand<RequirementDependsLinkViewModel>
    {
        public override bool CanExecute(RequirementDependsLinkViewModel contextViewModel)
        {
            // A null link disables the command. Otherwise it is enabled only while the label is
            // hidden.
            if (contextViewModel == null)
                return false;

            return !contextViewModel.IsEdgeLabelVisible;
        }



        public override void Execute(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            // The flag is set first, and the update then pushes the changed link with true as the
            // third argument.
            contextViewModel.IsEdgeLabelVisible = true;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }

    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RequirementDependsLinkViewHideCaptionsCommand : ViewModelCommand<RequirementDependsLinkViewModel>
    {
        public override bool CanExecute(RequirementDependsLinkViewModel contextViewModel)
        {
            // This is the inverse of the show command: it is enabled only while the label is
            // visible.
            if (contextViewModel == null)
                return false;

            return contextViewModel.IsEdgeLabelVisible;
        }



        public override void Execute(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            // The label is hidden through the same flag and the same update call that the show
            // command uses.
            contextViewModel.IsEdgeLabelVisible = false;
            ViewModelService.UpdateViewModelAndQueryResult(contextViewModel, contextViewModel, true);
        }
    }
}
