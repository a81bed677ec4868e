/*
 * Dialog command for editing the settings of a quality assessment output. QueryDialog loads the
 * settings dialog model with the QueryQualityAssessmentOutputSettingsDialog operation. OperationId
 * names the save operation, SaveQualityAssessmentOutputSettingsDialog. Both operations belong to
 * the same QualityAssessmentOutputService. After execution only the context output view model is
 * listed for refresh.
 */
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands
{
    /// <summary>
    /// Edits a QualityAssessmentOutputViewModel
    /// </summary>
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class QualityAssessmentOutputViewEditSettingsCommand : ExecuteWithDialogCmd<QualityAssessmentOutputViewModel, QualityAssessmentOutputSettingsDialogModel>
    {
        /// <summary>
        /// This is the same service id that
        /// QualityAssessmentInfoHandler.ASSESSMENT_OUTPUT_SERVICE_ID holds.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.QualityAssessmentOutputService";
        /// <summary>
        /// This private property does not override anything, and only QueryDialog uses it.
        /// </summary>
        private string QueryDialogOperationId => "QueryQualityAssessmentOutputSettingsDialog";
        protected override string OperationId => "SaveQualityAssessmentOutputSettingsDialog";

        /// <summary>
        /// Only the output view model that the command ran on is refreshed.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(QualityAssessmentOutputViewModel contextViewModel, QualityAssessmentOutputSettingsDialogModel inputViewModel)
        {
            return new()
            {
                contextViewModel
            };
        }

        protected override bool GetExecuteAsync(QualityAssessmentOutputViewModel contextViewModel, QualityAssessmentOutputSettingsDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(QualityAssessmentOutputViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override QualityAssessmentOutputSettingsDialogModel QueryDialog(QualityAssessmentOutputViewModel contextViewModel)
        {
            // The query argument is the active database user turned into a view model.
            // contextViewModel itself is not sent to the service.
            var activeuser = ApplicationService.ActiveDatabaseUser.ToViewModel();

            // The two collection arguments are empty. The "as" cast yields null if the service
            // returns any other type.
            return ViewModelService.ExecuteOperation(
                    ModelServiceId,
                    QueryDialogOperationId,
                    activeuser,
                    [],
                    []
                ) as QualityAssessmentOutputSettingsDialogModel;
        }
    }
}
