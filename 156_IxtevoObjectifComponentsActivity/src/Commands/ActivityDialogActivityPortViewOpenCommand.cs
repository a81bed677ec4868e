/*
 * Opens the element behind an activity port read-only, as a floating pane or a modal dialog.
 * GetDialogModelType reads the stereotype's object type name and maps it to a dialog model type,
 * which is loaded by its assembly-qualified name. Init queries that dialog model for the port's
 * element id and sets its IsReadOnly flag by reflection. Execute then picks pane or dialog using
 * DialogIsPane, or warns when a window for the model is already open. CanExecute disables the
 * command for deleted revision stubs. A wait cursor is forced for the whole of Execute and reset
 * in its finally block.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
    using System;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

    /// <summary>
    /// Command for opening the target activity view
    /// </summary>
    [CommandPositionAttribute(1600)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class ActivityDialogActivityPortViewOpenCommand : ViewModelCommand<ActivityDialogActivityPortViewModel>
    {
        /// <summary>
        /// Opens the target activity view and displays it
        /// </summary>
        /// <param name="contextViewModel">Input-Value ActivityDialogActivityPortViewModel that provides the context</param>
        public override void Execute(ActivityDialogActivityPortViewModel contextViewModel, object contextView)
        {
            // The strong override is reset in the finally block below, so the cursor also returns
            // to normal after the early returns or if Init or a view call throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(RiaFramework.RiaViewModel.ViewModel));

            try
            {
                var dialogModel = Init(contextViewModel, contextView);
                // Init returns null when the stereotype maps to no dialog type. Init has already
                // written a warning to the output provider, so nothing else is shown here.
                if (dialogModel == null)
                {
                    return;
                }

                // The pane decision uses StereoTypeName, while Init resolved the type through
                // StereoTypeId. If the name is a pane type but that pane is already open, control
                // does not return here. It falls through to the window check below.
                if (DialogIsPane(contextViewModel.StereoTypeName) && !WpfViewService.PaneService.IsPaneOpened(dialogModel, true))
                {
                    WpfViewService.PaneService.OpenFloatingPane(dialogModel, false);
                    return;
                }

                // Modal path: a dialog is only shown when no window for this dialog model is open
                // yet.
                if (!ViewService.IsWindowOpen(dialogModel))
                {
                    // The close callback removes the dialog model from the view model factory, so
                    // the instance does not stay registered there after the dialog is closed.
                    ViewService.ShowDialog(dialogModel, null, null, result =>
                    {
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
                    });
                }
                else
                {
                    // The already-open warning reuses the localized message and caption keys of
                    // the test case open command. The context view model is passed to the message
                    // box.
                    var message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    var caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewService.ShowMessageBox(message, caption, contextViewModel);
                }
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Initializes the dialog service for this command
        /// </summary>
        /// <param name="contextViewModel">Input-Value ActivityDialogActivityPortViewModel that provides the context</param>
        /// <param name="contextView">Input-Value the context view (if applicable)</param>
        public ViewModel Init(ActivityDialogActivityPortViewModel contextViewModel, object contextView)
        {
            // A null result covers both an unmapped object type and any exception raised during
            // the lookup, because GetDialogModelType catches every exception.
            Type objectifType = GetDialogModelType(contextViewModel.StereoTypeId);
            if (objectifType == null)
            {
                // The warning goes to the output provider rather than to a message box. The caller
                // sees only the null return and stops.
                OutputProvider.Instance.AddMessage(RiaFramework.RiaServiceInterface.MessageType.Warning, LocalizationService.Localize("_MESSAGE_|ActivityDialogActivityPortViewOpen_OperationNotImplemented"));
                return null;
            }

            // The non-generic QueryViewModel is used because the dialog type is known only at run
            // time. The element id selects which element the dialog model shows.
            var dialogModelInstance = ViewModelService.QueryViewModel(objectifType, contextViewModel.ElementId);
            // The property is found by reflection because the returned value is typed only as
            // ViewModel. Dialog models without a public IsReadOnly property are returned
            // unchanged.
            var impliedProperty = dialogModelInstance.GetType().GetProperty("IsReadOnly");
            if (impliedProperty != null)
            {
                impliedProperty.SetValue(dialogModelInstance, true, null);
            }
            return dialogModelInstance;
        }
        /// <summary>
        /// returns whether the dialog to create for a given object type
        /// should be non-modal
        /// </summary>
        /// <param name="typeName">the object type name of the object to create a dialog for</param>
        /// <returns>true if the dialog should be non-modal, false otherwise</returns>
        private static bool DialogIsPane(string typeName)
        {
            // The list is rebuilt on every call. List.Contains uses the default string equality,
            // which is ordinal and case-sensitive. For example, "Requirement" gives true, while
            // "requirement" or "RequirementGroup" give false and go to the modal dialog path.
            List<string> nonModalNames = new List<string> { "Requirement" };
            return nonModalNames.Contains(typeName);
        }

        /// <summary>
        /// Gets the dialog model for the given stereo type.
        /// </summary>
        /// <param name="stereoTypeId">The stereo type id.</param>
        /// <returns>The dialog model type, or null if there is none for the stereo type.</returns>
        private static System.Type GetDialogModelType(Ixtevo.RiaFramework.RiaViewData.EntityId stereoTypeId)
        {
            try
            {
                // The stereotype id is resolved to its simple view model, and its ObjectifType
                // string is the key for the switch below. If the query returns null, reading
                // ObjectifType throws, and the catch block turns that into null.
                var typeName = ViewModelService.QueryViewModel<SystemStereoTypeSimpleViewModel>(stereoTypeId);

                // Matching is exact on the full type name string. Each case loads the dialog model
                // with Type.GetType("Namespace.Type,Assembly"). That overload returns null when
                // the type or assembly cannot be found, so a mapped case can still yield null. For
                // example, "...Entities.IUseCase" resolves to UseCaseDialogModel in the
                // UseCaseViewModels assembly.
                switch (typeName.ObjectifType)
                {
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block":
                        return Type.GetType("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDialogModel,BlockViewModels");
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation":
                        return Type.GetType("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartPropertyDialogModel,BlockViewModels");
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface":
                        return Type.GetType("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockInterfaceDialogModel,BlockViewModels");
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty":
                        return Type.GetType("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.ReferencePropertyDialogModel,BlockViewModels");
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty":
                        return Type.GetType("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.FlowPropertyDialogModel,BlockViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass":
                        return Type.GetType("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDialogModel,ClassViewModels");
                    case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal":
                        return Type.GetType("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.GoalDialogModel,GoalViewModels");
                    case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Stakeholder":
                        return Type.GetType("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderDialogModel,GoalViewModels");
                    case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem":
                        return Type.GetType("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.PlannedSystemDialogModel,GoalViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine":
                        return Type.GetType("Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels.ProcessStateMachineDialogModel,ProcessStateMachineViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity":
                        return Type.GetType("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDialogModel,ModelActivityViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.Document":
                        return Type.GetType("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentDialogModel,OfficeCoreViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate":
                        return Type.GetType("Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.DocumentTemplateDialogModel,OfficeCoreViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup":
                        return Type.GetType("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupDialogModel,ReplicationViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage":
                        return Type.GetType("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDialogModel,PackageViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern":
                        return Type.GetType("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternDialogModel,PatternViewModels");
                    case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement":
                        return Type.GetType("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementDialogModel,GoalViewModels");
                    case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule":
                        return Type.GetType("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextRuleDialogModel,GoalViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct":
                        return Type.GetType("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductDialogViewModel,ProductViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct":
                        return Type.GetType("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductDialogViewModel,ProductViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.IActor":
                        return Type.GetType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.ActorDialogModel,UseCaseViewModels");
                    case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona":
                        return Type.GetType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaDialogModel,UseCaseViewModels");
                    case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario":
                        return Type.GetType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioDialogModel,UseCaseViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase":
                        return Type.GetType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDialogModel,UseCaseViewModels");
                    case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement":
                        return Type.GetType("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementDialogModel,RequirementViewModels");
                    case "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange":
                        return Type.GetType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.ReqIfExchangeDialogModel,ReqIfSupportViewModels");
                    case "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup":
                        return Type.GetType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.RelationGroupDialogModel,ReqIfSupportViewModels");
                    case "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel.Specification":
                        return Type.GetType("Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.SpecificationDialogModel,ReqIfSupportViewModels");
                    case "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase":
                        return Type.GetType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseDialogModel,TestCaseViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.Form":
                        return Type.GetType("Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDialogModel,FormsViewModels");
                    // Any object type not listed above has no dialog here. Init reports the
                    // operation-not-implemented warning for it.
                    default:
                        return null;
                }
            }
            catch (Exception)
            {
                // Every exception from the stereotype query or a type load is swallowed and
                // treated the same as an unmapped type.
                return null;
            }
        }
        /// <summary>
        /// Checks whether the current <see cref="ActivityDialogActivityPortViewModel"/> can be executed
        /// </summary>
        /// <param name="contextViewModel">The input ActivityDialogActivityPortViewModel that provides the context</param>
        public override bool CanExecute(ActivityDialogActivityPortViewModel contextViewModel)
        {
            // The base class checks run first. The deleted-revision check below only runs when
            // they pass.
            if (!base.CanExecute(contextViewModel))
            {
                return false;
            }
            // Only ids that are RevisionEntityId instances are checked. A plain EntityId, or a
            // null ElementId, leaves the command enabled. A revision id with IsDeletedRevisionStub
            // set to true disables it.
            var deletedRevisionCheckContext = contextViewModel.ElementId as RiaFramework.RiaViewData.RevisionEntityId;
            return deletedRevisionCheckContext == null || !deletedRevisionCheckContext.IsDeletedRevisionStub;
        }
    }
}
