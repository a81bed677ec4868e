/*
 * Workspace menu command in InfoGroup for project views that opens the quality assessment output
 * pane. The pane is chosen by the workspace's active context, not by the command's context. Output
 * view models come from QualityAssessmentInfoHandler with cache checking on, so an output that is
 * no longer cached is replaced by a fresh one.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Handlers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    [CommandContext(typeof(ProjectViewModel))]
    [CommandPosition(100)]
    [WorkspaceMenuCommand("InfoGroup", 100L)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class ProjectViewCommandsShowQualityAssessmentOutputCommand : ProceedToNextViewCmd<ViewModel, QualityAssessmentOutputViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Init can return null when no context is active.
            QualityAssessmentOutputViewModel outputViewModel = Init(contextViewModel, contextView);
            WpfViewService.PaneService.OpenOutputPane(outputViewModel);
        }

        public QualityAssessmentOutputViewModel Init(ViewModel contextViewModel, object contextView)
        {
            // The active workspace context decides whose output is shown. Both parameters of Init
            // are ignored.
            ViewModel activateContext = WorkspaceService.GetActiveContext();

            if (activateContext is null)
            {
                return null;
            }

            // Because checkCache is true, a handler-held output whose InstanceId is missing from
            // ViewModelCache is removed. A new output is then created, cached and added for this
            // entity.
            return QualityAssessmentInfoHandler.Instance.GetOrCreateQualityAssessmentOutput(activateContext.EntityId, true);
        }

        /// <summary>
        /// The only condition is the feature flag; base access checks are not combined here.
        /// </summary>
        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Fail silently if cognitive services nuget package for Objectif Lean is missing or needs update.
            return ApplicationService.IsQualityAssessmentFeatureEnabled;
        }
    }
}
