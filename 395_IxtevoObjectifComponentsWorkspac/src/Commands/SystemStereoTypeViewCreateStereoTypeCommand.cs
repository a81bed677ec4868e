/*
 * Opens a new stereotype detail dialog beneath a selected system stereotype. Execute initializes
 * the detail model from the active context, copies the parent's id, context kind and flags into
 * it, and marks it new. If the parent's hierarchy contains a name from a fixed list, it enables a
 * custom colour and asks a service for a preselected one. It then shows the model in a floating
 * pane. The insert itself happens later, when the detail update command finds
 * SuperStereoTypeForCreate set. CanExecute disables the command when there is no active context or
 * when the parent's name is in a fixed set. Both lookups are built once in the static constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// Create new stereotype.
    /// </summary>
    [CommandPosition(0)]
    public class SystemStereoTypeViewCreateStereoTypeCommand : CreateViewWithDialogCmd<SystemStereoTypeViewModel, StereoTypeDetailViewModel, SystemStereoTypeViewModel>
    {
        /// <summary>
        /// Parent names for which this command is disabled. Matching is exact and case-sensitive,
        /// because the set uses the default string comparer.
        /// </summary>
        private static readonly HashSet<string> _blacklistedStereoTypeNames;

        /// <summary>
        /// Names whose presence in a parent's hierarchy enables the custom-colour option. Execute
        /// checks only whether a key occurs.
        /// </summary>
        private static readonly Dictionary<string, string> _stereoTypesWithCustomColor;

        /// <summary>
        /// Runs once before the type is first used, so every instance of the command shares both
        /// lookups.
        /// </summary>
        static SystemStereoTypeViewCreateStereoTypeCommand()
        {
            _blacklistedStereoTypeNames = InitBlacklistedStereoTypeNames();
            _stereoTypesWithCustomColor = InitStereoTypesWithCustomColor();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemStereoTypeViewCreateStereoTypeCommand"/> class.
        /// </summary>
        public SystemStereoTypeViewCreateStereoTypeCommand()
            : base("SubStereoTypes")
        {
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(SystemStereoTypeViewModel contextViewModel, object contextView)
        {
            // The cursor override comes before the try, and the finally block resets it on every
            // path, including the error path.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                var activeContext = WorkspaceService.GetActiveContext();
                var stereoTypeDetailViewModel = ViewModelService.InitViewModel<StereoTypeDetailViewModel>(activeContext, DialogModelQueryDepth);
                // These values carry the parent into the dialog. SuperStereoTypeForCreate is the
                // insert target the detail update command uses later.
                stereoTypeDetailViewModel.SuperStereoTypeId = contextViewModel.EntityId;
                stereoTypeDetailViewModel.SuperStereoTypeForCreate = contextViewModel;
                stereoTypeDetailViewModel.SuperStereoTypeContextKind = contextViewModel.ContextKind;
                stereoTypeDetailViewModel.TypeHasIdentifier = contextViewModel.TypeHasIdentifier;
                stereoTypeDetailViewModel.IsArtifact = contextViewModel.IsArtifact;
                stereoTypeDetailViewModel.IsArtifactRelationship = contextViewModel.IsArtifactRelationship;
                // IsNew makes the detail update command insert instead of update.
                stereoTypeDetailViewModel.IsNew = true;
                // Example: a ProjectViewModel context yields Aspect. Any other context, including
                // null, yields Domain.
                stereoTypeDetailViewModel.ContextKind = activeContext is ProjectViewModel ? StereoTypeContextKind.Aspect : StereoTypeContextKind.Domain;
                stereoTypeDetailViewModel.CanAssignHierarchicalQueries = contextViewModel.CanAssignHierarchicalQueries;
                stereoTypeDetailViewModel.HierarchicalQueryExecutionKindContext = contextViewModel.HierarchicalQueryExecutionKindContext;

                // A parent without an EntityId skips the colour logic completely.
                if (contextViewModel.EntityId != null)
                {
                    // The hierarchy is split at each pipe. Example: A|Block|B gives three names,
                    // and because Block is a key, the colour option is enabled. A null hierarchy
                    // string throws here and ends in the catch below.
                    var stereotypeHierarchy = contextViewModel.StereoTypeHierarchy.Split('|');
                    if (_stereoTypesWithCustomColor.Where(s => stereotypeHierarchy.Contains(s.Key)).Any())
                    {
                        stereoTypeDetailViewModel.IsStereoTypeCustomColorEnabled = true;
                        var preSelectedStereotypeCustomColorResult = ViewModelService.ExecuteOperation(
                            "Ixtevo.Objectif.Components.CoreComponent.CoreServices.StereoTypeService",
                            "QueryPreSelectedStereotypeCustomColor",
                            contextViewModel,
                            contextViewModel,
                            Enumerable.Empty<ViewModel>()) as ResultViewModel;

                        // Without a ResultViewModel the colour option stays enabled but has no
                        // preselection.
                        if (preSelectedStereotypeCustomColorResult != null)
                        {
                            stereoTypeDetailViewModel.PreSelectedStereotypeCustomColor = preSelectedStereotypeCustomColorResult.LongResult;
                        }
                    }
                }

                WpfViewService.PaneService.OpenFloatingPane(stereoTypeDetailViewModel);
            }
            catch (Exception exception)
            {
                // Errors are reported instead of propagated. A failure before OpenFloatingPane
                // means no pane opens.
                ErrorProvider.Instance.AddError(exception);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(SystemStereoTypeViewModel contextViewModel)
        {
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }

            // The new model is initialized from the active context, so the command is disabled
            // when there is none.
            if (WorkspaceService.GetActiveContext() == null)
            {
                return false;
            }

            // Example: a parent named DomainElement disables the command. A name that differs from
            // a listed name only in case keeps it enabled.
            if (_blacklistedStereoTypeNames.Contains(contextViewModel.Name))
            {
                return false;
            }

            return true;
        }

        private static HashSet<string> InitBlacklistedStereoTypeNames()
        {
            return new HashSet<string>
                   {
                       "AbstractDiagram",
                       "AbstractDiagramEdge",
                       "AbstractDiagramNode",
                       "AbstractModelActivityGroup",
                       "DomainDependency",
                       "DomainElement",
                       "IAbstractDiagramLane",
                       "IAbstractDiagramLaneNodeReference",
                       "IAbstractDiagramRegion",
                       "IAbstractDiagramRegionNodeReference",
                       "IAbstractSharedEdgePart",
                       "IAbstractUniqueEdgePart"
                   };
        }

        private static Dictionary<string, string> InitStereoTypesWithCustomColor()
        {
            return new Dictionary<string, string>
                   {
                       { "Block", "FF917C34" },
                       { "BlockInterface", "FF88A366" },
                       { "Unit", "FFCDB231" },
                       { "QuantityKind", "FFE0BF20" },
                       { "BlockValueType", "FFE0BF20" },
                       { "FlowSpecification", "FF175183" },
                       { "Signal", "FF3E7592" },
                       { "Goal", "FF8F960B" },
                       { "Stakeholder", "FFC4365F" },
                       { "Requirement", "FFA7C77D" },
                       { "Package", "FFc5cccF" },
                       { "Persona", "FFCCC602" },
                       { "TestCase", "FFC995BF" },
                       { "PlannedSystem", "FFC4365F" },
                       { "SystemContextElement", "FFE95F96" },
                       { "SystemContextRule", "FFFECC0B" },
                       { "Actor", "FF7B9422" },
                       { "UseCase", "FF8CBDD6" },
                       { "PersonaScenario", "FFCCC602" },
                       { "Class", "FF175183" },
                       { "ActivityDiagram", "FFE8622D" },
                       { "BlockDiagram", "FF5E3719" },
                       { "InternalBlockDiagram", "FF5E3719" },
                       { "ClassDiagram", "FF175183" },
                       { "GoalDiagram", "FF8F960B" },
                       { "RequirementsDiagram", "FFA7C77D" },
                       { "PackageDiagram", "FFA1ACB1" },
                       { "ProcessStateMachineDiagram", "FFBB352A" },
                       { "SystemContextDiagram", "FFC4365F" },
                       { "UseCaseDiagram", "FF8CBDD6" },
                       { "Artifact", "FFFFFFFF" }
                   };
        }
    }
}
