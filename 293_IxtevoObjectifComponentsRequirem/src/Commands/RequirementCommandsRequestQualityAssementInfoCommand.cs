/*
 * Lets a user request a full quality assessment for a requirement entity. The command needs the
 * All access kind and is visible and executable only while the application's quality assessment
 * feature is enabled.
 */
using System.Windows;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	[CommandPositionAttribute(3500)]
	[GenericeCommandForEntityTypeAttribute("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")]
	[CommandRequiredAccessRight(AccessKind.All)]
	public class RequirementCommandsRequestQualityAssementInfoCommand : GenericViewModelCommand
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// A single info is built for DevianceContextEntityId with reason Requested, kind All
			// and output shown. It is handed to the view model service as a one-element array.
			QualityAssessmentInfo qualityAssessmentInfo = new QualityAssessmentInfo
			{
				EntityId = DevianceContextEntityId,
				QualityAssessmentInfoReason = QualityAssessmentInfoReason.Requested,
				ShowQualityAssessmentOutput = true,
				QualityAssessmentInfoKind = QualityAssessmentInfoKind.All
			};

			ViewModelService.HandleQualityAssementInfos(new QualityAssessmentInfo[] { qualityAssessmentInfo }, true);
		}

		/// <summary>
		/// IsVisible, IsVisibleContextIndependent and CanExecute all return the same feature flag
		/// and ignore the context, so switching the feature off both hides and disables the
		/// command.
		/// </summary>
		public override bool IsVisible(ViewModel contextViewModel)
		{
			return ApplicationService.IsQualityAssessmentFeatureEnabled;
		}

		public override bool IsVisibleContextIndependent()
		{
			return ApplicationService.IsQualityAssessmentFeatureEnabled;
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return ApplicationService.IsQualityAssessmentFeatureEnabled;
		}
	}
}
