/*
 * Command for Activity entities that derives test cases for a target the user picks in a dialog.
 * Execute first calls InitSelectTarget, which asks the test case setting service for a
 * target-selection dialog model and sets its filter to IPackage elements. Execute then shows the
 * dialog. Only when ShowDialog returns true does DeriveTestCases run the derive service's
 * DeriveTestCasesFromActivity operation, passing the dialog model as its argument. Each service
 * call runs under a forced wait cursor that a finally block resets. The outcome is written to the
 * output as one info message, extended with success or cancel text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    /// <summary>
    /// The attributes bind the command to the Activity entity type, declare that it creates
    /// TestCase objects, place it at position 100 and require only Read access.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class ActivityCommandsDeriveTestCaseCommand : GenericExecuteCmd
    {
        public ActivityCommandsDeriveTestCaseCommand() : base()
        {
        }

        /// <summary>
        /// Together with OperationId, this names the operation DeriveTestCases invokes;
        /// InitSelectTarget uses the separate setting service constants below instead.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseDeriveService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "DeriveTestCasesFromActivity";
            }
        }

        /// <summary>
        /// The service and operation that build the dialog model returned by InitSelectTarget.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseSettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetWithOptionForTestCaseSettings";

        /// <summary>
        /// Only the view model the command ran on is handed back for refresh.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new List<ViewModel>(new ViewModel[] { contextViewModel });
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// If ShowDialog returns false, the derive service is never called.
        /// </summary>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            SelectTargetForDeriveTestCaseDialogModel selectTarget = InitSelectTarget(contextViewModel);
            if (ViewModelService.ViewService.ShowDialog(selectTarget, contextView))
            {
                DeriveTestCases(contextViewModel, selectTarget);
            }
        }

        public SelectTargetForDeriveTestCaseDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            // The wait cursor is forced before the query, and the finally block resets it even if
            // the call or the cast throws, so an exception does not leave the wait cursor in
            // place.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            SelectTargetForDeriveTestCaseDialogModel result;
            try
            {
                SelectTargetSettingViewModel settings = new SelectTargetSettingViewModel();
                settings.InitNew();
                settings.Name = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                // The query result is cast straight to the dialog model type, so any other result
                // type raises InvalidCastException; no filters or extra view models are passed.
                result = (SelectTargetForDeriveTestCaseDialogModel)ViewModelService.ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId, contextViewModel, DevianceContextEntityId, settings, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>());

                // The filter from PackageFilter overwrites any SelectTargetFilter already set on
                // the returned model.
                result.SelectTargetFilter = PackageFilter();
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }

            return result;
        }

        public void DeriveTestCases(ViewModel contextViewModel, SelectTargetForDeriveTestCaseDialogModel selectTargetDialog)
        {
            // With no selected target id the method returns at once, without changing the cursor
            // or writing output.
            if (selectTargetDialog.SelectedTargetId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                try
                {

                    // The chosen entry is looked up by id only to put its name into the log
                    // message; the operation itself receives the whole dialog model.
                    SelectTargetDialogSettingElementViewModel selectedTarget = selectTargetDialog.SelectTargetDialogSettingElementView.FirstOrDefault(cur => cur.TargetId == selectTargetDialog.SelectedTargetId);

                    // The info message is written before the operation so the success or cancel
                    // text can later be appended to this same entry via AddToLastMessage.
                    OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize(String.Format("_MESSAGE_|ActivityCommandsDeriveTestCaseCommand_Try|{0}|{1}", contextViewModel.TryGetName(), selectedTarget.TargetName)));
                    ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, selectTargetDialog, new List<ViewModel>());

                    OutputProvider.Instance.AddToLastMessage(MessageType.Info, LocalizationService.Localize("ExecuteOperation_MessageWrapper_Success"));
                }
                catch (Exception)
                {
                    // Any exception is swallowed and shown as cancel text appended to the info
                    // message, not as a separate error entry.
                    OutputProvider.Instance.AddToLastMessage(MessageType.Info, LocalizationService.Localize("ExecuteOperation_MessageWrapper_Cancel"));
                }
                finally
                {
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
        }

        /// <summary>
        /// Builds a filter over IElement items with collection name "*" whose only sub-condition is
        /// an IsOfType predicate on IPackage; conditionComposite is just a second reference to the
        /// same CombinedCondition.
        /// </summary>
        private static Filter PackageFilter()
        {
            Filter result = new Filter { ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", CollectionName = "*" };
            CombinedCondition condition = new CombinedCondition();
            CombinedCondition conditionComposite = condition;

            PredicateCondition genericCondition = new PredicateCondition { PredicateType = "IsOfType" };
            genericCondition.Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
            conditionComposite.AddSubCondition(genericCondition);

            result.Condition = condition;

            return result;
        }
    }
}
