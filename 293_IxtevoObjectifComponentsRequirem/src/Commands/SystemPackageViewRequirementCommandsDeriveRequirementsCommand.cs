/*
 * Derives requirements from a package into a target package chosen by the user. Execute builds a
 * target-and-stereotype selection dialog through the setting service and shows it. On
 * confirmation, it starts the requirement dialog service's derive operation on a background task,
 * passing an entity context for DevianceContextEntityId and the filled dialog as inputs. Progress
 * goes to the output provider as a started message, with success or failure appended to it, and
 * errors also go to ErrorProvider. DeriveRequirements performs the same operation on the calling
 * thread.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(2600)]
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandCreatingTypes(typeof(Requirement))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [IsSessionContextIndependent]
    public class SystemPackageViewRequirementCommandsDeriveRequirementsCommand : GenericExecuteCmd
    {
        /// <summary>
        /// Used only by InitSelectTarget to fetch the dialog; both derive methods call
        /// ModelServiceId instead.
        /// </summary>
        private const string SettingServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.SettingService";
        private const string QuerySelectTargetOperationId = "QuerySelectTargetAndStereoTypeSettings";


        public SelectTargetAndStereoTypeDialogModel InitSelectTarget(ViewModel contextViewModel)
        {
            // The wait cursor covers the whole dialog build, and the finally block resets it even
            // when the operation or the cast throws.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                var selectTargetDefaultValueViewModel = new SelectTargetAndStereoTypeSettingViewModel();
                selectTargetDefaultValueViewModel.InitNew();
                selectTargetDefaultValueViewModel.Name = typeof(Requirement).FullName;
                selectTargetDefaultValueViewModel.ContextStereoTypeName = "Requirement";
                selectTargetDefaultValueViewModel.IsMultiProjectTargetSelectable = true;

                // When no project is active, the operation runs against the command's own context
                // view model.
                var contextProject = WorkspaceService.GetActiveProject() ?? contextViewModel;

                var contextElement = new SimpleElementViewModel();
                contextElement.Init(DevianceContextEntityId);

                var inputViewModels = new List<ViewModel>
                {
                    contextElement,
                    selectTargetDefaultValueViewModel
                };

                // A result of another type throws InvalidCastException, and a null result fails on
                // the next line; Execute's catch reports either through ErrorProvider.
                var selectTargetDialog = (SelectTargetAndStereoTypeDialogModel)ViewModelService.ExecuteOperation(SettingServiceId, QuerySelectTargetOperationId, contextProject, inputViewModels);
                // The filter is built around the active project's id, which is null through ?.
                // when no project is active.
                selectTargetDialog.SelectTargetFilters = GetBrowserFilter(WorkspaceService.GetActiveProject()?.EntityId);
                // These assignments run after the service returns, so they replace whatever the
                // service put in these properties; reference targets are switched off, and targets
                // must fit the "Package" stereotype hierarchy.
                selectTargetDialog.IsMultiProjectTargetSelectable = true;
                selectTargetDialog.IsFilterByVariationsSelectable = true;
                selectTargetDialog.StereoTypeLabelLocalizationKey = "DeriveRequirements_SelectTargetAndStereoTypeDialog_StereoTypeCheckBoxLabel";
                selectTargetDialog.TargetLabelLocalizationKey = "SelectTargetDialog_TargetPackageLabel";
                selectTargetDialog.IsSelectReferenceTargetAvailable = false;
                selectTargetDialog.IsReferenceTargetSelectable = false;
                selectTargetDialog.IsSelectReferenceTarget = false;
                selectTargetDialog.AcceptedTargetStereoTypeHierarchies = new List<string> { "Package" };

                return selectTargetDialog;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // An exception while building or showing the dialog, or while starting the task, is
            // reported through ErrorProvider instead of leaving the command.
            try
            {
                var selectTargetDialog = InitSelectTarget(contextViewModel);

                var result = ViewModelService.ViewService.ShowDialog(selectTargetDialog, contextView);

                if (result)
                {
                    // The returned task is not waited on, so Execute returns while the operation
                    // runs; failures inside the task are reported by its continuation, not by the
                    // catch below.
                    DeriveRequirementsAsync(contextViewModel, selectTargetDialog);
                }
            }
            catch (Exception e)
            {
                ErrorProvider.Instance.AddError(e);
            }
        }

        /// <summary>
        /// The info message is written before the task starts, and the continuation later appends
        /// the localized succeeded or failed text to the last message.
        /// </summary>
        public Task DeriveRequirementsAsync(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize("DeriveRequirementsCommand_Started"));

            // Same fallback as in InitSelectTarget: the context view model stands in when no
            // project is active.
            var context = WorkspaceService.GetActiveProject() ?? contextViewModel;

            var contextElement = new EntityContextViewModel();
            contextElement.Init(DevianceContextEntityId);

            var inputViewModels = new List<ViewModel>
            {
                contextElement,
                selectTargetDialog
            };

            // StartNew runs the operation on the default scheduler, and ContinueWith runs whether
            // it succeeded or faulted; the continuation reads task.Exception rather than
            // rethrowing, so the returned task does not carry the operation's fault.
            return Task.Factory.StartNew(
                () => { ViewModelService.ExecuteOperation(ModelServiceId, OperationId, context, inputViewModels); }
            ).ContinueWith(
                task =>
                {
                    if (task.IsFaulted)
                    {
                        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Failed"));
                        // task.Exception is an AggregateException wrapping what the operation
                        // threw.
                        ErrorProvider.Instance.AddError(task.Exception);
                    }
                    else
                    {
                        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
                    }
                }
            );
        }

        /// <summary>
        /// Builds the same inputs and writes the same messages as DeriveRequirementsAsync, but
        /// blocks the caller and handles failures in its own catch.
        /// </summary>
        public void DeriveRequirements(ViewModel contextViewModel, SelectTargetAndStereoTypeDialogModel selectTargetDialog)
        {
            OutputProvider.Instance.AddMessage(MessageType.Info, LocalizationService.Localize("DeriveRequirementsCommand_Started"));

            var context = WorkspaceService.GetActiveProject() ?? contextViewModel;

            var contextElement = new EntityContextViewModel();
            contextElement.Init(DevianceContextEntityId);

            var inputViewModels = new List<ViewModel>
            {
                contextElement,
                selectTargetDialog
            };

            try
            {
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, context, inputViewModels);
                OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
            }
            catch (Exception e)
            {
                OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Failed"));
                ErrorProvider.Instance.AddError(e);
            }
        }

        /// <summary>
        /// Returns one filter over IElement in every collection ("*"). Its condition is
        /// Organization OR Project OR (IPackage AND ElementIsInProject).
        /// </summary>
        private static List<Filter> GetBrowserFilter(EntityId contextEntityId)
        {
            var requirementsFilter = new Filter
            {
                ContextType = typeof(IElement).FullName,
                CollectionName = "*",
            };

            var requirementsCondition = new CombinedCondition();

            requirementsCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(Organization).FullName,
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            requirementsCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(Project).FullName,
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            // This group is ORed to the two type predicates above, while its own two children are
            // joined with AND.
            var elementTypeCondition = new CombinedCondition
            {
                CombinationOperatorToPreviousCondition = Operator.OR
            };

            // packageCondition is the same object as elementTypeCondition, so both sub-conditions
            // added below end up in the group added to requirementsCondition.
            var packageCondition = elementTypeCondition;
            packageCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = typeof(IPackage).FullName,
            });
            packageCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementIsInProject",
                CombinationOperatorToPreviousCondition = Operator.AND
            });

            requirementsCondition.AddSubCondition(elementTypeCondition);

            requirementsFilter.Condition = requirementsCondition;
            var result = new List<Filter> { requirementsFilter };

            // The list is passed to the two helpers together with contextEntityId, which is null
            // when no project is active.
            result.AddOrganizationsWithoutTemplatesFilter(contextEntityId);
            result.AddProjectsWithoutTemplatesFilter(contextEntityId);

            return result;
        }

        /// <summary>
        /// Adds nothing to the base check and returns the same result as base.IsVisible.
        /// </summary>
        public override bool IsVisible(ViewModel contextViewModel)
        {
            if (!base.IsVisible(contextViewModel))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Used by both derive methods, not by the dialog build, which calls the setting service.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementDialogService";

        protected override string OperationId => "DeriveRequriementsFromPackage";
    }
}
