/*
 * Command for IPackage entities that derives test cases for a target the user picks in a dialog.
 * It follows the same three steps as ActivityCommandsDeriveTestCaseCommand. First,
 * InitSelectTarget queries the test case setting service for a dialog model and sets its filter to
 * IPackage elements. Then Execute shows the dialog, and DeriveTestCases runs the derive service's
 * DeriveTestCasesFromPackage operation only if the dialog returned true. Each service call runs
 * under a wait cursor that is reset in finally. Unlike the activity command, failures are logged
 * as new error messages; an access-rights failure shows the exception's own localized message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    /// <summary>
    /// The attributes bind the command to the IPackage entity type, declare that it creates
    /// TestCase objects, place it at position 100 and require only Read access.
    /// </summary>
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
    public class PackageCommandsDeriveTestCaseCommand : GenericExecuteCmd
    {
        public PackageCommandsDeriveTestCaseCommand() : base()
        {
        }

        /// <summary>
        /// Together with OperationId, this names the operation DeriveTestCases invokes; the dialog
        /// model itself comes from the setting service constants below.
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
                return "DeriveTestCasesFromPackage";
            }
        }

        /// <summary>
        /// The service and operation that InitSelectTarget uses to build the dialog model.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.TestCaseSettingService";

        private const string QuerySelectTargetOperationId = "QuerySelectTargetWithOptionForTestCaseSettings";

        /// <summary>
        /// Only the package view model the command ran on is returned for refresh.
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
        /// If ShowDialog returns false, nothing is derived.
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
            // The finally block resets the forced wait cursor even if the query or the cast
            // throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            SelectTargetForDeriveTestCaseDialogModel result;
            try
            {
                SelectTargetSettingViewModel settings = new SelectTargetSettingViewModel();
                settings.InitNew();
                // The settings name the IPackage type, where the activity command passes the
                // Activity type; the rest of the query call is the same.
                settings.Name = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
                result = (SelectTargetForDeriveTestCaseDialogModel)ViewModelService.ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId, contextViewModel, DevianceContextEntityId, settings, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>());

                // The IPackage filter from PackageFilter overwrites any filter already set on the
                // returned model.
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
            // Without a selected target id, no cursor change, message or operation call happens.
            if (selectTargetDialog.SelectedTargetId != null)
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
                try
                {

                    // The entry matching the selected id is fetched only so its name can appear in
                    // the log message.
                    SelectTargetDialogSettingElementViewModel selectedTarget = selectTargetDialog.SelectTargetDialogSettingElementView.FirstOrDefault(cur => cur.TargetId == selectTargetDialog.SelectedTargetId);
                    // This info message is written first so the success text can be appended to it
                    // by AddToLastMessage.
                    OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize(String.Format("_MESSAGE_|PackageCommandsDeriveTestCaseCommand_Try|{0}|{1}", contextViewModel.TryGetName(), selectedTarget.TargetName)));
                    ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, selectTargetDialog, new List<ViewModel>());

                    OutputProvider.Instance.AddToLastMessage(MessageType.Info, LocalizationService.Localize("ExecuteOperation_MessageWrapper_Success"));
                }
#pragma warning disable CA1031 // Do not catch general exception types (by Design)
                catch (InsufficientAccessRightsException IARex)
#pragma warning restore CA1031 // Do not catch general exception types
                {
                    // A missing access right is logged as a new Error message whose text is the
                    // exception's Message passed through localization; the earlier info message
                    // gets no suffix in this case.
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize(IARex.Message));
                }
                catch (Exception)
                {
                    // Every other exception is swallowed and logged as a separate Error entry with
                    // the cancel text. Because the more specific catch comes first, access-rights
                    // exceptions never reach this block.
                    OutputProvider.Instance.AddMessage(MessageType.Error, LocalizationService.Localize("ExecuteOperation_MessageWrapper_Cancel"));
                }
                finally
                {
                    // The cursor reset runs whether the operation succeeded or either catch block
                    // ran.
                    ViewModelService.CursorService.ResetOverrideCursor();
                }
            }
        }

        /// <summary>
        /// Builds a filter over IElement items with collection name "*" holding a single IsOfType
        /// predicate on IPackage, wrapped in a CombinedCondition.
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
