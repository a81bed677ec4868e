/*
 * Defines the commands offered on requirements, requirement dialogs and requirements diagrams. The
 * "goto" commands for a requirement pass the owner entity id, the deviance context id, a target
 * kind and a static list of name pairs to the relationship browser service. The two
 * goto-definition commands pass a fixed browser service id and operation id to the goto-definition
 * service, and list only the context view model for refresh. The remaining commands create link
 * files or hyperlinks, open a diagram-selection dialog, or edit workload fields on the requirement
 * dialog. The accumulated-workload query lowers a loaded flag before it runs and raises it again
 * in a finally block.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(commandPosition: 1700)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    public class RequirementCommandsGotoGoalsCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Each tuple pairs a relationship collection name with a second name, and the browser
        /// receives both. This static list is the same instance on every execution, so a change to
        /// it affects every later call.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("GoalDeriveReqRshps", "Goal"),
            new Tuple<string, string>("SatisfiesReqRship", "Element")
        };

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The kind "Goal" and ItemsFilter are both passed, so the browser gets the goal
            // relationships and the shared "SatisfiesReqRship"/"Element" pair.
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "Goal", ItemsFilter);
        }
    }

    [CommandPosition(commandPosition: 1800)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    public class RequirementCommandsGotoStakeholdersCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Same shape as the goals list: the stakeholder interest relationships come first, then
        /// the shared satisfies pair.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("StakeholderReqInterestRelationships", "Stakeholder"),
            new Tuple<string, string>("SatisfiesReqRship", "Element")
        };

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "Stakeholder", ItemsFilter);
        }
    }

    [CommandPosition(commandPosition: 1900)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    public class RequirementCommandsGotoTestCasesCommand : GenericViewModelCommand
    {
        /// <summary>
        /// The second name here is "SourceTestCase", while Execute passes the kind "TestCase"; the
        /// two strings are separate and not derived from each other.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("TestCaseVerifyReqRshps", "SourceTestCase"),
            new Tuple<string, string>("SatisfiesReqRship", "Element")
        };

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "TestCase", ItemsFilter);
        }
    }

    [CommandPosition(commandPosition: 2000)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    public class RequirementCommandsGotoUseCasesCommand : GenericViewModelCommand
    {
        /// <summary>
        /// The use-case derived relationship comes first, then the shared satisfies pair.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("UseCaseDerivedReqRshp", "UseCase"),
            new Tuple<string, string>("SatisfiesReqRship", "Element")
        };

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "UseCase", ItemsFilter);
        }
    }

    [CommandPosition(commandPosition: 2100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    public class RequirementCommandsGotoBlocksCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Holds only the satisfies pair, so this browse uses no relationship specific to blocks.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("SatisfiesReqRship", "Element")
        };

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "Block", ItemsFilter);
        }
    }

    [CommandPosition(commandPosition: 2200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    public class RequirementCommandsGotoRequirementsCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Six pairs, one outgoing and one incoming for each of the derived, contains and depends
        /// relationships. Outgoing names pair with the target or server end, and incoming names
        /// pair with the source or client end.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("OutgoingDerivedReqRships", "TargetRequirement"),
            new Tuple<string, string>("IncomingDerivedReqRships", "SourceRequirement"),
            new Tuple<string, string>("OutgoingContainsReqRship", "TargetRequirement"),
            new Tuple<string, string>("IncomingContainsReqRship", "SourceRequirement"),
            new Tuple<string, string>("OutgoingDependsReqRships", "ServerRequirement"),
            new Tuple<string, string>("IncomingDependsReqRships", "ClientRequirement")
        };

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            OpenRelationshipBrowserService.OpenRelationshipBrowser(
                contextViewModel.OwnerEntityId,
                DevianceContextEntityId, 
                "Requirement",
                ItemsFilter);
        }
    }

    [CommandPosition(commandPosition: 2300)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.List)]
    public class RequirementCommandsGotoRequirementReferencesCommand : GenericViewModelCommand
    {
        /// <summary>
        /// The second element is an empty string, unlike every other list here. The command also
        /// needs only AccessKind.List rather than Read.
        /// </summary>
        public static readonly List<Tuple<string, string>> ItemsFilter = new List<Tuple<string, string>>
        {
            new Tuple<string, string>("RequirementReferences", ""),
        };
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            OpenRelationshipBrowserService.OpenRelationshipBrowser(
                contextViewModel.OwnerEntityId,
                DevianceContextEntityId,
                "RequirementReference",
                ItemsFilter);
        }
    }

    /// <summary>
    /// Goto-definition for an attached-by-requirement row: it resolves the row's RequirementId
    /// through the browser service operation given below.
    /// </summary>
    [CommandPosition(commandPosition: 900)]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.List)]
    [IsSessionContextIndependent]
    public class AttachedByRequirementViewGotoDefinitionCommand : ExecuteCmd<AttachedByRequirementViewModel>
    {
        /// <summary>
        /// Both ids are passed unchanged to the goto-definition service in both Execute overloads.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }


        /// <summary>
        /// A new list is built on each call, holding only the context view model.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(AttachedByRequirementViewModel contextViewModel)
        {
            var viewModelsToRefresh = new List<ViewModel>
            {
                contextViewModel
            };
            return viewModelsToRefresh;
        }

        protected override bool GetExecuteAsync(AttachedByRequirementViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override void Execute(AttachedByRequirementViewModel contextViewModel, object contextView)
        {
            // This overload takes its async mode from GetExecuteAsync and passes null as the final
            // argument.
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.RequirementId, ModelServiceId, OperationId,
                    GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null);
        }
        
        /// <summary>
        /// This overload returns the browser view model rather than showing it, and uses the
        /// caller's executeAsync instead of GetExecuteAsync.
        /// </summary>
        public override ViewModel Execute(AttachedByRequirementViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                    contextViewModel.RequirementId, ModelServiceId, OperationId,
                    GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }

    [CommandPosition(commandPosition: 1000)]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    [IsSessionContextIndependent]
    public class AttachedByRequirementViewGotoDiagramsCommand :
        ViewModelCommand<AttachedByRequirementViewModel>
    {
        public override void Execute(AttachedByRequirementViewModel contextViewModel, object contextView)
        {
            // The query may return null, and ShowView then does nothing.
            var viewModelToShow = QueryViewModelToProceed(contextViewModel);
            ShowView(contextViewModel, viewModelToShow);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(AttachedByRequirementViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel, contextViewModel.RequirementId);
        }

        private void ShowView(AttachedByRequirementViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                return;
            }

            // Both buttons arguments are null, and the close callback receives the dialog result.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result => OnDialogClosed(contextViewModel, viewModelToShow, result));
        }

        private void OnDialogClosed(AttachedByRequirementViewModel contextViewModel, SelectDiagramsDialogModel viewModelToShow, DialogResult dialogResult)
        {
            // The result is ignored: however the dialog closes, its model is removed from the view
            // model factory.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
        }
    }

    /// <summary>
    /// Works like the attached-by-requirement goto-definition command, but it resolves
    /// ServerFileProductId and also supplies an input view model.
    /// </summary>
    [CommandPosition(commandPosition: 1300)]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.List)]
    [IsSessionContextIndependent]
    public class RequirementAttachRshipViewGotoDefinitionCommand : ExecuteCmd<RequirementAttachRshipViewModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForGotoDefinition"; }
        }


        protected override List<ViewModel> GetViewModelsToRefresh(RequirementAttachRshipViewModel contextViewModel)
        {
            var viewModelsToRefresh = new List<ViewModel>
            {
                contextViewModel
            };
            return viewModelsToRefresh;
        }

        protected override bool GetExecuteAsync(RequirementAttachRshipViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }
        public override void Execute(RequirementAttachRshipViewModel contextViewModel, object contextView)
        {
            GotoDefinitionService.GotoDefinition(contextViewModel, contextViewModel.ServerFileProductId, ModelServiceId, OperationId,
                    GetViewModelsToRefresh(contextViewModel), GetExecuteAsync(contextViewModel), null);
        }
        /// <summary>
        /// An iterator that yields exactly one input view model, built from ServerFileProductId
        /// with a null second argument.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(RequirementAttachRshipViewModel contextViewModel)
        {

            yield return GotoDefinitionService.GetInputViewModel(contextViewModel.ServerFileProductId, null);
        }

        public override ViewModel Execute(RequirementAttachRshipViewModel contextViewModel, bool executeAsync)
        {
            return GotoDefinitionService.QueryContextBrowser(contextViewModel,
                    contextViewModel.ServerFileProductId, ModelServiceId, OperationId,
                    GetViewModelsToRefresh(contextViewModel), executeAsync);
        }
    }

    [CommandPosition(commandPosition: 2400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    public class RequirementCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The context view model and the deviance context id go to the link creator, whose
            // TrySave name points to a path that does not throw when saving fails.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }

    [CommandPosition(commandPosition: 800)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    public class RequirementsDiagramCommandsCreateLinkFileCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Same call as the requirement link-file command, registered for the requirements
            // diagram entity type at a lower position.
            LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, DevianceContextEntityId);
        }
    }

    [CommandPosition(commandPosition: 7000)]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogToggleIsFixedCommand : ViewModelCommand<RequirementDialogModel>
    {
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // Each execution flips the current value, so two runs restore the original state.
            contextViewModel.IsFixed = !contextViewModel.IsFixed;
        }
    }

    [CommandPosition(commandPosition: 7100)]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogCopyAccumulatedPlannedWorkloadCommand : ViewModelCommand<RequirementDialogModel>
    {
        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // Copies whatever value is present, and does not check
            // IsAccumulatedPlannedWorkloadLoaded, so it relies on the query command having run
            // first.
            contextViewModel.PlannedWorkload = contextViewModel.AccumulatedPlannedWorkload;
        }
    }

    [CommandPosition(commandPosition: 7200)]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    [IsSessionContextIndependent]
    public class RequirementDialogQueryAccumulatedPlannedWorkloadCommand : ExecuteCmd<RequirementDialogModel>
    {
        /// <summary>
        /// The service and operation ids are passed to ViewModelService.ExecuteOperation in
        /// Execute.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.AccumulatedPlannedWorkloadService";

        protected override string OperationId => "QueryWorkloadForRequirement";

        protected override List<ViewModel> GetViewModelsToRefresh(RequirementDialogModel contextViewModel)
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(RequirementDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(RequirementDialogModel contextViewModel, object contextView)
        {
            // The flag stays false for the whole query. The finally block sets it back to true
            // even if the operation or the cast throws, and in that case
            // AccumulatedPlannedWorkload keeps its old value.
            contextViewModel.IsAccumulatedPlannedWorkloadLoaded = false;
            try
            {
                // With no contained entries the service is not called and the total is set
                // straight to 0.
                if (contextViewModel.Contained.Count > 0)
                {
                    // Every contained entry contributes its TargetRequirement as input: three
                    // contained entries send three target requirements, and the filter list is
                    // empty. If the returned object is not an AccumulatedPlannedWorkloadViewModel,
                    // the cast throws InvalidCastException.
                    var result = (AccumulatedPlannedWorkloadViewModel)ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel.Contained.Select(contained => contained.TargetRequirement), new List<Filter>());
                    contextViewModel.AccumulatedPlannedWorkload = result.AccumulatedPlannedWorkload;
                }
                else
                {
                    contextViewModel.AccumulatedPlannedWorkload = 0;
                }
            }
            finally
            {
                contextViewModel.IsAccumulatedPlannedWorkloadLoaded = true;
            }
        }
    }

    [CommandPosition(commandPosition: 2500)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
    [CommandRequiredAccessRight(commandRequiredAccessRight: AccessKind.Read)]
    public class RequirementCommandsCreateHyperlinkCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Same pattern as the link-file command, but it saves the artefact as a hyperlink.
            LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, DevianceContextEntityId);
        }
    }
}
