/*
 * Deletes a single KPI item from a dashboard through the typed DeleteViewCmd. It adds only
 * localized confirmation texts, with fixed English fallbacks when the lookup result begins with
 * "@". Everything else passes straight to the base command.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    /// <summary>
    /// This ViewModelCommand implements the DashBoardItemDeleteCommand.
    /// </summary>
    [CommandPosition(1100)]
	public class DashBoardItemKPIViewDeleteCommand : DeleteViewCmd<DashBoardItemKPIViewModel>
	{
        /// <inheritdoc/>
        #region Body

        protected override bool GetExecuteAsync(DashBoardItemKPIViewModel contextViewModel)
		{            
			// Pass-through; the base class chooses between synchronous and asynchronous deletion.
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <inheritdoc/>
		public override bool CanExecute(DashBoardItemKPIViewModel contextViewModel)
		{

			// The base result is returned as it is; no KPI-specific rule is applied.
			bool canExecute = base.CanExecute(contextViewModel); 
				  


			return canExecute;
		}

		protected override string GetConfirmCaption(DashBoardItemKPIViewModel contextViewModel, object contextView)
		{            
			// Uses the key of this command, separate from the dashboard delete command's keys.
			string confirmCaption = LocalizationService.Localize("DashBoardItemKPIViewDeleteCommand_ConfirmCaption");
            // A result beginning with "@" falls back to the fixed English caption.
            if (confirmCaption.StartsWith("@")) confirmCaption = "Delete KeyPerformanceIndicator";
			return confirmCaption;
		}

		protected override string GetConfirmQuestion(DashBoardItemKPIViewModel contextViewModel, object contextView)
		{            
			string confirmQuestion = LocalizationService.Localize("DashBoardItemKPIViewDeleteCommand_ConfirmQuestion");
            // Same fallback pattern as the caption, using the question key.
            if (confirmQuestion.StartsWith("@")) confirmQuestion = "Are you sure you want to delete the KeyPerformanceIndicator?";
			return confirmQuestion;
		}

		/// <inheritdoc/>
		public override void Execute(DashBoardItemKPIViewModel contextViewModel, object contextView)
		{			
			// Deletion, including confirmation, is handled by the base command.
			base.Execute(contextViewModel, contextView);
		}

		#endregion
	}    
}
