/*
 * Deletes a dashboard chart item through the DeleteViewCmd base class and supplies the caption and
 * question for its confirmation prompt. Execute, CanExecute and GetExecuteAsync only forward to
 * the base, so the delete itself, its availability and its async choice all follow the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
    [CommandPosition(1000)]
    public class DashBoardItemChartViewDeleteCommand : DeleteViewCmd<DashBoardItemChartViewModel>
    {
        #region Protected Methods

        protected override bool GetExecuteAsync(DashBoardItemChartViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(DashBoardItemChartViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        /// <summary>
        /// The caption comes from the localization key; a result starting with "@" is treated as
        /// unresolved and replaced with a fixed English caption.
        /// </summary>
        protected override string GetConfirmCaption(DashBoardItemChartViewModel contextViewModel, object contextView)
        {
            string caption = LocalizationService.Localize("DashBoardItemChartViewDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
               caption = "Delete Chart";
            }

            return caption;
        }

        /// <summary>
        /// Same fallback as the caption: a localized text starting with "@" gives way to a fixed
        /// English question.
        /// </summary>
        protected override string GetConfirmQuestion(DashBoardItemChartViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("DashBoardItemChartViewDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the Chart?";
             }

            return question;
        }

        #endregion Protected Methods
        #region Public Methods

        /// <summary>
        /// Only forwards to the base; the confirmation texts above are pulled in by the base delete
        /// flow.
        /// </summary>
        public override void Execute(DashBoardItemChartViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        #endregion Public Methods
    }
}
