/*
 * Opens, read-only, the dialog of an element that satisfies a requirement, choosing the dialog
 * model type from the element's stereotype. GetDialogModelType maps the stereotype's ObjectifType
 * name to a dialog model type loaded by assembly-qualified name. Init queries an instance of that
 * type for the element and sets its IsReadOnly property through reflection. Execute shows the
 * dialog unless a window for it is already open, and removes the instance from the view model
 * factory when the dialog closes. An unmapped type writes a warning to the output and shows
 * nothing.
 */
using System;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using System.Reflection;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class RequirementDialogSatisfiedByViewOpenCommand : ViewModelCommand<RequirementDialogSatisfiedByViewModel>
    {
        public override void Execute(RequirementDialogSatisfiedByViewModel contextViewModel, object contextView)
        {
            // The finally block resets the cursor on every return path, including the two early
            // returns.
            ViewModelService.CursorService.StronglyOverrideCursor();

            try
            {
                ViewModel dialogModel = Init(contextViewModel, contextView);
                // Null means no dialog type was found; Init has already written the warning, so
                // nothing more is done.
                if (dialogModel == null)
                {
                    return;
                }

                // A window already showing this dialog model gets a warning instead of a second
                // window.
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    string message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    string caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");

                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }

                // The close callback ignores the dialog result and always removes the dialog model
                // instance from ViewModelFactory.
                ViewModelService.ViewService
                    .ShowDialog(dialogModel, null, null, delegate (DialogResult result)
                {
                    ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                });
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public ViewModel Init(RequirementDialogSatisfiedByViewModel contextViewModel, object contextView)
        {
            // The element's stereotype decides which component's dialog model is used.
            var dialogModelType = GetDialogModelType(contextViewModel.ElementStereoTypeId);

            if (dialogModelType == null)
            {
                OutputProvider.Instance.AddMessage(MessageType.Warning, LocalizationService.Localize("_MESSAGE_|RequirementDialogSatisfiedBy_OperationNotImplemented"));
                return null;
            }

            // Queried by the runtime type for the satisfying element, so the result is only known
            // as ViewModel.
            var dialogModel = ViewModelService.QueryViewModel(dialogModelType, contextViewModel.ElementId);
            // The type is known only at runtime, so IsReadOnly is set by reflection; ?. skips
            // dialog models without a public IsReadOnly property.
            var property = dialogModel.GetType().GetProperty("IsReadOnly");
            property?.SetValue(dialogModel, true, null);

            return dialogModel;
        }

        /// <summary>
        /// Any exception, for example from the stereotype query, yields null, which Init treats the
        /// same as an unmapped stereotype.
        /// </summary>
        private static Type GetDialogModelType(EntityId stereoTypeId)
        {
            try
            {
                var stereotypeSimpleViewModel = ViewModelService.QueryViewModel<SystemStereoTypeSimpleViewModel>(stereoTypeId);

                // Example: ObjectifType "…Entities.IClass" loads ClassDialogModel from the
                // ClassViewModels assembly; Type.GetType returns null if that type cannot be
                // found, and Init then warns.
                switch (stereotypeSimpleViewModel.ObjectifType)
                {
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage":
                        return Type.GetType("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.PackageDialogModel,PackageViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.IClass":
                        return Type.GetType("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDialogModel,ClassViewModels");
                    case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement":
                        return Type.GetType("Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.SystemContextElementDialogModel,GoalViewModels");
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block":
                        return Type.GetType("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.BlockDialogModel,BlockViewModels");
                    case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation":
                        return Type.GetType("Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.PartPropertyDialogModel,BlockViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct":
                        return Type.GetType("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductDialogViewModel,ProductViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct":
                        return Type.GetType("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductDialogViewModel,ProductViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase":
                        return Type.GetType("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDialogModel,UseCaseViewModels");
                    case "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup":
                        return Type.GetType("Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupDialogModel,ReplicationViewModels");

                    // Stereotypes of any other type have no dialog here and produce the output
                    // warning.
                    default: return null;
                }
            }
            catch (Exception) { return null; }
        }
    }
}
